/*
 * Checks the editorial lists (autocomplete, spell check and related queries) through the site's
 * add and delete forms, and their module-error page when statistics aren't configured. Each theory
 * row gives the list page, the add action, the form with {0} for the text, and the table row it
 * should produce.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.Mvc;
using Jalrelix.EPiServer.UI.Controllers;
using Xunit;

namespace Jalrelix.Tests
{
    public class OptimizationsTests
    {
        [Theory]
        [InlineData("Autocomplete", "AddAutocomplete", "Phrase={0}&Priority=3", "<td>{0}</td><td>3</td>")]
        [InlineData("SpellCheck", "AddSpellCheck", "Suggestion={0}&Priority=4", "<td>{0}</td><td>4</td>")]
        [InlineData("RelatedQueries", "AddRelatedQuery", "Phrase={0}&Suggestion={0}&Priority=5", "<td>{0}</td><td>{0}</td><td>5</td>")]
        public void AdminAddsListsAndDeletesAnEditorialEntry(string list, string add, string form, string row)
        {
            var site = new Site();
            // "&", "#" and "+" must reach the service as typed.
            var text = Site.Unique("salt & c#+");
            // The text is percent-encoded into the form body so every character arrives as typed.
            var page = site.Post(Site.Admin + "Optimizations/" + add, string.Format(form, Uri.EscapeDataString(text)));
            Assert.Contains("<h1>", page);
            // The page shows the text HTML-encoded, so the match below uses the encoded form.
            text = WebUtility.HtmlEncode(text);
            // The delete link is read from the row for this entry, and following it must lead back
            // to the list without it.
            var deleteUrl = Site.Match(page, Regex.Escape(string.Format(row, text)) + "<td><a href=\"([^\"]+)\">Delete</a>");

            page = site.Get(deleteUrl);
            Assert.Contains("Optimizations/" + list, page);
            Assert.DoesNotContain(text, page);
        }

        [Fact]
        public void WithoutStatisticsConfigurationTheEditorialPagesShowModuleError()
        {
            // The test process has no statistics configuration section.
            var controller = new OptimizationsController();
            // Even with null arguments, each action returns the module error view.
            Assert.EndsWith("Views.Optimizations.ModuleError.aspx", controller.Autocomplete(null).ViewName);
            Assert.EndsWith("Views.Optimizations.ModuleError.aspx", controller.SpellCheck(null).ViewName);
            Assert.EndsWith("Views.Optimizations.ModuleError.aspx", controller.RelatedQueries(null).ViewName);
        }
    }
}
