/*
 * Lets an implementation add information to a given IndexDocument, returning nothing.
 */
namespace Jalrelix.EPiServer.UI
{
    public interface IDocumentInterpreter
    {
        void ExtendDocumentInformation(IndexDocument indexDocument);
    }
}
