/*
 * Wraps a search so the rewrite runs when its request body is built. Stored best bets whose phrase
 * matches the query string become constant-score filter queries. These are OR-ed with the original
 * query at a high boost, so promoted documents rank first while the normal results stay. Nested
 * queries are walked down to their QueryStringQuery, and every other query shape passes through
 * unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Jalrelix.Api;
using Jalrelix.Api.Querying;
using Jalrelix.Api.Querying.Queries;
using Jalrelix.EPiServer;
using Jalrelix.EPiServer.BestBets;
using Jalrelix.Helpers;

namespace Jalrelix.EPiServer
{
    public static class SearchExtensions
    {
        public static ITypeSearch<TResult> ApplyBestBets<TResult>(this ITypeSearch<TResult> search)
        {
            return ApplyBestBets(search, null);
        }

        public static ITypeSearch<TResult> ApplyBestBets<TResult>(this ITypeSearch<TResult> search, double? boost)
        {
            // Delegates to the ISearch overload and casts the wrapped result back to ITypeSearch.
            return (ITypeSearch<TResult>)ApplyBestBets((ISearch<TResult>)search, boost);
        }

        public static ISearch<TResult> ApplyBestBets<TResult>(this ISearch<TResult> search)
        {
            return ApplyBestBets(search, null);
        }

        public static ISearch<TResult> ApplyBestBets<TResult>(this ISearch<TResult> search, double? boost)
        {
            // With no boost given, 1000 is used; passing 5 gives 5.
            var boostValue = 1000d;
            if (boost.HasValue)
                boostValue = boost.Value;
            
            return new Search<TResult, IQuery>(search, context =>
            {
                // With no query set there is nothing to wrap, so the request is left as it is.
                if (context.RequestBody.Query.IsNull())
                    return;
                    
                // Best bets are read from the repository each time the request is built, so edits
                // apply to the next search.
                var bestBetRepository = new BestBetRepository();
                var bestBets = bestBetRepository.List().ToList();

                context.RequestBody.Query = GetQueryWithBestBetsApplied(context.RequestBody.Query, bestBets, boostValue);
            });
        }


        private static IQuery GetQueryWithBestBetsApplied(IQuery originalQuery, IEnumerable<BestBet> bestBets, double boost)
        {
            // Wrapper queries are rewritten in place: their inner query is replaced, and the same
            // wrapper object is returned.
            var hasNestedQuery = originalQuery as IHasNestedQuery;
            if (hasNestedQuery.IsNotNull())
            {
                hasNestedQuery.Query = GetQueryWithBestBetsApplied(hasNestedQuery.Query, bestBets, boost);
                return (IQuery)hasNestedQuery;
            }

            var queryStringQuery = originalQuery as QueryStringQuery;
            if (queryStringQuery.IsNull())
                return originalQuery;

            // Use the phrase and see if we have any best bets for it
            var filters = bestBets.Where(x => x.PhraseCriterion.Match(queryStringQuery.Query.ToString()))
                                .Select(x => x.BestBetSelector.GetTargetSelectionFilter())
                                .Where(x => x.IsNotNull()).ToList();

            // If no bet matched, or every matching selector gave a null filter, the query is left
            // exactly as it was.
            if (!filters.Any())
                return originalQuery;

            var queryToMatch = GetQueryMatchingBestBets(filters);

            // The boost applies to the best-bet query as a whole, not to each filter inside it.
            queryToMatch.Boost = boost;

            // Both clauses are Should, so documents matching only the original query still appear;
            // matching a best-bet filter adds the boosted score.
            return new BoolQuery
            {
                Should = { originalQuery, queryToMatch }
            };
        }


        private static IBoostableQuery GetQueryMatchingBestBets(IEnumerable<Filter> filters)
        {
            var queries = filters.Select(x => new ConstantScoreQuery(x)).ToList();

            // Single cannot fail here, because the caller returns earlier when there are no
            // filters. With three filters, a bool query needing any one of them is built.
            if (queries.Count() < 2) return queries.Single();

            var boolQuery = new BoolQuery {MinimumNumberShouldMatch = 1};
            foreach (var query in queries)
                boolQuery.Should.Add(query);

            return boolQuery;
        }
    }
}
