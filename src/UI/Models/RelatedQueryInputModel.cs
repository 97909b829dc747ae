/*
 * Form input for an editorial did-you-mean entry, with phrase, suggestion and priority all marked
 * required.
 */
using System.ComponentModel.DataAnnotations;

namespace Jalrelix.EPiServer.UI.Models
{
    public class RelatedQueryInputModel
    {
        [Required]
        public string Phrase { get; set; }

        [Required]
        public string Suggestion { get; set; }

        [Required]
        public int Priority { get; set; }
    }
}
