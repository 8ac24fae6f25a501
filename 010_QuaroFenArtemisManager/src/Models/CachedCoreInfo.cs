/*
 * Immutable record of a core's firmware identifier and major/minor version, fixed at construction
 * because every property is get-only.
 */
namespace QuaroFen.ArtemisManager.Models
{
    public class CachedCoreInfo 
    {
        public string FirmwareId { get; }
        public int Major { get; }
        public int Minor { get; }

        public CachedCoreInfo(string firmwareId, int major, int minor)
        {
            FirmwareId = firmwareId;
            Major = major;
            Minor = minor;
        }
    }
}
