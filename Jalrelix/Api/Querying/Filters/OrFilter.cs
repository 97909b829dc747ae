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
        public OrFilter(Filter first, Filter second)
        {
            Filters = new List<Filter>();
            Add(first);
            Add(second);
        }

        public List<Filter> Filters { get; private set; }

        private void Add(Filter filter)
        {
            var orFilter = filter as OrFilter;
            if (orFilter != null)
                Filters.AddRange(orFilter.Filters);
            else
                Filters.Add(filter);
        }

        public override JObject ToJson()
        {
            return new JObject(new JProperty("or", new JArray(Filters.Select(x => x.ToJson()))));
        }
    }
}
