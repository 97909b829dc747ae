/*
 * Stores best bets in the dynamic data store, which is created and remapped automatically. Each
 * bet pairs a phrase criterion, which decides whether a search phrase triggers it, with a selector
 * that supplies the filter for the promoted targets. DefaultPhraseCriterion gives the plain
 * whole-phrase match.
 */
using System;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using Jalrelix.EPiServer.BestBets;

namespace Jalrelix.EPiServer.BestBets
{
    [EPiServerDataStore(AutomaticallyCreateStore=true, AutomaticallyRemapStore = true)]
    public class BestBet : IDynamicData
    {
        public BestBet()
        {
            // DateTime.Now records server local time, not UTC.
            DateAdded = DateTime.Now;
        }

        public Identity Id { get; set; }
        public IPhraseCriterion PhraseCriterion { get; set; }
        public IBestBetSelector BestBetSelector { get; set; }
        public DateTime DateAdded { get; set; }
    }

    public class BestBetTargetAttribute : Attribute
    {
        public BestBetTargetAttribute(string initFunction)
        {
            InitFunction = initFunction;
        }

        public string InitFunction { get; set; }
        public string DisplayName { get; set; }
        public int SortOrder { get; set; }
    }

    public class DefaultPhraseCriterion : IPhraseCriterion, IDynamicData
    {
        public Identity Id { get; set; }
        public string Phrase { get; set; }

        public bool Match(string searchPhrase)
        {
            // Whole-phrase, case-insensitive equality: "Sale" matches "sale" but not "sale today".
            // A null searchPhrase throws, because Equals is called on it.
            return searchPhrase.Equals(Phrase, StringComparison.OrdinalIgnoreCase);
        }
    }
}
