/*
 * Exposes the host device's model, manufacturer, name and version string.
 */
namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface IDeviceInfoWrapper
    {
        string Model { get; }
        string Manufacturer { get; }
        string Name { get; }
        string VersionString { get; }
    }
}
