/*
 * Checks that a search chain builds one request body with the expected JSON, and that a failing
 * request surfaces as ServiceException.
 */
using Jalrelix.Api;
using Jalrelix.Api.Querying;
using Jalrelix.Api.Querying.Filters;
using Jalrelix.Api.Querying.Queries;
using Jalrelix.Querying;
using Newtonsoft.Json;
using Xunit;

namespace Jalrelix.Tests
{
    public class SearchClientTests
    {
        [Fact]
        public void TheSearchChainBuildsOneRequestBody()
        {
            // Every step edits the same SearchContext, so the root action, the facet and Take all
            // land in one body; the key order in the JSON comes from ToJson, not from the chain.
            var search = new Search<object, IQuery>(new Client("http://localhost/", "unused").Search<object>(), x =>
                {
                    x.RequestBody.Query = new QueryStringQuery("boots");
                    // The | operator joins the term filters into one or filter, flattened into a
                    // single list of three.
                    x.RequestBody.Filter = new TermFilter("_type", "A") | new TermFilter("_type", "B") | new TermFilter("$type", "C");
                })
                .TermsFacetFor("types", x =>
                {
                    x.Field = "$type";
                    x.Size = 1000;
                    x.AllTerms = true;
                })
                .Take(0);
            var context = new SearchContext();
            // Applies the chain without sending it, so the URL and index are never used.
            search.ApplyActions(context);
            Assert.Equal("{\"size\":0,\"query\":{\"query_string\":{\"query\":\"boots\"}},"
                + "\"filter\":{\"or\":[{\"term\":{\"_type\":\"A\"}},{\"term\":{\"_type\":\"B\"}},{\"term\":{\"$type\":\"C\"}}]},"
                + "\"facets\":{\"types\":{\"terms\":{\"field\":\"$type\",\"size\":1000,\"all_terms\":true}}}}",
                context.RequestBody.ToJson().ToString(Formatting.None));
        }

        [Fact]
        public void AServiceErrorRaisesServiceException()
        {
            // A request to an index that doesn't exist fails, and the client turns that
            // WebException into ServiceException.
            var client = new Client(Site.ServiceUrl, "no-such-index");
            Assert.Throws<ServiceException>(() => client.Search<object>().GetResult());
        }
    }
}
