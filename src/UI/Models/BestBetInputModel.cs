/*
 * Form input for a new best bet, with the phrase, target type and target value all required as
 * strings.
 */
using System.ComponentModel.DataAnnotations;

namespace Jalrelix.EPiServer.UI.Models
{
    public class BestBetInputModel
    {
        [Required]
        public string Phrase { get; set; }

        [Required]
        public string BestbetTargetType { get; set; }

        [Required]
        public string BestbetTargetValue { get; set; }
    }
}
