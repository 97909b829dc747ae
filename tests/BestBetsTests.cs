/*
 * Checks best bets at three levels: through the admin pages of the running example site, against
 * the live search service via the repository, and by rendering the JSON that ApplyBestBets adds to
 * a query_string query. Tests that save bets delete every stored bet in finally. Running them
 * alongside other users of the same store would therefore remove those users' bets too.
 */
using System.Linq;
using Jalrelix.Api;
using Jalrelix.Api.Querying;
using Jalrelix.Api.Querying.Queries;
using Jalrelix.EPiServer;
using Jalrelix.EPiServer.BestBets;
using Jalrelix.Querying;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Jalrelix.Tests
{
    public class BestBetsTests
    {
        private readonly BestBetRepository repository = new BestBetRepository();

        [Fact]
        public void AdminAddsListsAndDeletesABestBetThatTheSearchPageApplies()
        {
            var site = new Site();
            var phrase = Site.Unique("bet");
            // Posts the admin form to create a bet for document 11, then takes the table row whose
            // first cell is the phrase from the returned list page.
            var page = site.Post(Site.Admin + "Optimizations/AddBestBet", "Phrase=" + phrase + "&BestbetTargetType=DocumentSelector&BestbetTargetValue=11");
            var row = Site.Match(page, "(<tr><td>" + phrase + @"</td>[\s\S]*?</tr>)");
            Assert.Contains("<td>Document 11</td>", row);
            // The row shows when the bet was created, as yyyy-MM-dd HH:mm.
            Assert.Matches(@"<td>\d{4}-\d\d-\d\d \d\d:\d\d</td>", row);
            // A site search for the phrase must list Product/11 first, while an unrelated query
            // such as camping doesn't show it.
            Assert.StartsWith("<li>Product/11: Tent for two</li>", Site.Match(site.Get("/Search.aspx?q=" + phrase), @"<ol id=""hits"">\s*([\s\S]*)</ol>"));
            Assert.DoesNotContain("Product/11", site.Get("/Search.aspx?q=camping"));

            // Follows the delete link the row itself renders, so the test doesn't depend on how
            // that URL is built.
            page = site.Get(Site.Match(row, "href=\"([^\"]*DeleteBestBet[^\"]*)\""));
            Assert.DoesNotContain(phrase, page);
            // Once deleted, the bet no longer promotes the document.
            Assert.DoesNotContain("Product/11", site.Get("/Search.aspx?q=" + phrase));
        }

        [Fact]
        public void AnInvalidFormShowsThePageAgainAndStoresNothing()
        {
            var site = new Site();
            var target = Site.Unique("document");
            // An empty phrase fails validation. The page comes back with its target choices, and
            // the random target never appears as a stored row.
            var page = site.Post(Site.Admin + "Optimizations/AddBestBet", "Phrase=&BestbetTargetType=DocumentSelector&BestbetTargetValue=" + target);
            Assert.Contains("validation-summary-errors", page);
            Assert.Contains("<option value=\"jalrelixDocumentTarget\">Document</option>", page);
            Assert.DoesNotContain("<td>Document " + target, page);
        }

        [Fact]
        public void ApplyBestBetsPutsThePromotedDocumentFirstForItsPhraseOnly()
        {
            var client = new Client(Site.ServiceUrl, "example");
            // The stored phrase is "Winter" and the query is "winter"; the expected hits below
            // show that matching ignores case.
            Add("Winter", "11");
            try
            {
                var hits = QueryFor(client, "winter").ApplyBestBets().GetResult().Hits.Select(x => x.Id).ToList();
                // Document 11 comes first because of the bet, and 3 is the ordinary match.
                Assert.Equal(new[] { "11", "3" }, hits);
                hits = QueryFor(client, "camping").ApplyBestBets().GetResult().Hits.Select(x => x.Id).ToList();
                // A query for another phrase gets only its ordinary hit.
                Assert.Equal(new[] { "3" }, hits);
            }
            finally
            {
                Clear();
            }
        }

        [Fact]
        public void BestBetsRewriteTheQueryStringQuery()
        {
            // No request is sent in this test, so the URL and index are never used.
            var client = new Client("http://localhost/", "unused");
            const string query = "{\"query_string\":{\"query\":\"winter\"}}";
            // With no bets stored, the query is left as it was.
            Assert.Equal("{\"query\":" + query + "}", RequestJson(QueryFor(client, "winter").ApplyBestBets()));
            // Without a query, ApplyBestBets adds nothing and the body stays {}.
            Assert.Equal("{}", RequestJson(client.Search<JObject>().ApplyBestBets()));
            try
            {
                Add("winter", "11");
                // One bet wraps the original query and a constant_score filter on the id in a bool
                // should. Either clause may match, so the original hits stay and the promoted
                // document is raised by the boost.
                Assert.Equal("{\"query\":{\"bool\":{\"should\":[" + query + ",{\"constant_score\":{\"filter\":{\"term\":{\"_id\":\"11\"}},\"boost\":1000.0}}]}}}",
                    RequestJson(QueryFor(client, "winter").ApplyBestBets()));
                // A bet leaves queries for other phrases untouched.
                Assert.Equal("{\"query\":{\"query_string\":{\"query\":\"summer\"}}}", RequestJson(QueryFor(client, "summer").ApplyBestBets()));

                // A second bet for the same phrase puts both id clauses in a nested bool that
                // needs one match, and the boost passed as ApplyBestBets(5) lands on that group.
                Add("winter", "12");
                var json = JObject.Parse(RequestJson(QueryFor(client, "winter").ApplyBestBets(5)));
                var bestBets = json["query"]["bool"]["should"][1]["bool"];
                Assert.Equal(1, (int) bestBets["minimum_number_should_match"]);
                Assert.Equal(5, (double) bestBets["boost"]);
                // The ids are sorted before comparing, because the order of the clauses isn't
                // asserted.
                Assert.Equal(new[] { "11", "12" }, bestBets["should"].Select(x => (string) x["constant_score"]["filter"]["term"]["_id"]).OrderBy(x => x));
            }
            finally
            {
                Clear();
            }
        }

        private static ITypeSearch<JObject> QueryFor(IClient client, string text)
        {
            // Stacks one step on a fresh chain that sets the body's query to a query_string query
            // for text.
            return new Search<JObject, IQuery>(client.Search<JObject>(), x => x.RequestBody.Query = new QueryStringQuery(text));
        }

        private static string RequestJson<T>(ISearch<T> search)
        {
            // Builds the body as GetResult would, but serializes it instead of sending it, so
            // these checks need no service.
            var context = new SearchContext();
            search.ApplyActions(context);
            return context.RequestBody.ToJson().ToString(Formatting.None);
        }

        private void Add(string phrase, string documentId)
        {
            // Goes through DocumentSelector.Parse, as the admin form does.
            repository.Save(new BestBet
            {
                PhraseCriterion = new DefaultPhraseCriterion { Phrase = phrase },
                BestBetSelector = new DocumentSelector().Parse(documentId)
            });
        }

        private void Clear()
        {
            // Deletes every listed bet, including ones this test didn't add.
            foreach (var bestBet in repository.List())
                repository.Delete(bestBet.Id);
        }
    }
}
