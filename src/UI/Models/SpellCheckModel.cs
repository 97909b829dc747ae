/*
 * View model for a page of spell-check suggestions. The pager is set at construction, and
 * SpellCheckList, assigned later, starts null.
 */
using System.Collections.Generic;
using EPiServer.Shell.Web.Mvc.Html;
using Jalrelix.EPiServer.Statistics;

namespace Jalrelix.EPiServer.UI.Models
{
    public class SpellCheckModel : BaseModel
    {
        public SpellCheckModel(Pager pager)
        {
            this.Pager = pager;
        }

        public IEnumerable<SpellCheckSuggestions> SpellCheckList { get; set; }
        public Pager Pager { get; private set; }
    }
}
