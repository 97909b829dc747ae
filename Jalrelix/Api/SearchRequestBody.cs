/*
 * Collects what the chained search steps set for one request and writes it as a single JSON
 * object. The keys always come in the order from, size, query, filter, facets, whatever order the
 * steps ran in.
 */
using System.Collections.Generic;
using System.Linq;
using Jalrelix.Api.Facets;
using Jalrelix.Api.Querying;
using Newtonsoft.Json.Linq;

namespace Jalrelix.Api
{
    /// <summary>
    /// The body of a search request; what is left unset is left out of the JSON.
    /// </summary>
    public class SearchRequestBody
    {
        public SearchRequestBody()
        {
            // Facets starts empty and can't be replaced, so steps add to this one list and ToJson
            // can call Any on it without a null check.
            Facets = new List<TermsFacetRequest>();
        }

        public int? From { get; set; }

        public int? Size { get; set; }

        public IQuery Query { get; set; }

        public Filter Filter { get; set; }

        public List<TermsFacetRequest> Facets { get; private set; }

        public JObject ToJson()
        {
            var json = new JObject();
            // HasValue decides, not the value, so Take(0) still writes "size":0.
            if (From.HasValue)
                json.Add("from", From.Value);
            if (Size.HasValue)
                json.Add("size", Size.Value);
            if (Query != null)
                json.Add("query", Query.ToJson());
            if (Filter != null)
                json.Add("filter", Filter.ToJson());
            if (Facets.Any())
                json.Add("facets", new JObject(Facets.Select(x => new JProperty(x.Name, x.ToJson()))));
            return json;
        }
    }
}
