/*
 * Granularity choice, day or hour, passed to CountQueries.
 */
namespace Jalrelix.EPiServer.Statistics
{
    public enum TimeInterval
    {
        Day = 0,
        Hour = 1
    }
}
