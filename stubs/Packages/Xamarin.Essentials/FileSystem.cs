// Stand-in for the Xamarin.Essentials file system paths: the application's data folder is the one
// the platform gave (on the phone, the app's files folder, set by Platform.Init), else a folder
// named after the application in the user's local application data.
using System;
using System.IO;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AndroidPackages")]

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        internal static string PlatformAppDataDirectory;

        public static string AppDataDirectory
        {
            get
            {
                if (PlatformAppDataDirectory != null)
                    return PlatformAppDataDirectory;
                var root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (string.IsNullOrEmpty(root))
                    root = Path.GetTempPath();
                return Path.Combine(root, AppInfo.Name);
            }
        }
    }
}
