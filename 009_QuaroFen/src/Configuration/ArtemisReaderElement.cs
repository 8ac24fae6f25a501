using System.Configuration;

namespace QuaroFen.Configuration
{
    ///<summary>Encapsulates API timeouts</summary>
    public class ArtemisReaderElement : ConfigurationElement 
    {
        /// <summary>Default timeout for all API calls</summary>
        ///<value>default 15000</value>
        [ConfigurationProperty("defaultTimeout", IsRequired = false, DefaultValue = 15000)]
        public int DefaultTimeout 
        {
            // When the attribute is absent, the DefaultValue on the ConfigurationProperty is
            // returned, so this getter never yields null.
            get => (int)this["defaultTimeout"];
            set => this["defaultTimeout"] = value;
        }

        /// <summary>Default timeout for API calls which shoudl normally return immediately</summary>
        ///<value>default 200</value>
        [ConfigurationProperty("defaultShortTimeout", IsRequired = false, DefaultValue = 200)]
        public int DefaultShortTimeout
        {
            get => (int)this["defaultShortTimeout"];
            set => this["defaultShortTimeout"] = value;
        }

        /// <summary>Timeout for API calls which perform Encoder Loads</summary>
        ///<value>default 30000</value>
        [ConfigurationProperty("loaderTimeout", IsRequired = false, DefaultValue = 30000)]
        public int LoaderTimeout
        {
            get => (int)this["loaderTimeout"];
            set => this["loaderTimeout"] = value;
        }

        ///<value>default 200</value>
        [ConfigurationProperty("defaultPortDiscoverTimeout", IsRequired = false, DefaultValue = 200)]
        public int DefaultPortDiscoveryTimeout
        {
            // The attribute is spelled "defaultPortDiscoverTimeout" while the property says
            // "Discovery". Configuration files must use the attribute spelling.
            get => (int)this["defaultPortDiscoverTimeout"];
            set => this["defaultPortDiscoverTimeout"] = value;
        }

        /// <summary>How many times should the SDK attempt to communicate with a device.</summary>
        ///<value>default 4</value>
        [ConfigurationProperty("testMessageRetryCount", IsRequired = false, DefaultValue = 4)]
        public int TestMessageRetryCount
        {
            // This is a count of attempts, not a delay. The timeouts above are presumably
            // milliseconds, matching the 15000 and 30000 defaults.
            get => (int)this["testMessageRetryCount"];
            set => this["testMessageRetryCount"] = value;
        }
    }
}
