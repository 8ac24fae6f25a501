using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.StandIn;
using GalaSoft.MvvmLight.Ioc;

namespace ReaderManager.Tests
{
    /// <summary>
    /// Starts the app on the phone stand-in, as its launcher does, with the typed lines given and a
    /// phone data folder of its own that is kept across the starts of one instance. One more kind of
    /// line serves jobs that take a while: "until TEXT" waits (up to a minute) until the screen has
    /// shown TEXT since the last line.
    /// </summary>
    internal sealed class AppStart : IDisposable
    {
        // The app's assembly is loaded, as on the phone, so that the launcher finds its classes.
        static readonly System.Reflection.Assembly App = typeof(QuaroFen.ArtemisManager.Android.MainActivity).Assembly;

        readonly string dataDir = Path.Combine(Path.GetTempPath(), "readermanager-tests-" + Guid.NewGuid().ToString("N"));

        sealed class Script : TextReader
        {
            readonly Queue<string> lines;
            readonly StringWriter output;

            public Script(IEnumerable<string> lines, StringWriter output)
            {
                this.lines = new Queue<string>(lines.Concat(new[] { "quit" }));
                this.output = output;
            }

            string Shown()
            {
                lock (output)
                    return output.ToString();
            }

            public override string ReadLine()
            {
                if (lines.Count == 0)
                    return null;
                string line = lines.Dequeue();
                if (!line.StartsWith("until ", StringComparison.Ordinal))
                    return line;
                string text = line.Substring(6);
                int from = Shown().LastIndexOf("\n> ", StringComparison.Ordinal);
                var end = DateTime.UtcNow.AddMinutes(1);
                while (Shown().IndexOf(text, Math.Max(from, 0), StringComparison.Ordinal) < 0 && DateTime.UtcNow < end)
                    System.Threading.Thread.Sleep(100);
                return "";
            }
        }

        /// <summary>
        /// The lines of a first start that agree to the privacy policy, sign in and wait for the
        /// Home page, which shows once the assets are ready and may take a while; then the lines given.
        /// </summary>
        public static string[] SigningIn(string email, string password, params string[] then) =>
            new[] { "tap Agree", "type emailEntry " + email, "type passwordEntry " + password, "tap Sign In", "until === Home ===" }
                .Concat(then).ToArray();

        /// <summary>Runs one start to its end and returns what the screen showed.</summary>
        public string Run(params string[] lines)
        {
            // Each start is a new process on a phone: the app builds its container afresh.
            SimpleIoc.Default.Reset();
            string home = AppDomain.CurrentDomain.BaseDirectory;
            var args = new[] { Path.Combine(home, "AndroidManifest.xml"), "--data", dataDir, "--assets", Path.Combine(home, "Assets") };
            var output = new StringWriter();
            int code = Launcher.Run(args, new Script(lines, output), output);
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
