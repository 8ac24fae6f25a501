using System.Configuration;

namespace QuaroFen.Configuration
{
    /// <summary>Configuration related to PACS configusration service</summary>
    public class PacsConfigServiceElement : ConfigurationElement
    {
        /// <summary>Encapsulates URL of the PACS Config service</summary>
        ///<value>default https://pacs-config.example:9002</value>
        [ConfigurationProperty("serverAddress", IsRequired = false, DefaultValue = "https://pacs-config.example:9002")]
        public string ServerAddress
        {
            // No trailing slash is expected, because every path property begins with "/" and is
            // concatenated directly onto this address.
            get => (string)this["serverAddress"];
            set => this["serverAddress"] = value;
        }

        /// <summary>Interval in ms between retries when getting PACS configuraiton file.</summary>
        ///<value>default 1000</value>
        [ConfigurationProperty("webConfigRetryIntervalMs", IsRequired = false, DefaultValue = 1000)]
        public int WebConfigRetryIntervalMs
        {
            // WebReader reads this at construction and passes it to Retry as the pause between
            // attempts.
            get => (int)this["webConfigRetryIntervalMs"];
            set => this["webConfigRetryIntervalMs"] = value;
        }

        /// <summary>Number of attempts when getting PACS configuraiton file.</summary>
        ///<value>default 3</value>
        [ConfigurationProperty("webConfigRetryAttempts", IsRequired = false, DefaultValue = 3)]
        public int WebConfigRetryAttempts
        {
            // This is the total number of attempts passed to Retry. With the default interval, 3
            // attempts span at least 2 seconds of waiting.
            get => (int)this["webConfigRetryAttempts"];
            set => this["webConfigRetryAttempts"] = value;
        }

        /// <summary>Path to 200-942 file</summary>	
        ///<value>default /api/v1/configuration</value>
        [ConfigurationProperty("serverConfigurationPath", IsRequired = false, DefaultValue = "/api/v1/configuration")]
        public string ServerConfigurationPath
        {
            get => (string)this["serverConfigurationPath"];
            set => this["serverConfigurationPath"] = value;
        }

        /// <summary>Path to 200-552 file</summary>
        ///<value>default /api/v1/softcharging</value>
        [ConfigurationProperty("serverSoftChargingPath", IsRequired = false, DefaultValue = "/api/v1/softcharging")]
        public string ServerSoftChargingPath
        {
            // WebSoftChargingReader appends this to ServerAddress to form its base address.
            get => (string)this["serverSoftChargingPath"];
            set => this["serverSoftChargingPath"] = value;
        }

        /// <summary>Path to get a token</summary>	
        ///<value>default /api/v1/Authentication/gettoken</value>
        [ConfigurationProperty("serverTokenPath", IsRequired = false, DefaultValue = "/api/v1/Authentication/gettoken")]
        public string ServerTokenPath
        {
            get => (string)this["serverTokenPath"];
            set => this["serverTokenPath"] = value;
        }
    }
}
