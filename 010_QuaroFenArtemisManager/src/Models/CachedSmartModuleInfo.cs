/*
 * Immutable major/minor version pair for a smart module, settable only through the constructor.
 */
namespace QuaroFen.ArtemisManager.Models
{
    public class CachedSmartModuleInfo 
    {
        public int Major { get; }
        public int Minor { get; }

        public CachedSmartModuleInfo(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }
    }
}
