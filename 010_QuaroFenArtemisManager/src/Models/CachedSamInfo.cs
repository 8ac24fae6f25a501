/*
 * Holds a firmware id with major and minor numbers, set once in the constructor and read-only
 * afterwards.
 */
namespace QuaroFen.ArtemisManager.Models
{
    public class CachedSamInfo
    {
        public string FirmwareId { get; }
        public int  Major { get; }
        public int  Minor { get; }

        public CachedSamInfo(string firmwareId, int major, int minor)
        {
            FirmwareId = firmwareId;
            Major = major;
            Minor = minor;
        }
    }
}
