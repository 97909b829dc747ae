/*
 * Converts a Pager to one-based page numbers. CurrentPageNumber is CurrentPageIndex plus one, so
 * index 0 of 5 pages shows page 1 of 5. CreateUrl maps a page number to a URL string. A null pager
 * throws here.
 */
using System;
using EPiServer.Shell.Web.Mvc.Html;

namespace Jalrelix.EPiServer.UI.Models
{
    public class PagingModel
    {
        public PagingModel(Pager pager, Func<int, string> createUrl)
        {
            this.NumberOfPages = pager.TotalPageCount;
            this.CurrentPageNumber = pager.CurrentPageIndex + 1;
            this.CreateUrl = createUrl;
        }

        public int NumberOfPages { get; private set; }
        public int CurrentPageNumber { get; private set; }
        public Func<int, string> CreateUrl { get; private set; }
    }
}
