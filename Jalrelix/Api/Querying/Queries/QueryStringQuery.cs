/*
 * Wraps free text as {"query_string":{"query":text}}. ToJson reads Query each time it runs, so
 * changes made after construction show up.
 */
using Newtonsoft.Json.Linq;

namespace Jalrelix.Api.Querying.Queries
{
    public class QueryStringQuery : IQuery
    {
        public QueryStringQuery(string query)
        {
            Query = query;
        }

        public string Query { get; set; }

        public JObject ToJson()
        {
            return new JObject(new JProperty("query_string", new JObject(new JProperty("query", Query))));
        }
    }
}
