/*
 * Holds the JSON response types of the statistics service and an internal client for it. The
 * client builds a URL on ReadUrl, sends it synchronously through ExecuteRequest, and deserializes
 * the body with Json.NET into the matching type. CreateFromConfig checks the configuration before
 * the constructor runs. Every call blocks for up to three seconds. A network failure or a
 * non-success HTTP status throws WebException from GetResponse, so no method ever parses an error
 * body.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using Jalrelix.EPiServer.Json;
using Jalrelix.EPiServer.Statistics;
using Jalrelix.Helpers;
using Jalrelix.Querying;
using Jalrelix.Statistics;

namespace Jalrelix.EPiServer.Statistics
{
    /// <summary>
    /// Properties bind by name, and Json.NET matches JSON keys case-insensitively by default.
    /// </summary>
    public class AutoCompleteHit
    {
        public string Query { get; set; }
        public int Priority { get; set; }
        public string Type { get; set; }
        public string Id { get; set; }
    }

    /// <summary>
    /// Status and id are shared by every response; the PUT and DELETE calls return only these.
    /// </summary>
    public class StatsResponse
    {
        public string Status { get; set; }
        public string Id { get; set; }
    }

    public class AutoCompleteResponse : StatsResponse
    {
        public IEnumerable<AutoCompleteHit> Hits { get; set; }
        public int TotalMatching { get; set; }
    }

    public class DidYouMeanResponse : StatsResponse
    {
        public IEnumerable<DidYouMeanSuggestions> Hits { get; set; }
        public int TotalMatching { get; set; }
    }

    public class DidYouMeanSuggestions
    {
        public string Suggestion { get; set; }
        public string Type { get; set; }
        public string Query { get; set; }
        public int Priority { get; set; }
        public string Id { get; set; }
    }

    public class IntervalCount
    {
        /// <summary>
        /// Time is read through UnixDateTimeConverter, while TimeStamp uses Json.NET's default date
        /// parsing.
        /// </summary>
        [JsonConverter(typeof (UnixDateTimeConverter))]
        public DateTime Time { get; set; }
        public DateTime TimeStamp { get; set; }
        public int Count { get; set; }
    }

    public class LatestHit
    {
        public string Query { get; set; }
        public DateTime TimeStamp { get; set; }
        public int Hits { get; set; }
        public string Ip { get; set; }
        /// <summary>
        /// Maps the JSON key "track_id".
        /// </summary>
        [JsonProperty(PropertyName = "track_id")]
        public string TrackId { get; set; }
    }

    public class LatestQueryStatsResponse : StatsResponse
    {
        public DateTime Latest { get; set; }
        public IEnumerable<LatestHit> Hits { get; set; }
    }

    public class TopHit
    {
        public string Query { get; set; }
        public int Count { get; set; }
    }

    /// <summary>
    /// Has the same fields as TopHit and is used for results from the topnull endpoint.
    /// </summary>
    public class NullHit : TopHit
    {

    }

    public class NullQueryStatsResponse : StatsResponse
    {
        public IEnumerable<NullHit> Hits { get; set; }
    }

    public class QueriesPerIntervalResponse : StatsResponse
    {
        public IEnumerable<IntervalCount> Hits { get; set; }
    }

    /// <summary>
    /// Only status and id are bound; Json.NET ignores any other keys in the body by default.
    /// </summary>
    public class QueryStatsResponse : StatsResponse
    {

    }

    public class SpellCheckResponse : StatsResponse
    {
        public IEnumerable<SpellCheckSuggestions> Hits { get; set; }
        public int TotalMatching { get; set; }
    }

    public class SpellCheckSuggestions
    {
        public string Suggestion { get; set; }
        public string Type { get; set; }
        public double Distance { get; set; }
        public int Priority { get; set; }
        public string Id { get; set; }
    }

    internal class StatisticsClient : IStatisticsClient
    {
        public StatisticsClient(string trackUrl, string readUrl)
        {
            // A null or empty URL fails with a plain Exception, not a configuration error.
            if (string.IsNullOrEmpty(trackUrl) || string.IsNullOrEmpty(readUrl))
            {
                throw new Exception("trackUrl or readUrl cannot be empty");
            }

            ReadUrl = readUrl;
            TrackUrl = trackUrl;
        }

        /// <summary>
        /// Each missing part of the configuration (the whole section, TrackUrl or ReadUrl) gets its
        /// own ConfigurationErrorsException message before the constructor's own check runs.
        /// </summary>
        public static IStatisticsClient CreateFromConfig()
        {
            // Get the configuration object
            var config = Jalrelix.Statistics.Configuration.GetConfiguration();

            if (config == null)
            {
                throw new ConfigurationErrorsException("The Configuration for EPiServer Statistics cannot be empty");
            }

            if (string.IsNullOrEmpty(config.TrackUrl))
            {
                throw new ConfigurationErrorsException("The TrackUrl cannot be empty");
            }

            if (string.IsNullOrEmpty(config.ReadUrl))
            {
                throw new ConfigurationErrorsException("The ReadUrl cannot be empty");
            }

            return new StatisticsClient(config.TrackUrl, config.ReadUrl);
        }

        #region Query Stats
        public TopQueryStatsResponse GetTopQueries(int size)
        {
            // size is appended as a number; size 10 gives ReadUrl + "/stats/query/top/?size=10".
            var url = ReadUrl + "/stats/query/top/?size=" + size;
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<TopQueryStatsResponse>(respons);

            return response;
        }

        public TopQueryStatsResponse GetTopQueries(string tag, int size)
        {
            // tag goes into the URL as given, without escaping, so it must already be valid inside
            // a query string.
            var url = ReadUrl + "/stats/query/top/?size=" + size + "&tags=" + tag;
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<TopQueryStatsResponse>(respons);

            return response;
        }

        public TopQueryStatsResponse GetTopQueries(DateTime from, DateTime to, int size)
        {
            // Both bounds are converted to UTC and written with a trailing Z, so a local 14:30:00
            // at UTC+2 is sent as T12:30:00Z. A DateTime of unspecified kind is treated as local.
            var url = ReadUrl + "/stats/query/top/?from=" + from.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") + "&to=" + to.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") + "&size=" + size;
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<TopQueryStatsResponse>(respons);
            
            return response;
        }
        
        public TopQueryStatsResponse GetTopQueries(string tag, DateTime from, DateTime to, int size)
        {
            var url = ReadUrl + "/stats/query/top/?from=" + from.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") + "&to=" + to.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") + "&size=" + size + "&tags=" + tag;
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<TopQueryStatsResponse>(respons);

            return response;
        }

        public LatestQueryStatsResponse GetLatestQueries(int size)
        {
            var url = ReadUrl + "/stats/query/latest/?size=" + size;
            var respons = ExecuteRequest(url, "GET");
            // Only this overload deserializes with DateTimeZoneHandling.Local, so Latest and each
            // hit's TimeStamp come back in server local time. The tagged overload keeps Json.NET's
            // default handling.
            var response = JsonConvert.DeserializeObject<LatestQueryStatsResponse>(respons, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Local });

            return response;
        }

        public LatestQueryStatsResponse GetLatestQueries(string tag, int size)
        {
            var url = ReadUrl + "/stats/query/latest?size=" + size + "&tags=" + tag;
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<LatestQueryStatsResponse>(respons);

            return response;
        }

        public NullQueryStatsResponse GetNullQueries(int size)
        {
            // Same paging as GetTopQueries, but against the topnull endpoint.
            var url = ReadUrl + "/stats/query/topnull?size=" + size;
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<NullQueryStatsResponse>(respons);

            return response;
        }

        public NullQueryStatsResponse GetNullQueries(string tag, int size)
        {
            var url = ReadUrl + "/stats/query/topnull?size=" + size + "&tags=" + tag;
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<NullQueryStatsResponse>(respons);

            return response;
        }

        public NullQueryStatsResponse GetNullQueries(DateTime from, DateTime to, int size)
        {
            var url = ReadUrl + "/stats/query/topnull?from=" + from.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") + "&to=" + to.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") + "&size=" + size;
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<NullQueryStatsResponse>(respons);

            return response;
        }

        public QueryStatsResponse GetQuery(string query)
        {
            // The query text is escaped and the interval is fixed to day. The result binds only
            // status and id.
            var url = ReadUrl + "/stats/hit/query?interval=day&query=" + Uri.EscapeDataString(query);
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<QueryStatsResponse>(respons);

            return response;
        }

        /// <summary>
        /// The tag comes after the dates here, unlike GetTopQueries(tag, from, to, size); it is
        /// also appended unescaped.
        /// </summary>
        public NullQueryStatsResponse GetNullQueries(DateTime from, DateTime to, string tag, int size)
        {
            var url = ReadUrl + "/stats/query/topnull?from=" + from.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") + "&to=" + to.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") + "&size=" + size + "&tags=" + tag;
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<NullQueryStatsResponse>(respons);

            return response;
        }
        #endregion

        #region Autocomplete
        public StatsResponse InsertEditorialAutoComplete(string autoComplete, int priority)
        {
            // Sends a PUT to ReadUrl with everything in the query string and an empty body.
            var url = ReadUrl + "/autocomplete?query=" + Uri.EscapeDataString(autoComplete) + "&priority="+ priority;
            var respons = ExecuteRequest(url, "PUT");
            var response = JsonConvert.DeserializeObject<StatsResponse>(respons);

            return response;
        }

        public QueriesPerIntervalResponse CountQueries(TimeInterval intervalType, DateTime from, DateTime to)
        {
            // Only TimeInterval.Hour maps to "hour"; every other value sends "day".
            var interval = "day";
            if (intervalType == TimeInterval.Hour)
                interval = "hour";

            var url = ReadUrl + "/stats/query/?interval=" + interval + "&from=" + from.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") + "&to=" + to.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<QueriesPerIntervalResponse>(respons);

            return response;
        }

        public AutoCompleteResponse GetAutoComplete(string prefix)
        {
            // The prefix is escaped, so spaces and ampersands reach the service intact.
            var url = ReadUrl + "/autocomplete?prefix="+Uri.EscapeDataString(prefix);
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<AutoCompleteResponse>(respons);

            return response;
        }

        public AutoCompleteResponse ListAutoComplete(int from, int size)
        {
            // from is an offset and size is a page length, so from 20 with size 10 asks for the
            // third page of ten.
            var url = string.Format("{0}/autocomplete/list/?from={1}&size={2}", ReadUrl, from, size);
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<AutoCompleteResponse>(respons);

            return response;
        }

        public StatsResponse RemoveEditorialAutoComplete(string autoCompleteId)
        {
            // The id is added to the path as given, not escaped.
            var url = ReadUrl + "/autocomplete/" + autoCompleteId;
            var respons = ExecuteRequest(url, "DELETE");
            var response = JsonConvert.DeserializeObject<StatsResponse>(respons);

            return response;
        }
        #endregion

        #region DidYouMean
        public DidYouMeanResponse GetDidYouMean(string query)
        {
            var url = ReadUrl + "/didyoumean?query=" + Uri.EscapeDataString(query);
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<DidYouMeanResponse>(respons);

            return response;
        }

        public StatsResponse InsertEditorialDidYouMean(string query, string suggestion, int priority)
        {
            // Both query and suggestion are escaped; priority is sent as a number.
            var url = ReadUrl + "/didyoumean?query=" + Uri.EscapeDataString(query) + "&suggestion=" + Uri.EscapeDataString(suggestion) + "&priority=" + priority;
            var respons = ExecuteRequest(url, "PUT");
            var response = JsonConvert.DeserializeObject<StatsResponse>(respons);

            return response;
        }

        public StatsResponse RemoveEditorialDidYouMean(string didYouMeanId)
        {
            var url = ReadUrl + "/didyoumean/" + didYouMeanId;
            var respons = ExecuteRequest(url, "DELETE");
            var response = JsonConvert.DeserializeObject<StatsResponse>(respons);

            return response;
        }

        public DidYouMeanResponse ListDidYouMean(int from, int size)
        {
            var url = string.Format("{0}/didyoumean/list/?from={1}&size={2}", ReadUrl, from, size);
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<DidYouMeanResponse>(respons);

            return response;
        }
        #endregion

        #region SpellCheck
        public SpellCheckResponse GetSpellCheck(string query)
        {
            var url = ReadUrl + "/spellcheck?query=" + Uri.EscapeDataString(query);
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<SpellCheckResponse>(respons);

            return response;
        }

        public SpellCheckResponse GetSpellCheck(string query, string tag)
        {
            var url = ReadUrl + "/spellcheck?query=" + Uri.EscapeDataString(query) + "&tags=" + tag;
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<SpellCheckResponse>(respons);

            return response;
        }

        public StatsResponse InsertEditorialSpellCheck(string suggestion, int priority)
        {
            var url = ReadUrl + "/spellcheck?suggestion=" + Uri.EscapeDataString(suggestion) + "&priority=" + priority;
            var respons = ExecuteRequest(url, "PUT");
            // The body is parsed as SpellCheckResponse, but the declared return type exposes only
            // status and id unless the caller casts.
            var response = JsonConvert.DeserializeObject<SpellCheckResponse>(respons);

            return response;
        }

        public SpellCheckResponse ListSpellCheck(int from, int size)
        {
            var url = string.Format("{0}/spellcheck/list/?from={1}&size={2}", ReadUrl, from, size);
            var respons = ExecuteRequest(url, "GET");
            var response = JsonConvert.DeserializeObject<SpellCheckResponse>(respons);

            return response;
        }

        public StatsResponse RemoveEditorialSpellCheck(string id)
        {
            var url = ReadUrl + "/spellcheck/" + id;
            var respons = ExecuteRequest(url, "DELETE");
            var response = JsonConvert.DeserializeObject<StatsResponse>(respons);

            return response;
        }
        #endregion

        /// <summary>
        /// Both URLs are set only by the constructor, which rejects empty values.
        /// </summary>
        public string ReadUrl { get; private set; }
        public string TrackUrl { get; private set; }

        /// <summary>
        /// Sends one request with a 3000 ms timeout and reads the whole body as a string.
        /// ContentLength is 0, so PUT and DELETE go out with an empty body. The using blocks close
        /// reader, stream and response in reverse order, even when reading throws.
        /// </summary>
        private string ExecuteRequest(string requestUriString, string method)
        {
            var request = WebRequest.Create(requestUriString);
            request.Method = method;
            request.Timeout = 3000;
            request.ContentLength = 0;

            using (var response = request.GetResponse())
            using (var dataStream = response.GetResponseStream())
            using (var reader = new StreamReader(dataStream))
            {
                var json = reader.ReadToEnd();

                return json;
            }
        }
    }

    public class TopQueryStatsResponse : StatsResponse
    {
        public IEnumerable<TopHit> Hits { get; set; }
        /// <summary>
        /// Maps the JSON key "total_count".
        /// </summary>
        [JsonProperty(PropertyName = "total_count")]
        public int TotalCount { get; set; }
    }
}
