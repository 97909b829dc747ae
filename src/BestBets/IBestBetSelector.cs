/*
 * Contract for storable best-bet targets that parse input, describe themselves and produce a query
 * Filter.
 */
using EPiServer.Data.Dynamic;
using Jalrelix.Api.Querying;

namespace Jalrelix.EPiServer.BestBets
{
    public interface IBestBetSelector : IDynamicData
    {
        Filter GetTargetSelectionFilter();

        IBestBetSelector Parse(string input);

        string Description { get; }
    }
}
