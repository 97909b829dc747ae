using System;
using Jalrelix.Querying;

namespace Jalrelix.Api
{
    /// <summary>
    /// A search that is built by applying a chain of actions to one request body.
    /// </summary>
    public interface ISearch<TResult>
    {
        IClient Client { get; }

        /// <summary>
        /// Applies the actions of the chain, the first one first.
        /// </summary>
        void ApplyActions(SearchContext context);
    }

    /// <summary>
    /// A search for documents of the type TResult.
    /// </summary>
    public interface ITypeSearch<TResult> : ISearch<TResult>
    {
    }

    public class SearchContext
    {
        public SearchContext()
        {
            RequestBody = new SearchRequestBody();
        }

        public SearchRequestBody RequestBody { get; private set; }
    }

    /// <summary>
    /// One link of a search chain: the prototype's actions, then this one's.
    /// </summary>
    public class Search<TResult, TQuery> : ITypeSearch<TResult>
    {
        private readonly ISearch<TResult> prototype;
        private readonly Action<SearchContext> action;

        public Search(IClient client, Action<SearchContext> action)
        {
            Client = client;
            this.action = action;
        }

        public Search(ISearch<TResult> prototype, Action<SearchContext> action) : this(prototype.Client, action)
        {
            this.prototype = prototype;
        }

        public IClient Client { get; private set; }

        public void ApplyActions(SearchContext context)
        {
            if (prototype != null)
                prototype.ApplyActions(context);
            action(context);
        }
    }
}
