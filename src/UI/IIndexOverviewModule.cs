/*
 * Contract for an index overview part that renders as an MVC partial view.
 */
using System.Web.Mvc;

namespace Jalrelix.EPiServer.UI
{
    public interface IIndexOverviewModule
    {
        PartialViewResult Index();
    }
}
