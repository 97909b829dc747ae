using Newtonsoft.Json.Linq;

namespace Jalrelix.Api.Querying
{
    /// <summary>
    /// A query of a search request, written as the service's JSON.
    /// </summary>
    public interface IQuery
    {
        JObject ToJson();
    }

    public interface IBoostableQuery : IQuery
    {
        double? Boost { get; set; }
    }

    /// <summary>
    /// A query that wraps another one.
    /// </summary>
    public interface IHasNestedQuery
    {
        IQuery Query { get; set; }
    }
}
