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
        public TermsFacet(IEnumerable<TermCount> terms)
        {
            Terms = new List<TermCount>(terms);
        }

        public List<TermCount> Terms { get; private set; }

        public IEnumerator<TermCount> GetEnumerator()
        {
            return Terms.GetEnumerator();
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
