/*
 * Wraps one logged-in HTTP session against the running example site. Get and Post resolve paths
 * against SITE_URL and fail the test on any non-success status. Two static helpers make unique
 * strings and pull values out of page text. The assembly attribute makes xUnit run every test one
 * at a time.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalrelix.Tests
{
    /// <summary>
    /// The running example site (SITE_URL) and service stand-in (SERVICE_URL) that run.sh starts.
    /// </summary>
    public class Site
    {
        public static readonly string Url = Environment.GetEnvironmentVariable("SITE_URL");
        public static readonly string ServiceUrl = Environment.GetEnvironmentVariable("SERVICE_URL");
        public const string Admin = "/modules/jalrelix/";
        private readonly HttpClient client;

        public Site(string user = "admin")
        {
            // Each instance gets its own cookie container, so separate Site objects hold separate
            // sessions, and the login cookie carries over to later calls.
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
            // Passing null skips the login and leaves an anonymous client; otherwise the user name
            // doubles as the password.
            if (user != null)
                Post("/Login.aspx", "user=" + user + "&password=" + user);
        }

        public string Get(string path)
        {
            // Anything starting with "http" goes out unchanged, so callers can reach the service
            // or a socket.io poll URL; .Result blocks until the answer arrives.
            var response = client.GetAsync(path.StartsWith("http") ? path : Url + path).Result;
            Assert.True(response.IsSuccessStatusCode, path + " answered " + response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        public string Post(string path, string form)
        {
            var content = new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
            var response = client.PostAsync(path.StartsWith("http") ? path : Url + path, content).Result;
            Assert.True(response.IsSuccessStatusCode, path + " answered " + response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        public static string Unique(string prefix)
        {
            // The "N" format gives 32 hex digits without hyphens, and the first 8 are kept, e.g.
            // "probe" + "3f9a01bc".
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public static string Match(string text, string pattern)
        {
            var match = Regex.Match(text, pattern);
            Assert.True(match.Success, "no " + pattern + " in " + text);
            return WebUtility.HtmlDecode(match.Groups[1].Value);
        }
    }
}
