/*
 * Wraps one raw search hit for display, keeping the hit itself, its position in the results and
 * its content, and deriving a short type label for the page.
 */
using System.Collections.Generic;
using Jalrelix.Api;
using Newtonsoft.Json.Linq;

namespace Jalrelix.EPiServer.UI
{
    public class IndexDocument
    {
        public IndexDocument(SearchHit<JObject> hit, int hitNumber, string content)
        {
            Type = hit.Type;
            // The label is the text after the last underscore, so "Site_Article" becomes
            // "Article". A name with no underscore, or one ending in an underscore such as
            // "Site_", is used whole, because taking what follows the last underscore would give
            // an empty label.
            if (hit.Type.Contains("_") && !hit.Type.EndsWith("_"))
                DisplayType = hit.Type.Substring(hit.Type.LastIndexOf('_') + 1);
            else
                DisplayType = hit.Type;
            // The headline starts as the full type name and can be replaced later through its
            // public setter.
            Headline = hit.Type;

            Id = hit.Id;
            HitNumber = hitNumber;
            Content = content;
            Hit = hit;

            // Starts empty so callers can append detail rows without a null check.
            ExtendedInformation = new List<AdditionalInfo>();
        }

        public string Type { get; private set; }
        public string DisplayType { get; set; }
        public string Headline { get; set; }
        public string Id { get; private set; }
        public int HitNumber { get; private set; }
        public string Content { get; set; }
        public SearchHit<JObject> Hit { get; private set; }
        public List<AdditionalInfo> ExtendedInformation { get; private set; }

        /// <summary>
        /// A labelled piece of text shown alongside a hit.
        /// </summary>
        public class AdditionalInfo
        {
            public AdditionalInfo(string description, string content)
            {
                Description = description;
                Content = content;
            }

            public string Description { get; set; }
            public string Content { get; set; }
        }
    }
}
