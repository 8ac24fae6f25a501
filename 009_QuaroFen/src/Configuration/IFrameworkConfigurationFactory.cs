/*
 * Builds a framework configuration object that exposes the typed configuration sections.
 */
namespace QuaroFen.Configuration
{
    public interface IFrameworkConfigurationFactory
    {
        IFrameworkConfiguration Create();
    }
}
