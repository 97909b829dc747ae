using Jalrelix.Api.Querying.Filters;
using Newtonsoft.Json.Linq;

namespace Jalrelix.Api.Querying
{
    /// <summary>
    /// A filter of a search request, written as the service's JSON; two filters joined with | match
    /// what either matches.
    /// </summary>
    public abstract class Filter
    {
        public abstract JObject ToJson();

        public static Filter operator |(Filter first, Filter second)
        {
            return new OrFilter(first, second);
        }
    }
}
