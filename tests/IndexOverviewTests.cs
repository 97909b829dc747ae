/*
 * Checks the index overview and explorer pages against the example index, and the controller's
 * error handling directly. The page tests read HTML that the running site renders for the admin.
 * They depend on the example data: three articles, two products, and a Store type with no hits for
 * hiking.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Mvc;
using Jalrelix.Api;
using Jalrelix.EPiServer.UI.Controllers;
using Jalrelix.EPiServer.UI.Models;
using Xunit;

namespace Jalrelix.Tests
{
    public class IndexOverviewTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own Site.
        /// </summary>
        private readonly Site site = new Site();

        [Fact]
        public void OverviewShowsIndexNameTotalAndCountPerType()
        {
            var page = site.Get(Site.Admin + "IndexOverview");
            Assert.Contains("<h1>Index example</h1>", page);
            Assert.Contains("<td>Example.Article</td><td>3</td>", page);
            Assert.Contains("<td>Example.Product</td><td>2</td>", page);
            // The total in the text and in the table footer must be the same number, whatever the
            // index holds.
            Assert.Equal(Site.Match(page, @"<p>(\d+) documents"), Site.Match(page, @"<th>Total</th><th>(\d+)</th>"));
        }

        [Fact]
        public void ExplorerListsHighlightedHitsAndTypeLinksThatToggleTheFilter()
        {
            var page = site.Get(Site.Admin + "IndexOverview/Explore?query=hiking");
            Assert.Contains("<p>3 hits</p>", page);
            // Each hit heading carries its position in the list and the type's short name.
            Assert.Contains("<h3 class=\"toggle\">3. Article", page);
            // The document JSON is shown with one span class per token kind, with quotes
            // HTML-encoded; the next lines check number and boolean, and a later page checks null.
            Assert.Contains("<span class=\"key\">&quot;Title&quot;:</span> <span class=\"string\">&quot;Hiking boots&quot;</span>", page);
            Assert.Contains("<span class=\"number\">149.5</span>", page);
            Assert.Contains("<span class=\"boolean\">true</span>", page);
            // With no types filter the Article item is marked selected, yet its link adds Article
            // as the only type.
            Assert.Contains("<li class=\"selected\"><a href=\"/modules/jalrelix/IndexOverview/Explore?query=hiking&types=Article\"", page);

            page = site.Get(Site.Admin + "IndexOverview/Explore?query=hiking&types=Article");
            Assert.Contains("<p>2 hits</p>", page);
            // Selected types link to the filter without them, the others to the filter with them.
            Assert.Contains("<li class=\"selected\"><a href=\"/modules/jalrelix/IndexOverview/Explore?query=hiking\" title=\"Article\">", page);
            // The types in a link are joined with a comma, which is URL-encoded as %2C.
            Assert.Contains("<li class=\"\"><a href=\"/modules/jalrelix/IndexOverview/Explore?query=hiking&types=Article%2CProduct\"", page);
            // Example_Store keeps its full name in the title and the link but shows as Store, and
            // its count is shown even when it is zero.
            Assert.Contains("<li class=\"\"><a href=\"/modules/jalrelix/IndexOverview/Explore?query=hiking&types=Article%2CExample_Store\" title=\"Example_Store\">Store</a> (0)", page);

            page = site.Get(Site.Admin + "IndexOverview/Explore?types=Example_Store");
            Assert.Contains("<span class=\"null\">null</span>", page);
        }

        [Fact]
        public void ExplorerPagesByTwentyFiveAndNumbersHitsAcrossPages()
        {
            var client = new HttpClient();
            // PUTs 30 PagingTest documents with the ids p1 to p30; a rerun overwrites the same
            // ids, so the total stays 30.
            for (var i = 1; i <= 30; i++)
                Assert.True(client.PutAsync(Site.ServiceUrl + "example/PagingTest/p" + i, new StringContent("{\"Title\":\"Paging " + i + "\"}")).Result.IsSuccessStatusCode);

            var page = site.Get(Site.Admin + "IndexOverview/Explore?types=PagingTest&page=2");
            Assert.Contains("<p>30 hits</p>", page);
            // Page 2 at 25 per page holds hits 26 to 30; splitting on the hit class gives one more
            // piece than there are hits.
            Assert.Equal(5, page.Split(new[] { "class=\"hit\"" }, StringSplitOptions.None).Length - 1);
            // Numbering continues across pages instead of restarting at 1.
            Assert.Contains("<h3 class=\"toggle\">26. PagingTest", page);
            // Other pages are links that keep the types filter, and the current page is bold text.
            Assert.Contains("<a href=\"/modules/jalrelix/IndexOverview/Explore?types=PagingTest&page=1\">1</a>", page);
            Assert.Contains("<strong>2</strong>", page);
            // Three hits fit on one page, so no paging block is rendered.
            Assert.DoesNotContain("class=\"paging\"", site.Get(Site.Admin + "IndexOverview/Explore?query=hiking"));
        }

        [Fact]
        public void OnlyAServiceExceptionShowsTheErrorView()
        {
            // The controller is used through IExceptionFilter, the hook MVC calls when an action
            // throws.
            IExceptionFilter controller = new IndexOverviewController();
            // Thrown gives the exception a stack trace, like one that really failed, before the
            // filter formats it.
            var context = new ExceptionContext { Exception = Thrown(new ServiceException("down & out", new Exception("inner"))) };
            controller.OnException(context);
            Assert.True(context.ExceptionHandled);
            Assert.EndsWith("Views.Shared.Error.aspx", ((ViewResult) context.Result).ViewName);
            // The details start with the type name and the HTML-encoded message, so "&" shows as
            // "&amp;".
            Assert.StartsWith("<p><strong>ServiceException: down &amp; out</strong></p>", ((ErrorModel) ((ViewResult) context.Result).Model).Details);

            context = new ExceptionContext { Exception = new InvalidOperationException() };
            controller.OnException(context);
            // Any other exception is left unhandled, for MVC's usual handling.
            Assert.False(context.ExceptionHandled);
        }

        private static Exception Thrown(Exception exception)
        {
            try
            {
                throw exception;
            }
            catch (Exception thrown)
            {
                return thrown;
            }
        }
    }
}
