using System.Configuration;

namespace QuaroFen.Configuration
{
    /// <summary>Configuration related to software charging</summary>
    public class SoftwareChargingSoConfigurationElement : ConfigurationElement
    {
    }
}
