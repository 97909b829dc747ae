/*
 * Is the document kind of best-bet target. It stores a document id, narrows a search to that id
 * with a term filter on _id, and is built from the admin form's text by Parse.
 */
using EPiServer.Data;
using Jalrelix.Api.Querying;
using Jalrelix.Api.Querying.Filters;
using Jalrelix.EPiServer.UI;

namespace Jalrelix.EPiServer.BestBets
{
    /// <summary>
    /// Promotes one document of the index, chosen by its id.
    /// </summary>
    [BestBetTarget("jalrelixDocumentTarget", DisplayName = "Document")]
    [EmbeddedJavascriptResource("Jalrelix.EPiServer.UI.Scripts.documentTarget.js")]
    public class DocumentSelector : IBestBetSelector
    {
        public Identity Id { get; set; }

        public string DocumentId { get; set; }

        public Filter GetTargetSelectionFilter()
        {
            return new TermFilter("_id", DocumentId);
        }

        public IBestBetSelector Parse(string input)
        {
            // Parse ignores this instance and returns a new one with Id unset; the input is
            // trimmed, so " 11 " selects document 11, and a null input throws
            // NullReferenceException.
            return new DocumentSelector { DocumentId = input.Trim() };
        }

        public string Description
        {
            get { return "Document " + DocumentId; }
        }
    }
}
