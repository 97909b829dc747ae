/*
 * View model for the statistics page. It carries a date range, the latest queries, URLs for chart,
 * top-query and zero-hit data, live and lookup URLs, a count of latest queries to show, and a UTC
 * offset.
 */
using System;
using System.Collections.Generic;
using Jalrelix.EPiServer.Statistics;

namespace Jalrelix.EPiServer.UI.Models
{
    public class StatisticsModel : BaseModel
    {
        public StatisticsModel()
        {
            // Starts as an empty list rather than null, unlike the URL strings, but the public
            // setter can still replace it.
            this.LatestQueries = new List<LatestHit>();
        }

        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public IEnumerable<LatestHit> LatestQueries { get; set; }
        public string ChartDataUrl { get; set; }
        public string TopQueriesUrl { get; set; }
        public string ZeroHitsQueriesUrl { get; set; }
        public int NumberOfLatestQueriesToShow { get; set; }
        public string LiveUrl { get; set; }
        public string SocketIoUrl { get; set; }
        public string IpLookupUrl { get; set; }
        public TimeSpan UtcOffset { get; set; }
    }
}
