/*
 * Builds HTML include tags for embedded web resources. Each resource becomes a WebResource URL
 * from ClientScriptManager, and the link or script tags are joined in input order into one string.
 * The single-resource overloads wrap their argument in a one-item list and delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web.UI;
using Jalrelix.EPiServer.UI.Models;

namespace Jalrelix.EPiServer.UI
{
    public static class ClientScriptExtensions
    {
        public static string GetCssIncludes(this ClientScriptManager clientScript, Type type, string resourceName)
        {
            return GetCssIncludes(clientScript, new List<EmbeddedResource> {new EmbeddedResource(type, resourceName)});
        }

        public static string GetCssIncludes(this ClientScriptManager clientScript, IEnumerable<EmbeddedResource> resources)
        {
            var sb = new StringBuilder();

            foreach (var embeddedResource in resources)
            {
                sb.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"");
                // The URL is written into the attribute as returned, without HTML encoding. It is
                // served only if the assembly marks the resource with WebResourceAttribute.
                sb.Append(clientScript.GetWebResourceUrl(embeddedResource.Type, embeddedResource.File));
                sb.Append("\"/>");
            }

            // An empty sequence gives an empty string.
            return sb.ToString();
        }

        public static string GetJavascriptIncludes(this ClientScriptManager clientScript, Type type, string resourceName)
        {
            return GetJavascriptIncludes(clientScript, new List<EmbeddedResource> { new EmbeddedResource(type, resourceName) });
        }

        public static string GetJavascriptIncludes(this ClientScriptManager clientScript, IEnumerable<EmbeddedResource> resources)
        {
            var sb = new StringBuilder();

            foreach(var embeddedResource in resources)
            {
                sb.Append("<script type=\"text/javascript\" src=\"");
                sb.Append(clientScript.GetWebResourceUrl(embeddedResource.Type, embeddedResource.File));
                // An explicit closing tag is written because browsers do not treat a self-closed
                // script element as closed.
                sb.Append("\"></script>");
            }

            return sb.ToString();
        }
    }
}
