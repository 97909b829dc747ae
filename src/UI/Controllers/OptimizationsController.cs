/*
 * Serves the admin pages for managing search optimizations: best bets stored through a repository,
 * and editorial autocomplete, spelling and related-query entries held by a statistics service.
 * Each area follows the same cycle. A list action builds a paged model through a private
 * Create…Model helper. An Add action validates posted input, saves it and redirects back to the
 * list, or re-renders the list with page 1 when validation fails. A Delete action removes by id
 * and redirects. Best-bet target types are found by reflection on every call, and the same
 * discovery drives the target drop-down, the CSS and script resources, and the type that
 * AddBestBet instantiates.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Web.Mvc;
using EPiServer.Data;
using EPiServer.Shell.Web.Mvc.Html;
using Jalrelix.EPiServer.BestBets;
using Jalrelix.EPiServer.Statistics;
using Jalrelix.Helpers.Reflection;
using Jalrelix.EPiServer.UI.Models;

namespace Jalrelix.EPiServer.UI.Controllers
{
    /// <summary>
    /// Every action, including the Add and Delete actions that change data, is limited to these
    /// three roles.
    /// </summary>
    [Authorize(Roles = "WebAdmins, Administrators, SearchAdmins")]
    public class OptimizationsController : Controller
    {
        /// <summary>
        /// Each list shows this many items per page, and the same value is passed to the pager.
        /// </summary>
        const int BestBetsPageSize = 20;
        const int AutocompletePageSize = 20;
        const int SpellCheckPageSize = 20;
        const int RelatedQueriesPageSize = 20;

        /// <summary>
        /// A missing page number means the first page, and pages are one-based here.
        /// </summary>
        public ViewResult BestBets(int? page)
        {
            BestBetsModel model = CreateBestBetsModel(page ?? 1);
            
            // We need to clear the model state so that the posted value is shown in the view instead of the model state value when the view is re-displayed
            // when the user submits an invalid bestbet
            ModelState.Clear();
            return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Optimizations.BestBets.aspx", model);
        }
    
        /// <summary>
        /// Loads all stored best bets and pages them in memory. For page 3, zeroBasedPage is 2, so
        /// Skip(40).Take(20) yields items 41 to 60, while the pager still receives the full count.
        /// </summary>
        private BestBetsModel CreateBestBetsModel(int page)
        {
            var zeroBasedPage = page - 1;
            var bestBetRepository = new BestBetRepository();
            // InitFunction is read from the BestBetTargetAttribute on the stored selector's
            // runtime type, and Single throws unless that type carries exactly one such attribute.
            var bestBetModels = bestBetRepository.List().Select(x => new BestBetModel
                                                                         {
                                                                             Id = x.Id.ToString(),
                                                                             Phrases = x.PhraseCriterion.Phrase,
                                                                             DateAdded = x.DateAdded,
                                                                             TargetDescription = x.BestBetSelector.Description,
                                                                             InitFunction = x.BestBetSelector.GetType()
                                                                                             .GetCustomAttributes(typeof(BestBetTargetAttribute), false)
                                                                                             .OfType<BestBetTargetAttribute>()
                                                                                             .Single()
                                                                                             .InitFunction
                                                                         });

            var model = new BestBetsModel(new Pager { CurrentPageIndex = zeroBasedPage, PageSize = BestBetsPageSize, TotalItemsCount = bestBetModels.Count() });
            model.BestBets.AddRange(bestBetModels.Skip(zeroBasedPage*BestBetsPageSize).Take(BestBetsPageSize));

            // GetTargetTypes keeps only types with exactly one BestBetTargetAttribute, so the
            // Single below cannot fail on count.
            var targetTypes = GetTargetTypes();

            foreach (var type in targetTypes)
            {
                
                var x = type.GetCustomAttributes(typeof(BestBetTargetAttribute), false).OfType<BestBetTargetAttribute>();

                // Each drop-down entry uses the attribute's InitFunction as its value, and its
                // DisplayName as text, falling back to the simple type name when DisplayName is
                // null.
                var targetAttribute =
                    x.Select(y => new SelectListItem { Value = y.InitFunction, Text = (y.DisplayName ?? type.Name) })
                        .Single();
                model.Targets.Add(targetAttribute);
            }

            // Stylesheets and scripts declared on the target types are collected so the view can
            // include them.
            model.EmbeddedCssResources.AddRange(GetBestBetsCssResources());
            model.EmbeddedJavascriptResources.AddRange(GetBestBetsJavascriptResources());

            return model;
        }

        /// <summary>
        /// Gathers every EmbeddedCssResourceAttribute on each discovered target type, in the order
        /// GetTargetTypes returns them; a type may contribute none or several files.
        /// </summary>
        private static IEnumerable<EmbeddedResource> GetBestBetsCssResources()
        {
            var targetTypes = GetTargetTypes();

            var resources = new List<EmbeddedResource>();
            foreach (var type in targetTypes)
            {
                // This local gives the lambda below this iteration's type, so each resource is
                // tied to the type whose attribute declared it.
                var resourceAssemblyType = type;
                var subResource =
                    type.GetCustomAttributes(typeof(EmbeddedCssResourceAttribute), false).OfType<EmbeddedCssResourceAttribute>()
                        .Select(x => new EmbeddedResource(resourceAssemblyType, x.Filename));

                resources.AddRange(subResource);
            }

            return resources;
        }

        /// <summary>
        /// Works like GetBestBetsCssResources, but reads EmbeddedJavascriptResourceAttribute
        /// instead.
        /// </summary>
        private static IEnumerable<EmbeddedResource> GetBestBetsJavascriptResources()
        {
            var targetTypes = GetTargetTypes();

            var resources = new List<EmbeddedResource>();
            foreach (var type in targetTypes)
            {
                var resourceAssemblyType = type;
                var subResource =
                    type.GetCustomAttributes(typeof(EmbeddedJavascriptResourceAttribute), false).OfType<EmbeddedJavascriptResourceAttribute>()
                        .Select(x => new EmbeddedResource(resourceAssemblyType, x.Filename));

                resources.AddRange(subResource);
            }

            return resources;
        }

        /// <summary>
        /// Scans assemblies that reference this controller's assembly, keeps types assignable to
        /// IBestBetSelector with exactly one BestBetTargetAttribute, removes duplicates and sorts
        /// by the attribute's SortOrder. OrderBy is stable, so types with equal SortOrder stay in
        /// discovery order. Each call repeats the scan, so one BestBets request scans three times.
        /// </summary>
        private static List<Type> GetTargetTypes()
        {
            var targetTypes =
                new AppDomainAssemblyLocator().AssembliesWithReferenceToAssemblyOf<OptimizationsController>()
                    .AssignableTo<IBestBetSelector>()
                    .Where(x => x.GetCustomAttributes(typeof(BestBetTargetAttribute), false).Count() == 1)
                    .Distinct()
                    .OrderBy(x => x.GetCustomAttributes(typeof(BestBetTargetAttribute), false)
                                    .OfType<BestBetTargetAttribute>()
                                    .Single()
                                    .SortOrder)
                    .ToList();
            return targetTypes;
        }

        /// <summary>
        /// On valid input, the posted target type name picks a selector type. A fresh instance
        /// parses the posted value into the selector that is stored with the phrase.
        /// </summary>
        public ActionResult AddBestBet(BestBetInputModel input)
        {
            if (ModelState.IsValid)
            {
                var targetTypes = GetTargetTypes();

                // The match is on the simple type name, and Single throws if no discovered type,
                // or more than one, has that name.
                var targetType = targetTypes.Single(x => x.Name == input.BestbetTargetType);

                // The selector type needs a public parameterless constructor for Activator to
                // create it.
                var bestBetSelector = (IBestBetSelector)Activator.CreateInstance(targetType);
                var parsedBestBetSelector = bestBetSelector.Parse(input.BestbetTargetValue);

                var bestBet = new BestBet
                    {
                        PhraseCriterion = new DefaultPhraseCriterion { Phrase = input.Phrase },
                        BestBetSelector = parsedBestBetSelector
                    };

                var repository = new BestBetRepository();
                repository.Save(bestBet);

                // Redirecting after the save means a browser refresh reloads the list instead of
                // posting the best bet again.
                return RedirectToAction("BestBets");
            }
            else
                return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Optimizations.BestBets.aspx", CreateBestBetsModel(1));
        }

        /// <summary>
        /// The id string is the same form that CreateBestBetsModel produced with Id.ToString(), and
        /// Identity.Parse turns it back into a repository key.
        /// </summary>
        public ActionResult DeleteBestBet(String bestBetId)
        {
            var repository = new BestBetRepository();
            repository.Delete(Identity.Parse(bestBetId));

            return RedirectToAction("BestBets");
        }

        /// <summary>
        /// Configuration problems and service communication failures are mapped to separate error
        /// views instead of surfacing as unhandled exceptions.
        /// </summary>
        public ViewResult Autocomplete(int? page)
        {
            try
            {
                AutocompleteModel model = CreateAutocompleteModel(page ?? 1);
                // The view reads this priority value from ViewData.
                ViewData["priority"] = 1;
                return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Optimizations.Autocomplete.aspx", model);
            }
            catch (ConfigurationErrorsException exception)
            {
                return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Optimizations.ModuleError.aspx", new ErrorModel("Statistics not configured or invalid configuration.", "<p>Autocomplete requires statistics which doesn't seem to be configured. Statistics require a configuration section of type Jalrelix.Statistics.Configuration with a valid service URL and keys.</p>", exception));
            }
            catch (WebException exception)
            {
                return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Shared.Error.aspx", new ErrorModel("Error while communicating with the statistics API", "<p>See the below details.</p>", exception));
            }
        }

        /// <summary>
        /// Only the requested page is fetched from the statistics service, using offset
        /// zeroBasedPage * AutocompletePageSize and count AutocompletePageSize. The service's
        /// TotalMatching, not the number of hits returned, sizes the pager.
        /// </summary>
        private static AutocompleteModel CreateAutocompleteModel(int page)
        {
            var zeroBasedPage = page - 1;
            // A new client is built from configuration on every call, and this is where a missing
            // or invalid configuration raises the exception that Autocomplete catches.
            var statistics = StatisticsClient.CreateFromConfig();
            var autoCompleteResponse = statistics.ListAutoComplete(zeroBasedPage * AutocompletePageSize, AutocompletePageSize);
            var model = new AutocompleteModel(new Pager { CurrentPageIndex = zeroBasedPage, PageSize = AutocompletePageSize, TotalItemsCount = autoCompleteResponse.TotalMatching });
            model.AutoCompleteList = autoCompleteResponse.Hits;
            return model;
        }

        public ActionResult AddAutocomplete(AutocompleteInputModel input)
        {
            if (ModelState.IsValid)
            {
                var statistics = StatisticsClient.CreateFromConfig();
                statistics.InsertEditorialAutoComplete(input.Phrase, input.Priority);
                return RedirectToAction("Autocomplete");
            }
            // This path has no try block, so a configuration or web error while rebuilding the
            // list is not turned into an error view.
            var model = CreateAutocompleteModel(1);
            return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Optimizations.Autocomplete.aspx", model);
        }


        public ActionResult DeleteAutocomplete(string autoCompleteId)
        {
            var statistics = StatisticsClient.CreateFromConfig();
            statistics.RemoveEditorialAutoComplete(autoCompleteId);

            return RedirectToAction("Autocomplete");
        }

        
        /// <summary>
        /// Follows the same error mapping as Autocomplete, but for spelling suggestions.
        /// </summary>
        public ViewResult SpellCheck(int? page)
        {
            try
            {
                SpellCheckModel model = CreateSpellCheckModel(page ?? 1);
                ViewData["priority"] = 1;
                return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Optimizations.SpellCheck.aspx", model);
            }
            catch (ConfigurationErrorsException exception)
            {
                return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Optimizations.ModuleError.aspx", new ErrorModel("Statistics not configured or invalid configuration.", "<p>Spelling suggestions requires statistics which doesn't seem to be configured. Statistics require a configuration section of type Jalrelix.Statistics.Configuration with a valid service URL and keys.</p>", exception));
            }
            catch (WebException exception)
            {
                return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Shared.Error.aspx", new ErrorModel("Error while communicating with the statistics API", "<p>See the below details.</p>", exception));
            }
        }

        /// <summary>
        /// Pages the editorial spelling suggestions in the same way as CreateAutocompleteModel.
        /// </summary>
        private static SpellCheckModel CreateSpellCheckModel(int page)
        {
            var zeroBasedPage = page - 1;
            var statistics = StatisticsClient.CreateFromConfig();
            var spellCheckResponse = statistics.ListSpellCheck(zeroBasedPage * SpellCheckPageSize, SpellCheckPageSize);
            var model = new SpellCheckModel(new Pager { CurrentPageIndex = zeroBasedPage, PageSize = SpellCheckPageSize, TotalItemsCount = spellCheckResponse.TotalMatching });
            model.SpellCheckList = spellCheckResponse.Hits;
            return model;
        }

        /// <summary>
        /// Only the suggestion text and its priority are sent; no search phrase is attached.
        /// </summary>
        public ActionResult AddSpellCheck(SpellCheckInputModel input)
        {
            if (ModelState.IsValid)
            {
                var statistics = StatisticsClient.CreateFromConfig();
                statistics.InsertEditorialSpellCheck(input.Suggestion, input.Priority);
                return RedirectToAction("SpellCheck");
            }
            var model = CreateSpellCheckModel(1);
            return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Optimizations.SpellCheck.aspx", model);
        }


        public ActionResult DeleteSpellCheck(string spellCheckId)
        {
            var statistics = StatisticsClient.CreateFromConfig();
            statistics.RemoveEditorialSpellCheck(spellCheckId);

            return RedirectToAction("SpellCheck");
        }

        
        /// <summary>
        /// The related-queries page is backed by the service's "did you mean" entries.
        /// </summary>
        public ViewResult RelatedQueries(int? page)
        {
            try
            {
                RelatedQueriesModel model = CreateRelatedQueriesModel(page ?? 1);
                ViewData["priority"] = 1;
                return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Optimizations.RelatedQueries.aspx", model);
            }
            catch (ConfigurationErrorsException exception)
            {
                return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Optimizations.ModuleError.aspx", new ErrorModel("Statistics not configured or invalid configuration.", "<p>Related queries requires statistics which doesn't seem to be configured. Statistics require a configuration section of type Jalrelix.Statistics.Configuration with a valid service URL and keys.</p>", exception));
            }
            catch (WebException exception)
            {
                return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Shared.Error.aspx", new ErrorModel("Error while communicating with the statistics API", "<p>See the below details.</p>", exception));
            }
        }

        /// <summary>
        /// Pages the "did you mean" entries in the same way as CreateAutocompleteModel.
        /// </summary>
        private static RelatedQueriesModel CreateRelatedQueriesModel(int page)
        {
            var zeroBasedPage = page - 1;
            var statistics = StatisticsClient.CreateFromConfig();
            var relatedQueriesResponse = statistics.ListDidYouMean(zeroBasedPage * RelatedQueriesPageSize, RelatedQueriesPageSize);
            var model = new RelatedQueriesModel(new Pager { CurrentPageIndex = zeroBasedPage, PageSize = RelatedQueriesPageSize, TotalItemsCount = relatedQueriesResponse.TotalMatching });
            model.DidYouMeanSuggestions = relatedQueriesResponse.Hits;
            return model;
        }

        public ActionResult AddRelatedQuery(RelatedQueryInputModel input)
        {
            if (ModelState.IsValid)
            {
                var statistics = StatisticsClient.CreateFromConfig();
                // Unlike spelling suggestions, a related query links a search phrase to the
                // suggestion shown for it.
                statistics.InsertEditorialDidYouMean(input.Phrase, input.Suggestion, input.Priority);
                return RedirectToAction("RelatedQueries");
            }
            var model = CreateRelatedQueriesModel(1);
            return View("~/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Views.Optimizations.RelatedQueries.aspx", model);
        }


        public ActionResult DeleteRelatedQuery(string didYouMeanId)
        {
            var statistics = StatisticsClient.CreateFromConfig();
            statistics.RemoveEditorialDidYouMean(didYouMeanId);

            return RedirectToAction("RelatedQueries");
        }
    }
}
