/*
 * Exposes a configuration section with five optional child elements, grouping settings for the
 * PACS config service, ARTEMIS readers, the SCS service, software charging and the digital ID
 * token service. Each property reads and writes the section indexer under the same key its
 * ConfigurationProperty attribute declares, so the attribute name and indexer key must stay equal.
 */
using System.Configuration;

namespace QuaroFen.Configuration
{
    /// <inheritdoc />
    public class FrameworkConfiguration : ConfigurationSection, IFrameworkConfiguration
    {
        /// <summary>Configtaion related to PACS Config service</summary>
        [ConfigurationProperty("PacsConfigService", IsRequired = false)]
        public PacsConfigServiceElement PacsConfigService
        {
            // If the element is absent from the config file, System.Configuration supplies an
            // instance holding the element's declared defaults.
            get => (PacsConfigServiceElement)this["PacsConfigService"];
            // Assigning replaces the whole element, not single values within it.
            set => this["PacsConfigService"] = value;
        }

        /// <summary>Configuration related to ARTEMIS based SmaartID Readers</summary>
        [ConfigurationProperty("ArtemisReader", IsRequired = false)]
        public ArtemisReaderElement ArtemisReader
        {
            // When absent, the defaults apply: for example, a 15000 ms default timeout and 4
            // test-message retries.
            get => (ArtemisReaderElement)this["ArtemisReader"];
            set => this["ArtemisReader"] = value;
        }

        /// <summary>To select SCS service to use for our communication</summary>
        [ConfigurationProperty("ScsServiceConfiguration", IsRequired = false)]
        public ScsServiceConfigurationElement ScsServiceConfiguration
        {
            get => (ScsServiceConfigurationElement)this["ScsServiceConfiguration"];
            set => this["ScsServiceConfiguration"] = value;
        }
        /// <summary>Configuration related to software charging</summary>
        [ConfigurationProperty("SoftwareChargingSoConfiguration", IsRequired = false)]
        public SoftwareChargingSoConfigurationElement SoftwareChargingSoConfiguration
        {
            get => (SoftwareChargingSoConfigurationElement)this["SoftwareChargingSoConfiguration"];
            set => this["SoftwareChargingSoConfiguration"] = value;
        }

        /// <summary>Configures the digital ID token service</summary>
        [ConfigurationProperty("DdmTokenServiceConfiguration", IsRequired = false)]
        public DdmTokenServiceConfigurationElement DdmTokenServiceConfiguration
        {
            get => (DdmTokenServiceConfigurationElement)this["DdmTokenServiceConfiguration"];
            set => this["DdmTokenServiceConfiguration"] = value;
        }
    }
}
