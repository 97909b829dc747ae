/*
 * Holds one terms facet of a search answer as a read-only sequence of term counts, in the order
 * the service sent them; Client.ParseResults builds it from each facet's terms array.
 */
using System.Collections;
using System.Collections.Generic;

namespace Jalrelix.Api.Facets
{
    public abstract class Facet
    {
    }

    /// <summary>
    /// The answer to a TermsFacetRequest: its terms, most common first.
    /// </summary>
    public class TermsFacet : Facet, IEnumerable<TermCount>
    {
        private readonly List<TermCount> terms;

        public TermsFacet(IEnumerable<TermCount> terms)
        {
            // Copies the given sequence into its own list, so later changes to the source don't
            // show here; a null sequence throws ArgumentNullException.
            this.terms = new List<TermCount>(terms);
        }

        public IEnumerator<TermCount> GetEnumerator()
        {
            return terms.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class TermCount
    {
        public string Term { get; set; }

        public int Count { get; set; }
    }
}
