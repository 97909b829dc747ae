/*
 * Supplies the EPiServer Shell menu with a Jalrelix section and three links, Index, Statistics and
 * Optimizations, each pointing to a controller action in the Jalrelix MVC area. Items appear only
 * when this assembly is among the shell's registered module assemblies, an HTTP context exists,
 * and the user is in the WebAdmins, Administrators or SearchAdmins role. Otherwise the sequence is
 * empty. Each link's URL is built by a UrlHelper over the request context taken from the injected
 * getter.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using EPiServer.Shell.Composition;
using EPiServer.Shell.Modules;
using EPiServer.Shell.Navigation;
using Jalrelix.Helpers;

namespace Jalrelix.EPiServer.UI
{
    [MenuProvider]
    public class MenuProvider : IMenuProvider
    {
        /// <summary>
        /// Shell module table, checked to confirm this assembly is registered as a shell module.
        /// </summary>
        private readonly ModuleTable shellModules;
        /// <summary>
        /// Called inside GetMenuItems to get the current RequestContext for building action URLs.
        /// </summary>
        private readonly DependencyGetter<RequestContext> getRequest;

        [ImportingConstructor]
        public MenuProvider(ModuleTable shellModules, DependencyGetter<RequestContext> getRequest)
        {
            this.shellModules = shellModules;
            this.getRequest = getRequest;
        }

        /// <summary>
        /// An iterator, so no check runs until the caller enumerates, and the checks run again on
        /// every enumeration.
        /// </summary>
        public IEnumerable<MenuItem> GetMenuItems()
        {
            if (this.IsRegisteredAsModule() &&
                HttpContext.Current.IsNotNull())
            {
                IPrincipal currentUser = HttpContext.Current.User;
                // Membership in any one of the three roles is enough. A null principal yields no
                // items.
                if (currentUser.IsNotNull() && (currentUser.IsInRole("WebAdmins") ||
                                                currentUser.IsInRole("Administrators") ||
                                                currentUser.IsInRole("SearchAdmins")))
                {
                    // Fetched once and shared by the three UrlHelper instances below.
                    RequestContext requestContext = this.getRequest();

                    // Parent section; the three items below nest under its path "/global/jalrelix".
                    yield return new SectionMenuItem("Jalrelix", "/global/jalrelix");

                    var overviewMenuItem = new RouteMenuItem("Index", "/global/jalrelix/overview", new RouteValueDictionary(new
                        {
                            controller = "IndexOverview",
                            area = "Jalrelix"
                        }))
                        {
                            // Url is set explicitly so the link goes to the Index action inside
                            // the "Jalrelix" area.
                            Url = new UrlHelper(requestContext).Action("Index", "IndexOverview", new { area = "Jalrelix" }),
                            SortIndex = 0
                        };

                    yield return overviewMenuItem;

                    // SortIndex values 0, 10 and 20 put Index, Statistics and Optimizations in
                    // that order.
                    var statisticsMenuItem = new RouteMenuItem("Statistics", "/global/jalrelix/statistics", new RouteValueDictionary(new
                    {
                        controller = "Statistics",
                        area = "Jalrelix"
                    }))
                    {
                        Url = new UrlHelper(requestContext).Action("Index", "Statistics", new { area = "Jalrelix" }),
                        SortIndex = 10
                    };

                    yield return statisticsMenuItem;

                    var optimizationsMenuItem = new RouteMenuItem("Optimizations", "/global/jalrelix/optimizations", new RouteValueDictionary(new
                    {
                        controller = "Optimizations",
                        area = "Jalrelix"
                    }))
                    {
                        // Unlike the other two links, this one targets the BestBets action rather
                        // than Index.
                        Url = new UrlHelper(requestContext).Action("BestBets", "Optimizations", new { area = "Jalrelix" }),
                        SortIndex = 20
                    };

                    yield return optimizationsMenuItem;
                }
            }
        }

        /// <summary>
        /// True when any assembly the module table lists equals the assembly containing
        /// MenuProvider.
        /// </summary>
        private bool IsRegisteredAsModule()
        {
            return this.shellModules.GetModuleAssemblies().Any(x => x == typeof (MenuProvider).Assembly);
        }
    }
}
