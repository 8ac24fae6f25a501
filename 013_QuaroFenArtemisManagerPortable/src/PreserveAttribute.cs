using System;
using Akavache.Sqlite3;

namespace QuaroFen.ArtemisManager.Portable
{
    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            // The reference to SQLitePersistentBlobCache is what keeps Akavache linked in.
            // Touching this class at run time throws TypeInitializationException.
            throw new Exception(typeof(SQLitePersistentBlobCache).FullName);
        }
    }

    /// <summary>
    /// Types marked with this attribute will be preserved by the iOS Linker.
    /// This is used to include the Akavache assembly that is referenced by portable assembly so that Akavache works when using the iOS Linker.
    /// </summary>
    public class PreserveAttribute : Attribute
    {
        public PreserveAttribute ()
        {
        }
    }
}
