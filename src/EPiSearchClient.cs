/*
 * Holds one process-wide IClient, built from configuration the first time the class is used.
 */
using Jalrelix.Querying;

namespace Jalrelix.EPiServer
{
    public class EPiSearchClient
    {
        private EPiSearchClient() { }
        private static readonly IClient instance = Client.CreateFromConfig();
        public static IClient Instance
        {
            get { return instance; }
        }
    }
}
