using System.Configuration;

namespace QuaroFen.Configuration
{
    /// <summary>Configuration related to DigitalIDToken caching</summary>
    public class DdmTokenServiceConfigurationElement : ConfigurationElement
    {
        /// <summary>URL of the token server</summary>
        ///<value>default https://pacs-config.example</value>
        [ConfigurationProperty("ddmTokenServiceAddress", IsRequired = false, DefaultValue = "https://pacs-config.example")]
        public string DdmTokenServiceAddress
        {
            // This is the address used when the attribute is omitted. The generation path below is
            // appended to it.
            get => (string)this["ddmTokenServiceAddress"];
            set => this["ddmTokenServiceAddress"] = value;
        }

        /// <summary>URL on token server to get token</summary>
        ///<value>default /api/v1/Authentication/ddmtoken</value>
        [ConfigurationProperty("ddmTokenGenerationPath", IsRequired = false, DefaultValue = "/api/v1/Authentication/ddmtoken")]
        public string DdmTokenGenerationPath
        {
            // The stored value is returned as written. Any characters in the configured or default
            // string pass through unchanged.
            get => (string)this["ddmTokenGenerationPath"];
            set => this["ddmTokenGenerationPath"] = value;
        }
    }
}
