/*
 * Searches the site as a visitor, then reads the admin statistics page and its JSON endpoints. It
 * checks the top and zero-hit query lists, the per-day and per-hour charts, the IP lookup and the
 * socket.io live feed. Unique query texts keep counts from other tests or runs out of the
 * assertions.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Jalrelix.Tests
{
    public class StatisticsTests
    {
        private readonly Site site = new Site();

        [Fact]
        public void SearchedQueriesShowInLatestTopZeroHitsAndTheChart()
        {
            // The same hitless query is searched twice, so top queries must show it with count 2
            // and zero hits must list it, while hiking must not be listed there.
            var query = Site.Unique("probe");
            site.Get("/Search.aspx?q=" + query);
            site.Get("/Search.aspx?q=" + query);
            site.Get("/Search.aspx?q=hiking");

            var page = site.Get(Site.Admin + "Statistics");
            Assert.Contains("<td>" + query + "</td><td>0</td>", page);
            // Four days ago through today inclusive is five days, so the chart has five points:
            // the last is labelled today and the first is expected to be 0.
            var range = "?from=" + DateTime.Now.AddDays(-4).ToString("yyyy-MM-dd") + "&to=" + DateTime.Now.ToString("yyyy-MM-dd");
            var top = JArray.Parse(site.Get(Site.Admin + "Statistics/TopQueries" + range));
            Assert.Equal(2, (int) top.Single(x => (string) x["Query"] == query)["Count"]);
            Assert.Equal(50, top.Max(x => (int) x["NumberComparedToMax"]));
            var zeroHits = JArray.Parse(site.Get(Site.Admin + "Statistics/ZeroHitsQueries" + range));
            Assert.Contains(query, zeroHits.Select(x => (string) x["Query"]));
            Assert.DoesNotContain("hiking", zeroHits.Select(x => (string) x["Query"]));

            // Days with no queries count 0, so the chart has one point a day.
            var days = JArray.Parse(site.Get(Site.Admin + "Statistics/QueriesPerInterval" + range));
            Assert.Equal(5, days.Count);
            Assert.Equal(DateTime.Now.ToString("MMM dd"), (string) days[4]["label"]);
            Assert.Equal(0, (int) days[0]["value"]);
            Assert.True((int) days[4]["value"] >= 3);
        }

        [Fact]
        public void ARangeWithinOneDayIsChartedPerHour()
        {
            site.Get("/Search.aspx?q=hiking");
            var today = DateTime.Now.ToString("yyyy-MM-dd");
            // When from equals to, the chart switches to 24 hourly points labelled 00 to 23, so
            // the current hour indexes the bucket for this search.
            var hours = JArray.Parse(site.Get(Site.Admin + "Statistics/QueriesPerInterval?from=" + today + "&to=" + today));
            Assert.Equal(Enumerable.Range(0, 24).Select(x => x.ToString("00")), hours.Select(x => (string) x["label"]));
            Assert.True((int) hours[DateTime.Now.Hour]["value"] >= 1);
        }

        [Fact]
        public void IpLookupAnswersTheCountryOrLocal()
        {
            Assert.Equal("{\"country\":\"SE\",\"region\":\"Stockholm\"}", site.Get(Site.Admin + "Statistics/IpLookup?ip=81.2.3.4"));
            // Empty, loopback and private addresses all answer Local/Unknown instead of a country.
            Assert.Equal("{\"country\":\"Local/Unknown\"}", site.Get(Site.Admin + "Statistics/IpLookup?ip="));
            Assert.Equal("{\"country\":\"Local/Unknown\"}", site.Get(Site.Admin + "Statistics/IpLookup?ip=127.0.0.1"));
            Assert.Equal("{\"country\":\"Local/Unknown\"}", site.Get(Site.Admin + "Statistics/IpLookup?ip=10.1.2.3"));
        }

        [Fact]
        public void TheLiveFeedSendsNewQueriesToClientsWithTheStatsKeyOnly()
        {
            var page = site.Get(Site.Admin + "Statistics");
            var liveUrl = Site.Match(page, "liveUrl: \"([^\"]+)\"");
            Assert.Contains("Socket.IO", site.Get(Site.Match(page, "<script type=\"text/javascript\" src=\"(http[^\"]+socket.io.js)\"")));
            // A wrong key gets the Socket.IO connect-error packet 44 instead of the connect
            // acknowledgement 40.
            Assert.StartsWith("44", Connect(liveUrl + "-wrong").Item2);

            var connection = Connect(liveUrl);
            Assert.StartsWith("40", connection.Item2);
            var query = Site.Unique("live");
            site.Get("/Search.aspx?q=" + query);
            // The next poll carries an event packet 42 named query, with the searched text and a
            // hit count of 0.
            Assert.Contains("42[\"query\",{\"query\":\"" + query + "\",\"hits\":0", site.Get(connection.Item1));
        }

        // Opens a socket.io connection by HTTP long polling; gives its poll URL and the answer to joining.
        private Tuple<string, string> Connect(string liveUrl)
        {
            // Turns the live URL into an Engine.IO v4 polling URL. The first GET returns the
            // handshake whose sid names the session, posting 40 joins the default namespace, and
            // the next GET returns the answer to joining.
            var baseUrl = liveUrl.Replace("/?", "/socket.io/?EIO=4&transport=polling&");
            var pollUrl = baseUrl + "&sid=" + Site.Match(site.Get(baseUrl), "\"sid\":\"([^\"]+)\"");
            site.Post(pollUrl, "40");
            return Tuple.Create(pollUrl, site.Get(pollUrl));
        }
    }
}
