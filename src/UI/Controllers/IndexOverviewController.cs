/*
 * Serves the search-index admin pages to three admin roles. Index builds the dashboard: the
 * IndexStatus partial first, then one partial per concrete IIndexOverviewModule type found in the
 * shell module assemblies, each adding the CSS and script files named on its embedded-resource
 * attributes. Explore pages through raw index documents, optionally narrowed by a query string and
 * a comma-separated type list, and passes each hit through JSON highlighting and every discovered
 * document interpreter. A ServiceException from any action becomes an error view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using EPiServer.Shell.Modules;
using EPiServer.Shell.Web.Mvc.Html;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Jalrelix.Api;
using Jalrelix.Api.Facets;
using Jalrelix.Api.Querying;
using Jalrelix.Api.Querying.Filters;
using Jalrelix.Api.Querying.Queries;
using Jalrelix.EPiServer.UI.Models;
using Jalrelix.Helpers;
using Jalrelix.Helpers.Reflection;
using Filter = Jalrelix.Api.Querying.Filter;

namespace Jalrelix.EPiServer.UI.Controllers
{
	[Authorize(Roles = "WebAdmins, Administrators, SearchAdmins")]
	public class IndexOverviewController : Controller
	{
		/// <summary>
		/// Used for the search offset, the pager and the running document number, so all three stay
		/// in step.
		/// </summary>
		private const int ExplorePageSize = 25;
		/// <summary>
		/// Filled through MEF composition and read only by Index to find the module assemblies.
		/// </summary>
		[Import]
		private ModuleTable shellModules;

		public ActionResult Index()
		{
			var model = new IndexOverviewModel();
			model.Parts.Add(new PartialAction("IndexOverview", "IndexStatus"));

			var types = shellModules.GetModuleAssemblies().AssignableTo<IIndexOverviewModule>().ToList().Concrete().Distinct().ToList();

			model.EmbeddedCssResources.Add(new EmbeddedResource(typeof (IndexOverviewController), "Jalrelix.EPiServer.UI.Styles.jalrelix.css"));
			model.EmbeddedJavascriptResources.Add(new EmbeddedResource(typeof (IndexOverviewController), "Jalrelix.EPiServer.UI.Scripts.overview.js"));
			// The loop variable is copied so each query builds its resources against its own type.
			foreach (var type in types) {
				var resourceAssemblyType = type;
				IEnumerable<EmbeddedResource> cssResources = from EmbeddedCssResourceAttribute x in type.GetCustomAttributes(typeof (EmbeddedCssResourceAttribute), false)
					select new EmbeddedResource(resourceAssemblyType, x.Filename);
				model.EmbeddedCssResources.AddRange(cssResources);
				IEnumerable<EmbeddedResource> jsResources = from EmbeddedJavascriptResourceAttribute x in
					type.GetCustomAttributes(typeof (EmbeddedJavascriptResourceAttribute), false)
					select new EmbeddedResource(resourceAssemblyType, x.Filename);
				model.EmbeddedJavascriptResources.AddRange(jsResources);
			}


			// A type named MyModuleController becomes the partial MyModule/Index.
			model.Parts.AddRange(types.Select(x => new PartialAction(x.Name.Replace("Controller", ""), "Index")));

			model.IndexName = EPiSearchClient.Instance.DefaultIndex;
			// Size 0 asks for no hits, so only the total match count is fetched.
			var body = new SearchRequestBody { Size = 0 };
			var result = EPiSearchClient.Instance.Search<object>(body, x => { });
			model.TotalNumberOfDocuments = result.TotalMatching;
			return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.IndexOverview.Index.aspx", model);
		}

		public PartialViewResult IndexStatus()
		{
			var model = new IndexStatusModel();
			// Take(0) leaves only the facet counts per $type, capped at 1000 distinct types.
			var result = EPiSearchClient.Instance.Search<object>()
				.TermsFacetFor<object>("types", x =>
				{
					x.Field = "$type";
					x.Size = 1000;
				} )
				.Take(0)
				.GetResult();
			model.TotalNumberOfDocuments = result.TotalMatching;
			var types = (TermsFacet) result.Facets["types"];
			model.TypeCounts = types.Select(x => new Tuple<string, int>(x.Term, x.Count)).ToList();

			return PartialView("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.IndexOverview.IndexStatus.ascx", model);
		}

		public ViewResult Explore(string query, string types, int? page)
		{
			// A missing page means the first; page 3 gives pageIndex 2 and From 50.
			page = page ?? 1;
			var pageIndex = page.Value - 1;

			var body = new SearchRequestBody
			{
				Size = ExplorePageSize
			};
			body.From = pageIndex * ExplorePageSize;
			if (!string.IsNullOrEmpty(query)) {
				body.Query = new QueryStringQuery(query);
			}

			var typesParams = Enumerable.Empty<string>();
			if (!string.IsNullOrEmpty(types)) {
				typesParams = types.Split(',');
			}
			// Several types are ORed, so a document of any listed type matches.
			if (typesParams.Any()) {
				Filter filter = GetTypesFilter(typesParams);
				body.Filter = filter;
			}
			// The type facet is always requested, even when filtered, because GetIndexTypesResult
			// builds the type list from it.
			body.Facets.Add(new TermsFacetRequest("types") { AllTerms = true, Field = "_type", Size = 1000 });
			var result = EPiSearchClient.Instance.Search<JObject>(body, x => { });

			List<IndexDocument> documentResult = GetDocumentsResult(pageIndex, result);

			var typeResult = GetIndexTypesResult(query, typesParams, result);

			var model = new ExploreModel(documentResult, typeResult.OrderBy(x => x.ShortName),
				new Pager { CurrentPageIndex = pageIndex, PageSize = ExplorePageSize, TotalItemsCount = result.TotalMatching });
			model.Query = query;
			model.TypesRouteValue = types;
			return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.IndexOverview.Explore.aspx", model);
		}

		private List<IndexType> GetIndexTypesResult(string query, IEnumerable<string> types, SearchResults<JObject> result)
		{
			var typeFacet = (TermsFacet) result.Facets["types"];
			var typeResult = new List<IndexType>();
			foreach (var term in typeFacet) {
				var item = new IndexType
				{
					Count = term.Count,
					FullName = term.Term,
					Selected = !types.Any() || types.Contains(term.Term)
				};
				// A term such as A_B_Page gets the short name Page; a term with no underscore or
				// ending in one keeps its full text.
				if (term.Term.Contains("_") && !term.Term.EndsWith("_")) {
					item.ShortName = term.Term.Substring(term.Term.LastIndexOf('_') + 1);
				}
				else {
					item.ShortName = term.Term;
				}
				// Each link toggles this type: with filter A,B, the link for B gives A and the
				// link for C gives A,B,C.
				var newTypes = new List<string>();
				newTypes.AddRange(types);
				if (types.Contains(term.Term)) {
					newTypes.Remove(term.Term);
				}
				else {
					newTypes.Add(term.Term);
				}
				item.FilterUrl = Url.Action("Explore",
					new
					{
						query = query,
						types = String.Join(",", newTypes.ToArray())
					});

				typeResult.Add(item);
			}
			return typeResult;
		}

		private static List<IndexDocument> GetDocumentsResult(int pageIndex, SearchResults<JObject> result)
		{
			// Each concrete IDocumentInterpreter in assemblies that reference this one is created
			// through its parameterless constructor, once per call.
			List<IDocumentInterpreter> documentInterpreters =
				new AppDomainAssemblyLocator().AssembliesWithReferenceToAssemblyOf<IndexOverviewController>()
					.AssignableTo<IDocumentInterpreter>()
					.Where(x => !x.IsAbstract)
					.Distinct()
					.Select(Activator.CreateInstance)
					.OfType<IDocumentInterpreter>().ToList();
			var documentResult = new List<IndexDocument>();
			// Numbers continue across pages: page index 2 starts at 51.
			int documentResultNumber = pageIndex*ExplorePageSize + 1;
			foreach (var searchHit in result.Hits) {
				var jsonDocument = SyntaxHighlightJson(searchHit.Document.ToString(Formatting.Indented));
				IndexDocument document = new IndexDocument(searchHit, documentResultNumber, jsonDocument);
				documentResult.Add(document);
				// Interpreters run after the document is added to the list, each able to extend it
				// in turn.
				foreach (var interpreter in documentInterpreters) {
					interpreter.ExtendDocumentInformation(document);
				}
				documentResultNumber++;
			}
			return documentResult;
		}

		private static Filter GetTypesFilter(IEnumerable<string> types)
		{
			// Returns null for an empty list; Explore calls this only when at least one type was
			// given.
			Filter filter = null;
			foreach (var type in types) {
				if (filter.IsNull()) {
					filter = new TermFilter("_type", type);
				}
				else {
					filter |= new TermFilter("_type", type);
				}
			}
			return filter;
		}

		private static string SyntaxHighlightJson(string original)
		{
			// Matches quoted strings with an optional trailing colon, true, false, null and
			// numbers; text between matches, such as braces and commas, passes through unchanged.
			const string pattern = @"(¤(\\u[a-zA-Z0-9]{4}|\\[^u]|[^\\¤])*¤(\s*:)?|\b(true|false|null)\b|-?\d+(?:\.\d*)?(?:[eE][+\-]?\d+)?)";
			// Every ¤ in the pattern is turned into a double quote before matching.
			return Regex.Replace(original, pattern.Replace('¤', '"'),
				match =>
				{
					var cls = "number";
					// A quoted match ending in a colon is a property key, otherwise a string
					// value; anything not quoted, boolean or null is a number.
					if (Regex.IsMatch(match.Value, "^¤".Replace('¤', '"'))) {
						if (Regex.IsMatch(match.Value, ":$")) {
							cls = "key";
						}
						else {
							cls = "string";
						}
					}
					else if (Regex.IsMatch(match.Value, "true|false")) {
						cls = "boolean";
					}
					else if (Regex.IsMatch(match.Value, "null")) {
						cls = "null";
					}
					// Only the matched text is HTML-encoded before being wrapped in a span
					// carrying its class.
					return "<span class=\"" + cls + "\">" + HttpUtility.HtmlEncode(match.Value) + "</span>";
				});
		}

		protected override void OnException(ExceptionContext filterContext)
		{
			// Only search-engine exceptions are marked handled; others reach the base handler
			// unchanged.
			if (filterContext.Exception is ServiceException) {
				var model = new ErrorModel("Error while communicating with the search engine",
					"<p>An exception was thrown while communicating with the search engine. See the details below.</p>",
					filterContext.Exception);
				filterContext.Result = View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Shared.Error.aspx", model);
				filterContext.ExceptionHandled = true;
			}
			base.OnException(filterContext);
		}
	}
}
