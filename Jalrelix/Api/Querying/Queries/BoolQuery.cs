using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Jalrelix.Api.Querying.Queries
{
    /// <summary>
    /// Matches documents that match at least MinimumNumberShouldMatch of the Should queries, or
    /// any of them when it is not set.
    /// </summary>
    public class BoolQuery : IBoostableQuery
    {
        public BoolQuery()
        {
            Should = new List<IQuery>();
        }

        public List<IQuery> Should { get; private set; }

        public int? MinimumNumberShouldMatch { get; set; }

        public double? Boost { get; set; }

        public JObject ToJson()
        {
            var body = new JObject(new JProperty("should", new JArray(Should.Select(x => x.ToJson()))));
            if (MinimumNumberShouldMatch.HasValue)
                body.Add("minimum_number_should_match", MinimumNumberShouldMatch.Value);
            if (Boost.HasValue)
                body.Add("boost", Boost.Value);
            return new JObject(new JProperty("bool", body));
        }
    }
}
