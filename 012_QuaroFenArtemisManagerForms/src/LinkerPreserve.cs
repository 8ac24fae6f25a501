/*
 * Names Akavache's SQLite blob cache type inside a Preserve-marked class whose static constructor
 * throws if the class is ever initialized.
 */
using System;
using Akavache;
using Plugin.SeosAdmin;

namespace QuaroFen.ArtemisManager.Forms
{
    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            throw new Exception(typeof(Akavache.Sqlite3.SQLitePersistentBlobCache).FullName);
        }
    }


    public class PreserveAttribute : Attribute
    {
        public PreserveAttribute()
        { }
    }
}
