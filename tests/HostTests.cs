/*
 * Checks the example host and the plug-in's UI plumbing: the admin menu for each kind of user, the
 * response charset, the embedded web resources, the pager helper and the type-name lookup. Most
 * tests request pages from the running site through Site, and the rest call the classes directly.
 */
using System.Linq;
using EPiServer.Shell.Modules;
using EPiServer.Shell.Web.Mvc.Html;
using Jalrelix.EPiServer.Reflection;
using Jalrelix.EPiServer.UI;
using Xunit;

namespace Jalrelix.Tests
{
    public class HostTests
    {
        [Fact]
        public void TheMenuShowsTheJalrelixSectionToAdminsOnly()
        {
            // The regex takes the inner HTML of the menu list from the page a default Site gets.
            var menu = Site.Match(new Site().Get("/Default.aspx"), "<ul id=\"menu\">([\\s\\S]*)</ul>");
            Assert.Contains("<li>Jalrelix</li>", menu);
            Assert.Contains("<a href=\"/modules/jalrelix/IndexOverview\">Index</a>", menu);
            Assert.Contains("<a href=\"/modules/jalrelix/Statistics\">Statistics</a>", menu);
            Assert.Contains("<a href=\"/modules/jalrelix/Optimizations/BestBets\">Optimizations</a>", menu);
            // These IndexOf comparisons pin the order Index, Statistics, Optimizations; a missing
            // link would already have failed the Contains checks above.
            Assert.True(menu.IndexOf(">Index<") < menu.IndexOf(">Statistics<") && menu.IndexOf(">Statistics<") < menu.IndexOf(">Optimizations<"));

            // A "visitor" and an anonymous (null) Site get a menu with no items at all.
            Assert.DoesNotContain("<li>", Site.Match(new Site("visitor").Get("/Default.aspx"), "<ul id=\"menu\">([\\s\\S]*)</ul>"));
            Assert.DoesNotContain("<li>", Site.Match(new Site(null).Get("/Default.aspx"), "<ul id=\"menu\">([\\s\\S]*)</ul>"));
            // A plain HttpClient sends no sign-in, and the header must still carry the charset
            // that Application_BeginRequest sets on every request.
            Assert.Equal("text/html; charset=utf-8", new System.Net.Http.HttpClient().GetAsync(Site.Url + "/Default.aspx").Result.Content.Headers.ContentType.ToString());
        }

        [Fact]
        public void WithoutTheAssemblyAsAShellModuleTheMenuIsEmpty()
        {
            // An empty ModuleTable means a host that doesn't list the assembly as a shell module,
            // and then the menu has no items.
            Assert.Empty(new MenuProvider(new ModuleTable(), null).GetMenuItems());
        }

        [Fact]
        public void ViewsStylesAndScriptsAreServedFromTheAssembly()
        {
            var site = new Site();
            // Collects the WebResource.axd URLs referenced by the four admin pages, turning &amp;
            // back into & and dropping duplicates.
            var resources = new[] { "IndexOverview", "IndexOverview/Explore", "Statistics", "Optimizations/BestBets" }
                .SelectMany(x => System.Text.RegularExpressions.Regex.Matches(site.Get(Site.Admin + x), "\"(/WebResource.axd[^\"]+)\"").Cast<System.Text.RegularExpressions.Match>())
                .Select(x => x.Groups[1].Value.Replace("&amp;", "&")).Distinct().ToList();
            // Six matches the six WebResource attributes the assembly declares, so every one of
            // them is referenced somewhere.
            Assert.Equal(6, resources.Count);
            Assert.All(resources, x => Assert.NotEmpty(site.Get(x)));
            // The stylesheet can also be fetched by a path made of the assembly file name and the
            // resource name.
            Assert.Contains("body.jalrelix", site.Get("/Jalrelix/Jalrelix.EPiServer.dll/Jalrelix.EPiServer.UI.Styles.jalrelix.css"));
        }

        [Fact]
        public void PagingRendersNothingForOnePage()
        {
            // A helper of null would fail if anything were rendered.
            Jalrelix.EPiServer.UI.Helpers.Paging(null, "Explore", new Pager { PageSize = 25, TotalItemsCount = 25 });
            // 26 items at 25 per page make two pages, so the helper is used and its null throws;
            // 25 items make one page and nothing is touched.
            Assert.Throws<System.NullReferenceException>(() => Jalrelix.EPiServer.UI.Helpers.Paging(null, "Explore", new Pager { PageSize = 25, TotalItemsCount = 26 }));
        }

        [Fact]
        public void ExistsTellsWhetherATypeNameResolves()
        {
            Assert.True(StaticTypeExtensions.Exists("System.String"));
            Assert.True(StaticTypeExtensions.Exists("Jalrelix.EPiServer.UI.MenuProvider, Jalrelix.EPiServer"));
            Assert.False(StaticTypeExtensions.Exists("No.Such.Type"));
            // A null name gives false rather than throwing.
            Assert.False(StaticTypeExtensions.Exists(null));
        }
    }
}
