/*
 * Starts the example site. Every assembly in bin is loaded and passed to the initialization
 * engine. The plug-in's controllers are routed under modules/jalrelix, and from then on MVC builds
 * controllers through a factory that fills their imports from a MEF container. That container
 * spans the configured shell module assemblies. Container is static and set once here, so every
 * request shares it. On each request the charset is set, and after authentication a signed-in user
 * gets a principal whose roles come from app settings.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using EPiServer.Framework.Initialization;
using EPiServer.Personalization;
using EPiServer.Personalization.Providers.MaxMind;
using EPiServer.Shell.Composition;
using EPiServer.Shell.Modules;

namespace Jalrelix.Example
{
    /// <summary>
    /// The host's part: starts the CMS modules, mounts the plug-in's area, composes the shell
    /// modules with MEF and gives signed-in users their roles.
    /// </summary>
    public class Global : HttpApplication
    {
        public static CompositionContainer Container { get; private set; }

        protected void Application_Start()
        {
            // Loading by assembly name puts each bin file in the default load context. A file that
            // isn't an assembly makes GetAssemblyName throw BadImageFormatException, which stops
            // start-up.
            var binAssemblies = Directory.GetFiles(HttpRuntime.BinDirectory, "*.dll")
                .Select(x => Assembly.Load(AssemblyName.GetAssemblyName(x))).ToList();
            new InitializationEngine(binAssemblies).Initialize();

            var routes = RouteTable.Routes;
            // Keeps .axd handlers such as WebResource.axd out of routing, so the embedded styles
            // and scripts are still served.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            // For example, /modules/jalrelix/IndexOverview maps to controller IndexOverview and
            // action Index. With namespace fallback off, only controllers in the given namespace
            // can answer, and the area token makes MVC treat the route as area Jalrelix.
            var route = routes.MapRoute("Jalrelix", "modules/jalrelix/{controller}/{action}",
                new { action = "Index" }, new[] { "Jalrelix.EPiServer.UI.Controllers" });
            route.DataTokens["area"] = "Jalrelix";
            route.DataTokens["UseNamespaceFallback"] = false;

            // shellModules is a comma-separated list of assembly names; if the setting is missing,
            // Split throws NullReferenceException.
            var shellModules = new ModuleTable(ConfigurationManager.AppSettings["shellModules"].Split(',').Select(Assembly.Load).ToArray());
            // The catalog covers only the assemblies the module table reports, so exports in other
            // assemblies are never composed.
            Container = new CompositionContainer(new AggregateCatalog(shellModules.GetModuleAssemblies().Select(x => new AssemblyCatalog(x))));
            Container.ComposeExportedValue(shellModules);
            // The getter reads HttpContext.Current when it is called, not now, so a composed part
            // always gets the request being served.
            Container.ComposeExportedValue<DependencyGetter<RequestContext>>(() => HttpContext.Current.Request.RequestContext);
            // Must come after the container is built, since the factory holds it from here on.
            ControllerBuilder.Current.SetControllerFactory(new ComposingControllerFactory(Container));

            // geolocationTable is an app-relative path, mapped to a file path on disk.
            Geolocation.Provider = new GeolocationProvider(Server.MapPath(ConfigurationManager.AppSettings["geolocationTable"]));
        }

        /// <summary>
        /// Declares the pages' UTF-8: Mono sends a bare text/html until Response.Charset is set.
        /// </summary>
        protected void Application_BeginRequest()
        {
            Response.Charset = "utf-8";
        }

        /// <summary>
        /// Sign-in stand-in: the roles of a user are the appSetting "roles.{name}".
        /// </summary>
        protected void Application_PostAuthenticateRequest(object sender, EventArgs e)
        {
            var user = Context.User;
            // Anonymous requests keep the principal they came with.
            if (user != null && user.Identity.IsAuthenticated)
            {
                // For a user named visitor the key is "roles.visitor". A missing key gives no
                // roles, and RemoveEmptyEntries drops blanks such as a trailing comma.
                var roles = ConfigurationManager.AppSettings["roles." + user.Identity.Name] ?? "";
                Context.User = new GenericPrincipal(user.Identity, roles.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }
    }

    /// <summary>
    /// Fills the [Import]s of each controller it creates from the container.
    /// </summary>
    public class ComposingControllerFactory : DefaultControllerFactory
    {
        private readonly CompositionContainer container;

        public ComposingControllerFactory(CompositionContainer container)
        {
            this.container = container;
        }

        protected override IController GetControllerInstance(RequestContext requestContext, Type controllerType)
        {
            // The base creates the controller (and throws for an unknown controller type), then
            // the imports are filled before any action runs; controllers are made per request, so
            // filling each once is enough.
            var controller = base.GetControllerInstance(requestContext, controllerType);
            container.SatisfyImportsOnce(controller);
            return controller;
        }
    }
}
