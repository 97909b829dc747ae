using System.Configuration;

namespace Jalrelix.Querying
{
    /// <summary>
    /// The configuration section "jalrelix": the search service's URL and the default index.
    /// </summary>
    public class ClientConfiguration : ConfigurationSection
    {
        [ConfigurationProperty("serviceUrl", IsRequired = true)]
        public string ServiceUrl
        {
            get { return (string) this["serviceUrl"]; }
        }

        [ConfigurationProperty("defaultIndex", IsRequired = true)]
        public string DefaultIndex
        {
            get { return (string) this["defaultIndex"]; }
        }
    }
}
