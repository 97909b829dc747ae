/*
 * Form input for an editorial spell-check entry, with suggestion and priority marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace Jalrelix.EPiServer.UI.Models
{
    public class SpellCheckInputModel
    {
        [Required]
        public string Suggestion { get; set; }

        [Required]
        public int Priority { get; set; }
    }
}
