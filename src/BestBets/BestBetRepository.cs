/*
 * Persists best bets in the EPiServer Dynamic Data Store, with methods to save one, list all and
 * delete one by identity, each going through the same store lookup.
 */
using System.Collections.Generic;
using EPiServer.Data;
using EPiServer.Data.Dynamic;

namespace Jalrelix.EPiServer.BestBets
{
    public class BestBetRepository
    {
        public void Save(BestBet optimization)
        {
            DynamicDataStore store = GetStore();
            store.Save(optimization);
        }

        /// <summary>
        /// Gets the store for the BestBet type, creating it if absent. Nothing is cached, so Save,
        /// List and Delete each look it up again.
        /// </summary>
        private static DynamicDataStore GetStore()
        {
            DynamicDataStore store = typeof (BestBet).GetOrCreateStore();
            return store;
        }

        public IEnumerable<BestBet> List()
        {
            DynamicDataStore store = GetStore();
            return store.LoadAll<BestBet>();
        }

        public void Delete(Identity id)
        {
            DynamicDataStore store = GetStore();
            store.Delete(id);
        }
    }
}
