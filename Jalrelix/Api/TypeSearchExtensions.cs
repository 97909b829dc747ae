/*
 * Adds chainable steps to a search. Each step returns a new Search that wraps the previous one
 * with one action on the shared SearchContext. GetResult then runs the whole chain once into a
 * fresh context and posts the body it built.
 */
using System;
using Jalrelix.Api.Facets;
using Jalrelix.Api.Querying;

namespace Jalrelix.Api
{
    public static class TypeSearchExtensions
    {
        public static ITypeSearch<TSource> TermsFacetFor<TSource>(this ITypeSearch<TSource> search, string name, Action<TermsFacetRequest> facetRequestAction)
        {
            return new Search<TSource, IQuery>(search, context =>
            {
                // The facet request is created and configured only when the chain is applied, so
                // every GetResult gets a new one.
                var facetRequest = new TermsFacetRequest(name);
                facetRequestAction(facetRequest);
                context.RequestBody.Facets.Add(facetRequest);
            });
        }

        public static ITypeSearch<TSource> Take<TSource>(this ITypeSearch<TSource> search, int size)
        {
            return new Search<TSource, IQuery>(search, context => context.RequestBody.Size = size);
        }

        /// <summary>
        /// Builds the request body from the chain and sends it.
        /// </summary>
        public static SearchResults<TSource> GetResult<TSource>(this ISearch<TSource> search)
        {
            var context = new SearchContext();
            // Fills a new context on every call, so the same chain can be run again without values
            // from an earlier run.
            search.ApplyActions(context);
            // The empty action leaves the HttpWebRequest as Client.Search set it up.
            return search.Client.Search<TSource>(context.RequestBody, x => { });
        }
    }
}
