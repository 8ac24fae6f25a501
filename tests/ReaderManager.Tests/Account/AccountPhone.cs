using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Backend;
using Xunit;

// The app is one process-wide instance (its container, Application.Current, the phone's screen):
// its starts must not overlap.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReaderManager.Tests.Account
{
    /// <summary>
    /// A phone whose app is pointed at a backend stand-in of its own (through the app's backend
    /// URL setting), with one technician whose account is complete.
    /// </summary>
    internal sealed class AccountPhone : IDisposable
    {
        public const string Email = "tech@example.com";
        public const string Password = "Secret#123";

        readonly AppStart phone = new AppStart();

        public BackendServer Backend { get; }

        public AccountPhone()
        {
            Backend = new BackendServer(FreePort(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets")).Start();
            // ConnectivityService skips its reachability check for localhost only.
            Environment.SetEnvironmentVariable(QuaroFen.ArtemisManager.Forms.BackEndConfiguration.BackEndUrlVariable,
                "http://localhost:" + Backend.Port + "/");
            Backend.Store.AddUser(Email, Password, "Tess", "Tech", true);
        }

        /// <summary>One start of the app with the typed lines; returns what the screen showed.</summary>
        public string Run(params string[] lines) => phone.Run(lines);

        /// <summary>The files of the app's private folder with the name given.</summary>
        public string[] Files(string name)
        {
            var dir = (string)typeof(AppStart).GetField("dataDir", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(phone);
            return Directory.Exists(dir) ? Directory.GetFiles(dir, name, SearchOption.AllDirectories) : new string[0];
        }

        /// <summary>The lines of a first start that agree to the privacy policy and sign in.</summary>
        public static string[] SignIn(params string[] then) => AppStart.SigningIn(Email, Password, new[] { "tap Home" }.Concat(then).ToArray());

        /// <summary>What the screen showed after the typed line given (its last occurrence).</summary>
        public static string After(string shown, string line)
        {
            int i = shown.LastIndexOf("> " + line + "\n", StringComparison.Ordinal);
            Assert.True(i >= 0, "no \"" + line + "\" in:\n" + shown);
            return shown.Substring(i);
        }

        /// <summary>What the screen showed after the typed line given up to the next typed line.</summary>
        public static string Between(string shown, string line)
        {
            string rest = After(shown, line);
            int next = rest.IndexOf("\n> ", 1, StringComparison.Ordinal);
            return next < 0 ? rest : rest.Substring(0, next);
        }

        /// <summary>A loopback port free at the time of asking.</summary>
        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            Backend.Stop();
            Environment.SetEnvironmentVariable(QuaroFen.ArtemisManager.Forms.BackEndConfiguration.BackEndUrlVariable, null);
            phone.Dispose();
        }
    }
}
