/*
 * View model for the index overview page, holding the index name, a document total, and a list of
 * partial actions to render as parts, which starts empty.
 */
using System.Collections.Generic;

namespace Jalrelix.EPiServer.UI.Models
{
    public class IndexOverviewModel : BaseModel
    {
        public IndexOverviewModel()
        {
            this.Parts = new List<PartialAction>();
        }

        public List<PartialAction> Parts { get; private set; }

        public string IndexName { get; set; }

        public int TotalNumberOfDocuments { get; set; }
    }
}
