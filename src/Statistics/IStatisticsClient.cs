/*
 * Contract for a search statistics client. It reads top, latest and zero-hit queries, with
 * overloads narrowed by tag or date range, and fetches query, autocomplete, did-you-mean and
 * spell-check data. It also lists, inserts and removes editorial autocomplete, did-you-mean and
 * spell-check entries. ReadUrl and TrackUrl expose two URL strings.
 */
using System;

namespace Jalrelix.EPiServer.Statistics
{
    internal interface IStatisticsClient
    {
        string ReadUrl { get; }

        string TrackUrl { get; }

        TopQueryStatsResponse GetTopQueries(int size);

        TopQueryStatsResponse GetTopQueries(string tag, int size);

        TopQueryStatsResponse GetTopQueries(DateTime from, DateTime to, int size);

        TopQueryStatsResponse GetTopQueries(string tag, DateTime from, DateTime to, int size);

        LatestQueryStatsResponse GetLatestQueries(int size);

        LatestQueryStatsResponse GetLatestQueries(string tag, int size);

        NullQueryStatsResponse GetNullQueries(int size);

        NullQueryStatsResponse GetNullQueries(DateTime from, DateTime to, int size);

        QueryStatsResponse GetQuery(string query);

        AutoCompleteResponse GetAutoComplete(string prefix);
        StatsResponse InsertEditorialAutoComplete(string autoComplete, int priority);
        /// <summary>
        /// The bucket size comes as a TimeInterval, either Day or Hour, alongside the date range.
        /// </summary>
        QueriesPerIntervalResponse CountQueries(TimeInterval intervalType, DateTime from, DateTime to);
        /// <summary>
        /// Here from is an int offset paired with size, not a date as in the DateTime overloads.
        /// </summary>
        AutoCompleteResponse ListAutoComplete(int from, int size);
        /// <summary>
        /// Editorial entries are removed by a string id, while inserts take the entry text and an
        /// int priority.
        /// </summary>
        StatsResponse RemoveEditorialAutoComplete(string id);
        DidYouMeanResponse GetDidYouMean(string query);
        StatsResponse InsertEditorialDidYouMean(string query, string suggestion, int priority);
        StatsResponse RemoveEditorialDidYouMean(string id);
        DidYouMeanResponse ListDidYouMean(int from, int size);
        SpellCheckResponse GetSpellCheck(string query);
        SpellCheckResponse GetSpellCheck(string query, string tag);
        StatsResponse InsertEditorialSpellCheck(string suggestion, int priority);
        SpellCheckResponse ListSpellCheck(int from, int size);
        StatsResponse RemoveEditorialSpellCheck(string id);
    }
}
