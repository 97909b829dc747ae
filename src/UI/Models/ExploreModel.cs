/*
 * View model for an index explorer page: one page of hits, per-type counts with filter links, and
 * paging state. Hits, Types and Pager are fixed by the constructor, while Query and
 * TypesRouteValue can be set afterwards.
 */
using System.Collections.Generic;
using EPiServer.Shell.Web.Mvc.Html;

namespace Jalrelix.EPiServer.UI.Models
{
    public class ExploreModel
    {
        public ExploreModel(IEnumerable<IndexDocument> hits, IEnumerable<IndexType> types, Pager pager)
        {
            Hits = hits;
            Types = types;
            Pager = pager;
        }

        public IEnumerable<IndexDocument> Hits { get; private set; }
        public IEnumerable<IndexType> Types { get; private set; }
        public Pager Pager { get; private set; }
        public string Query { get; set; }
        public string TypesRouteValue { get; set; }
    }

    /// <summary>
    /// One entry in the type list, holding its names, document count, a URL applying it as a
    /// filter, and a selected flag.
    /// </summary>
    public class IndexType
    {
        public string ShortName { get; set; }
        public string FullName { get; set; }
        public int Count { get; set; }
        public string FilterUrl { get; set; }
        public bool Selected { get; set; }
    }
}
