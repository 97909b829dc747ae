/*
 * View model for the best bets page, holding target choices as select list items, the rows to
 * show, and the pager. Both lists start empty and are filled in place.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using EPiServer.Shell.Web.Mvc.Html;
using Jalrelix.EPiServer.BestBets;

namespace Jalrelix.EPiServer.UI.Models
{
    public class BestBetsModel : BaseModel
    {
        public BestBetsModel(Pager pager)
        {
            this.Targets = new List<SelectListItem>();
            this.BestBets = new List<BestBetModel>();
            this.Pager = pager;
        }

        public List<SelectListItem> Targets { get; private set; }

        public List<BestBetModel> BestBets { get; private set; }

        public Pager Pager { get; private set; }
    }
}
