/*
 * View model for a page of autocomplete hits. The pager is fixed at construction, while the hit
 * list is assigned afterwards and starts null.
 */
using System.Collections.Generic;
using EPiServer.Shell.Web.Mvc.Html;
using Jalrelix.EPiServer.Statistics;

namespace Jalrelix.EPiServer.UI.Models
{
    public class AutocompleteModel : BaseModel
    {
        public AutocompleteModel(Pager pager)
        {
            this.Pager = pager;
        }

        public IEnumerable<AutoCompleteHit> AutoCompleteList { get; set; }
        public Pager Pager { get; private set; }
    }
}
