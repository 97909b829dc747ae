/*
 * One query with its count and a NumberComparedToMax value.
 */
namespace Jalrelix.EPiServer.UI.Models
{
    public class QueryCount
    {
        public string Query { get; set; }

        public int Count { get; set; }

        public int NumberComparedToMax { get; set; }
    }
}
