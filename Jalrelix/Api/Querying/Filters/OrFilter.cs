using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Jalrelix.Api.Querying.Filters
{
    /// <summary>
    /// Matches what any of its filters matches; nested or filters are flattened into one list.
    /// </summary>
    public class OrFilter : Filter
    {
        private readonly List<Filter> filters = new List<Filter>();

        public OrFilter(Filter first, Filter second)
        {
            Add(first);
            Add(second);
        }

        private void Add(Filter filter)
        {
            var orFilter = filter as OrFilter;
            if (orFilter != null)
                filters.AddRange(orFilter.filters);
            else
                filters.Add(filter);
        }

        public override JObject ToJson()
        {
            return new JObject(new JProperty("or", new JArray(filters.Select(x => x.ToJson()))));
        }
    }
}
