/*
 * HTML helpers that render the shared paging partial for a Pager.
 */
using System;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Web.Routing;
using EPiServer.Shell.Web.Mvc.Html;
using Jalrelix.EPiServer.UI.Models;

namespace Jalrelix.EPiServer.UI
{
	public static class Helpers
	{
		public static void Paging(this HtmlHelper htmlHelper, string action, Pager pager)
		{
			// Passes a fresh empty route dictionary, so links carry only the page value.
			Paging(htmlHelper, action, new RouteValueDictionary(), pager);
		}

		public static void Paging(this HtmlHelper htmlHelper, string action, RouteValueDictionary routeValues, Pager pager)
		{
			// A single page or none renders no pager at all.
			if (pager.TotalPageCount < 2) {
				return;
			}
			var model = new PagingModel(pager,
				page =>
				{
					// Writes into the caller's dictionary, overwriting page on each link built,
					// and keeps its other route values.
					routeValues["page"] = page;
					var urlHelper = new UrlHelper(htmlHelper.ViewContext.RequestContext);
					return urlHelper.Action(action, routeValues);
				}
				);
			htmlHelper.RenderPartial("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Shared.Paging.ascx", model);
		}
	}
}
