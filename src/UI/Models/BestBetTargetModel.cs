/*
 * Pairs a best-bet target name with its InitFunction string.
 */
namespace Jalrelix.EPiServer.UI.Models
{
    public class BestBetTargetModel
    {
        public string Name { get; set; }

        public string InitFunction { get; set; }
    }
}
