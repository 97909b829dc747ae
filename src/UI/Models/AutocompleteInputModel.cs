/*
 * Form input for an editorial autocomplete entry, with phrase and priority marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace Jalrelix.EPiServer.UI.Models
{
    public class AutocompleteInputModel
    {
        [Required]
        public string Phrase { get; set; }

        [Required]
        public int Priority { get; set; }
    }
}
