/*
 * Sends searches over HTTP and turns the JSON answers into typed results. A chain starts at
 * Search<TResult>() with an empty action. GetResult builds the body and calls the second Search,
 * which posts it to serviceUrl + DefaultIndex + "/_search" and hands the answer to ParseResults. A
 * WebException becomes a ServiceException. Parsing errors and everything else pass through
 * unchanged.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Jalrelix.Api;
using Jalrelix.Api.Facets;
using Jalrelix.Api.Querying;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Jalrelix.Querying
{
    public class Client : IClient
    {
        private readonly string serviceUrl;

        public Client(string serviceUrl, string defaultIndex)
        {
            this.serviceUrl = serviceUrl.EndsWith("/") ? serviceUrl : serviceUrl + "/";
            DefaultIndex = defaultIndex;
        }

        /// <summary>
        /// Creates a client from the configuration section "jalrelix".
        /// </summary>
        public static IClient CreateFromConfig()
        {
            // Both a missing section (GetSection gives null) and a section of another type ("as"
            // gives null) end in the exception below.
            var config = ConfigurationManager.GetSection("jalrelix") as ClientConfiguration;
            if (config == null)
                throw new ConfigurationErrorsException("The configuration section jalrelix is missing");
            return new Client(config.ServiceUrl, config.DefaultIndex);
        }

        public string DefaultIndex { get; private set; }

        public ITypeSearch<TResult> Search<TResult>()
        {
            // The root of every chain; its action does nothing, so the steps stacked on it decide
            // the whole body.
            return new Search<TResult, IQuery>(this, context => { });
        }

        public SearchResults<TResult> Search<TResult>(SearchRequestBody body, Action<HttpWebRequest> requestAction)
        {
            string json;
            try
            {
                var request = (HttpWebRequest) WebRequest.Create(serviceUrl + DefaultIndex + "/_search");
                request.Method = "POST";
                request.ContentType = "application/json";
                // Runs after the method and content type are set, so it may override them, and
                // before the body is written.
                requestAction(request);
                var data = Encoding.UTF8.GetBytes(body.ToJson().ToString(Formatting.None));
                // The body must be written before GetResponse, which sends the request and throws
                // a WebException for error status codes as well as for network failures.
                using (var stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    json = reader.ReadToEnd();
            }
            catch (WebException exception)
            {
                // Only WebException is wrapped; its message is kept in the new message and the
                // exception itself is passed along.
                throw new ServiceException("The search service failed: " + exception.Message, exception);
            }
            // Parsing is outside the try, so a malformed answer throws Newtonsoft's
            // JsonReaderException rather than ServiceException.
            return ParseResults<TResult>(JObject.Parse(json));
        }

        private static SearchResults<TResult> ParseResults<TResult>(JObject json)
        {
            var results = new SearchResults<TResult>();
            var hits = json["hits"];
            // Expects hits.total as a plain number; an answer without "hits" makes the indexer
            // below throw NullReferenceException.
            results.TotalMatching = (int) hits["total"];
            results.Hits.AddRange(hits["hits"].Select(x => new SearchHit<TResult>
            {
                Id = (string) x["_id"],
                Type = (string) x["_type"],
                Document = x["_source"].ToObject<TResult>()
            }));
            // The "as" cast makes a missing facets property, or one that isn't an object, skip
            // facet parsing and leave Facets empty.
            var facets = json["facets"] as JObject;
            if (facets != null)
            {
                foreach (var facet in facets.Properties())
                {
                    // Every facet is read as a terms facet: each entry of its terms array becomes
                    // a TermCount, in the order the service sent, and a later facet with the same
                    // name would replace an earlier one.
                    results.Facets[facet.Name] = new TermsFacet(facet.Value["terms"].Select(x => new TermCount
                    {
                        Term = (string) x["term"],
                        Count = (int) x["count"]
                    }));
                }
            }
            return results;
        }
    }
}
