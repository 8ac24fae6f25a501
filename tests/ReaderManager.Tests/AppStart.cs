using System;
using System.IO;
using System.Linq;
using Android.StandIn;
using GalaSoft.MvvmLight.Ioc;

namespace ReaderManager.Tests
{
    /// <summary>
    /// Starts the app on the phone stand-in, as its launcher does, with the typed lines given and a
    /// phone data folder of its own that is kept across the starts of one instance.
    /// </summary>
    internal sealed class AppStart : IDisposable
    {
        // The app's assembly is loaded, as on the phone, so that the launcher finds its classes.
        static readonly System.Reflection.Assembly App = typeof(QuaroFen.ArtemisManager.Android.MainActivity).Assembly;

        readonly string dataDir = Path.Combine(Path.GetTempPath(), "readermanager-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>Runs one start to its end and returns what the screen showed.</summary>
        public string Run(params string[] lines)
        {
            // Each start is a new process on a phone: the app builds its container afresh.
            SimpleIoc.Default.Reset();
            string home = AppDomain.CurrentDomain.BaseDirectory;
            var args = new[] { Path.Combine(home, "AndroidManifest.xml"), "--data", dataDir, "--assets", Path.Combine(home, "Assets") };
            var output = new StringWriter();
            int code = Launcher.Run(args, new StringReader(string.Join("\n", lines.Concat(new[] { "quit" })) + "\n"), output);
            string shown = output.ToString();
            if (code != 0)
                throw new InvalidOperationException("The app crashed:\n" + shown);
            return shown;
        }

        public void Dispose()
        {
            if (Directory.Exists(dataDir))
                Directory.Delete(dataDir, true);
        }
    }
}
