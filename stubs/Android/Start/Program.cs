// The app's program entry on the phone stand-in: hands the command line to the launcher, which
// reads the app's AndroidManifest.xml and starts its launcher activity. Compiled into the app
// (not into the stand-in library), since an app built for Android has no entry point of its own.
//   ReaderManager.exe [MANIFEST] [--data DIR] [--assets DIR]
// The card readers within the phone's Bluetooth reach are named by the READER_SETTINGS environment
// variable: their settings files, separated by the path separator (':' on Linux).
namespace Android.StandIn
{
    internal static class Program
    {
        static int Main(string[] args)
        {
            global::Reader.ReaderPeripheral.AddNearbyFromEnvironment();
            return Launcher.Main(args);
        }
    }
}
