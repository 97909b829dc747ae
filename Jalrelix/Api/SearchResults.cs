/*
 * Holds what Client.ParseResults reads from a search answer: the total match count, one hit per
 * returned document, and the facets keyed by the name they were requested under.
 */
using System.Collections.Generic;
using Jalrelix.Api.Facets;

namespace Jalrelix.Api
{
    public class SearchResults<T>
    {
        public SearchResults()
        {
            Hits = new List<SearchHit<T>>();
            Facets = new Dictionary<string, Facet>();
        }

        /// <summary>
        /// The service's total for the search, which can exceed Hits.Count when the size limits the
        /// returned hits.
        /// </summary>
        public int TotalMatching { get; set; }

        public List<SearchHit<T>> Hits { get; private set; }

        public Dictionary<string, Facet> Facets { get; private set; }
    }

    public class SearchHit<T>
    {
        public string Id { get; set; }

        public string Type { get; set; }

        public T Document { get; set; }
    }
}
