/*
 * Backs the search statistics admin page for three admin roles. Index builds the page from the
 * statistics configuration: the latest ten queries, a date range and the addresses of the JSON
 * actions that feed the charts and IP lookups. QueriesPerInterval, TopQueries and ZeroHitsQueries
 * each create their own client from configuration and reshape its counts for charting. A missing
 * or invalid configuration, or a failed statistics request in Index, yields an error view instead
 * of the page.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Web.Mvc;
using EPiServer.Personalization;
using EPiServer.Personalization.Providers.MaxMind;
using Jalrelix.EPiServer.Statistics;
using Jalrelix.EPiServer.UI.Models;
using Configuration = Jalrelix.Statistics.Configuration;

namespace Jalrelix.EPiServer.UI.Controllers
{
	[Authorize(Roles = "WebAdmins, Administrators, SearchAdmins")]
	public class StatisticsController : Controller
	{
		private const int NumberOfLatestQueriesToShow = 10;
		public ActionResult Index(DateTime? from, DateTime? to)
		{
			IStatisticsClient client;
			try {
				client = StatisticsClient.CreateFromConfig();
			}
			catch (ConfigurationErrorsException exception) {
				return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Shared.Error.aspx",
					new ErrorModel("Statistics not configured or invalid configuration.",
						"<p>Statistics require a configuration section of type Jalrelix.Statistics.Configuration with a valid service URL and keys.</p>",
						exception));
			}
			// If either bound is missing both are replaced, giving midnight one month ago through
			// midnight today.
			if (!from.HasValue || !to.HasValue) {
				from = DateTime.Now.AddMonths(-1).Date;
				to = DateTime.Now.Date;
			}
			LatestQueryStatsResponse latestQueries;
			try {
				latestQueries = client.GetLatestQueries(NumberOfLatestQueriesToShow);
			}
			catch (WebException e) {
				return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Shared.Error.aspx",
					new ErrorModel("Error while communicating with the statistics API", "<p>See the below details.</p>", e));
			}
			var configuration = Configuration.GetConfiguration();
			var model = new StatisticsModel
			{
				FromDate = from.Value,
				ToDate = to.Value,
				LatestQueries = latestQueries.Hits,
				ChartDataUrl = Url.Action("QueriesPerInterval"),
				TopQueriesUrl = Url.Action("TopQueries"),
				ZeroHitsQueriesUrl = Url.Action("ZeroHitsQueries"),
				NumberOfLatestQueriesToShow = NumberOfLatestQueriesToShow,
				LiveUrl = configuration.ServiceUrl + "/?key=" + configuration.StatsKey,
				IpLookupUrl = Url.Action("IpLookup"),
				SocketIoUrl = configuration.ServiceUrl + "/socket.io/socket.io.js"
			};
			model.EmbeddedCssResources.Add(new EmbeddedResource(typeof(StatisticsController), "Jalrelix.EPiServer.UI.Styles.jalrelix.css"));
			model.EmbeddedJavascriptResources.Add(new EmbeddedResource(typeof (StatisticsController), "Jalrelix.EPiServer.UI.Scripts.statistics.js"));
			model.EmbeddedJavascriptResources.Add(new EmbeddedResource(typeof (StatisticsController), "Jalrelix.EPiServer.UI.Scripts.protovis.min.js"));
			model.EmbeddedJavascriptResources.Add(new EmbeddedResource(typeof (StatisticsController), "Jalrelix.EPiServer.UI.Scripts.date.format.js"));
			return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Statistics.Index.aspx", model);
		}

		public JsonResult QueriesPerInterval(DateTime from, DateTime to)
		{
			var client = StatisticsClient.CreateFromConfig();
			// The end moves to the last second of its day so the whole end day is counted.
			to = to.Date;
			to = to.AddDays(1).AddSeconds(-1);
			var interval = TimeInterval.Day;
			Func<DateTime, string> displayStringFunction = date => date.ToString("MMM dd");
			Func<DateTime, DateTime> addFunction = date => date.AddDays(1);
			// A span of a day or less, such as one date to itself (23:59:59 after widening),
			// switches to 24 hourly buckets labelled 00 to 23; longer spans use daily buckets
			// labelled like Jan 05.
			if (to.Subtract(from).TotalHours <= 24) {
				interval = TimeInterval.Hour;
				displayStringFunction = date => date.ToString("HH");
				addFunction = date => date.AddHours(1);
			}
			// ToDictionary throws if two buckets share a time.
			var result =
				client
					.CountQueries(interval, from, to)
					.Hits
					.ToDictionary(x => x.Time);
			// Every step from the start is emitted, so hours or days without queries still appear
			// with a value of 0; a bucket counts only if its time equals the stepped time exactly.
			var allDateTimes = new List<DateTime>();
			var dateTime = from;
			while (dateTime <= to) {
				allDateTimes.Add(dateTime);
				dateTime = addFunction(dateTime);
			}
			var model = allDateTimes
				.Select(x => new
				{
					date = x.ToShortDateString(),
					label = displayStringFunction(x),
					value = result.ContainsKey(x) ? result[x].Count : 0
				});
			return Json(model, JsonRequestBehavior.AllowGet);
		}

		public JsonResult TopQueries(DateTime from, DateTime to)
		{
			var client = StatisticsClient.CreateFromConfig();
			// A day is added to the end so queries on the end date itself are included; at most 15
			// are returned.
			var topQueries = client.GetTopQueries(from, to.AddDays(1), 15);
			int highestTopQuery = 0;
			if (topQueries.Hits.Any()) {
				highestTopQuery = topQueries.Hits.Max(x => x.Count);
			}
			// Counts are scaled to 0..50 against the largest: with a maximum of 40, a count of 10
			// gives 12.5, which Math.Round takes to 12. An empty list never divides by the zero
			// maximum.
			var model = topQueries.Hits.Select(x => new QueryCount
			{
				Query = x.Query,
				Count = x.Count,
				NumberComparedToMax = Convert.ToInt32(Math.Round(x.Count * 50d / highestTopQuery))
			});
			return Json(model, JsonRequestBehavior.AllowGet);
		}

		public ActionResult ZeroHitsQueries(DateTime from, DateTime to)
		{
			var client = StatisticsClient.CreateFromConfig();
			// Same scaling and end-date widening as TopQueries, over queries that found nothing.
			var zeroHitQueries = client.GetNullQueries(from, to.AddDays(1), 15);
			int highestZeroHitQuery = 0;
			if (zeroHitQueries.Hits.Any()) {
				highestZeroHitQuery = zeroHitQueries.Hits.Max(x => x.Count);
			}
			var model = zeroHitQueries.Hits.Select(x => new QueryCount
			{
				Query = x.Query,
				Count = x.Count,
				NumberComparedToMax = Convert.ToInt32(Math.Round(x.Count * 50d / highestZeroHitQuery))
			});
			return Json(model, JsonRequestBehavior.AllowGet);
		}

		public JsonResult IpLookup(string ip)
		{
			// Empty input and the loopback address are reported as local rather than looked up, and an
			// address with no record as unknown.
			if (!string.IsNullOrEmpty(ip) && ip != "127.0.0.1") {
				var provider = Geolocation.Provider as GeolocationProvider;
				// IPAddress.Parse throws on text that is not an IP address.
				var result = provider.Lookup(IPAddress.Parse(ip));
				if (result != null) {
					// A found address returns both its country code and region.
					var location = new {country = result.CountryCode, region = result.Region};
					return Json(location, JsonRequestBehavior.AllowGet);
				}
			}
			var nothing = new {country = "Local/Unknown"};
			return Json(nothing, JsonRequestBehavior.AllowGet);
		}
	}
}
