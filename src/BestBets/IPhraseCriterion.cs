/*
 * Storable rule that holds a phrase and decides whether a search phrase matches it.
 */
using EPiServer.Data.Dynamic;

namespace Jalrelix.EPiServer.BestBets
{
    public interface IPhraseCriterion : IDynamicData
    {
        string Phrase { get; }

        bool Match(string searchPhrase);
    }
}
