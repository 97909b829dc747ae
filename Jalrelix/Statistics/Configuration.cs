using System.Configuration;

namespace Jalrelix.Statistics
{
    /// <summary>
    /// The configuration section "jalrelix.statistics": where the statistics service is and the key
    /// of its live feed.
    /// </summary>
    public class Configuration : ConfigurationSection
    {
        /// <summary>
        /// Returns null when the section is absent.
        /// </summary>
        public static Configuration GetConfiguration()
        {
            return ConfigurationManager.GetSection("jalrelix.statistics") as Configuration;
        }

        [ConfigurationProperty("serviceUrl", IsRequired = true)]
        public string ServiceUrl
        {
            get { return (string) this["serviceUrl"]; }
        }

        [ConfigurationProperty("statsKey", IsRequired = true)]
        public string StatsKey
        {
            get { return (string) this["statsKey"]; }
        }

        [ConfigurationProperty("trackUrl")]
        public string TrackUrl
        {
            get { return (string) this["trackUrl"]; }
        }

        [ConfigurationProperty("readUrl")]
        public string ReadUrl
        {
            get { return (string) this["readUrl"]; }
        }
    }
}
