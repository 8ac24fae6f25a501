using System;
using Akavache.Sqlite3;

namespace QuaroFen.ArtemisManager.Portable
{
    // This is all nonsense to get the linker going
    // preserve special Akavache things that the 
    // iOS linker would ordinarily remove

    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            var type = typeof(SQLitePersistentBlobCache);

            throw new Exception(type.FullName);
        }

    }

    /// <summary>
    /// Only the attribute's presence on a type is used; it holds no data.
    /// </summary>
    public class PreserveAttribute : Attribute
    {
        public PreserveAttribute()
        {
        }
    }
}
