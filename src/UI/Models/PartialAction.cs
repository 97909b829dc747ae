/*
 * Names a controller and action pair, set once in the constructor, that identifies a partial to
 * render.
 */
namespace Jalrelix.EPiServer.UI.Models
{
    public class PartialAction
    {
        public PartialAction(string controller, string action)
        {
            this.ControllerName = controller;
            this.ActionName = action;
        }

        public string ControllerName { get; private set; }

        public string ActionName { get; private set; }
    }
}
