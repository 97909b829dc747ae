using System;
using System.Net;
using Jalrelix.Api;

namespace Jalrelix.Querying
{
    public interface IClient
    {
        string DefaultIndex { get; }

        /// <summary>
        /// Sends the body to the default index; the action may change the web request before it
        /// is sent.
        /// </summary>
        SearchResults<TResult> Search<TResult>(SearchRequestBody body, Action<HttpWebRequest> requestAction);

        /// <summary>
        /// Starts a search chain, sent by GetResult().
        /// </summary>
        ITypeSearch<TResult> Search<TResult>();
    }
}
