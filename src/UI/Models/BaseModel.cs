/*
 * Base for page view models, holding lists of embedded CSS and JavaScript resources. Both start
 * empty and can only be replaced inside the class, so callers add to them.
 */
using System.Collections.Generic;

namespace Jalrelix.EPiServer.UI.Models
{
    public class BaseModel
    {
        public BaseModel()
        {
            EmbeddedCssResources = new List<EmbeddedResource>();
            EmbeddedJavascriptResources = new List<EmbeddedResource>();
        }

        public List<EmbeddedResource> EmbeddedCssResources { get; private set; }

        public List<EmbeddedResource> EmbeddedJavascriptResources { get; private set; }
    }
}
