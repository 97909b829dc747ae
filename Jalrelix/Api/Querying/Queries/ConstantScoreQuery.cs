using Newtonsoft.Json.Linq;

namespace Jalrelix.Api.Querying.Queries
{
    /// <summary>
    /// Gives every document that the filter matches the same score, its boost.
    /// </summary>
    public class ConstantScoreQuery : IBoostableQuery
    {
        public ConstantScoreQuery(Filter filter)
        {
            Filter = filter;
        }

        public Filter Filter { get; private set; }

        public double? Boost { get; set; }

        public JObject ToJson()
        {
            var body = new JObject(new JProperty("filter", Filter.ToJson()));
            if (Boost.HasValue)
                body.Add("boost", Boost.Value);
            return new JObject(new JProperty("constant_score", body));
        }
    }
}
