/*
 * View model for a page of did-you-mean suggestions. The pager is set at construction, and the
 * suggestion list, assigned later, starts null.
 */
using System.Collections.Generic;
using EPiServer.Shell.Web.Mvc.Html;
using Jalrelix.EPiServer.Statistics;

namespace Jalrelix.EPiServer.UI.Models
{
    public class RelatedQueriesModel : BaseModel
    {
        public RelatedQueriesModel(Pager pager)
        {
            this.Pager = pager;
        }

        public IEnumerable<DidYouMeanSuggestions> DidYouMeanSuggestions { get; set; }
        public Pager Pager { get; private set; }
    }
}
