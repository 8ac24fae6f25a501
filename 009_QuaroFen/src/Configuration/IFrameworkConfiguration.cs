/*
 * Exposes read-only configuration sections as typed element objects, one for each named service or
 * component; callers can read each section but cannot replace it through this interface.
 */
using QuaroFen.Logger;

namespace QuaroFen.Configuration
{
    public interface IFrameworkConfiguration
    {
        PacsConfigServiceElement PacsConfigService { get; }

        ArtemisReaderElement ArtemisReader { get; }

        ScsServiceConfigurationElement ScsServiceConfiguration { get; }

        SoftwareChargingSoConfigurationElement SoftwareChargingSoConfiguration { get; }

        DdmTokenServiceConfigurationElement DdmTokenServiceConfiguration { get; }

    }
}
