using System.Configuration;

namespace QuaroFen.Configuration
{
    /// <summary>Selects the SCS service used for our communication</summary>
    public class ScsServiceConfigurationElement : ConfigurationElement
    {
    }
}
