// Stand-in for the backend servers the app calls (RFP microservice, device management, Firebase
// realtime database, the asset files and the mobile-keys server): one HttpListener on 127.0.0.1
// that routes each request to the part playing that server, all answering from one in-memory
// BackendStore.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Backend
{
    public class BackendServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly RfpApi rfp;
        private readonly OdmApi odm;
        private readonly FirebaseApi firebase;
        private readonly MobileKeysServer mobileKeys;
        private readonly string assetsDirectory;
        private int running;

        public int Port { get; }

        /// <summary>Base URL with a trailing slash, e.g. http://127.0.0.1:5055/.</summary>
        public string BaseUrl { get; }

        public BackendStore Store { get; }

        public BackendServer(int port) : this(port, null)
        {
        }

        /// <summary>
        /// assetsDirectory holds releases.json and the files the release nodes list; by default the
        /// Assets folder beside this assembly.
        /// </summary>
        public BackendServer(int port, string assetsDirectory)
        {
            Port = port;
            BaseUrl = "http://127.0.0.1:" + port + "/";
            this.assetsDirectory = assetsDirectory ??
                Path.Combine(Path.GetDirectoryName(typeof(BackendServer).Assembly.Location), "Assets");
            Store = new BackendStore(BaseUrl);
            rfp = new RfpApi(Store);
            odm = new OdmApi(Store);
            firebase = new FirebaseApi(Store);
            mobileKeys = new MobileKeysServer(Store);
            listener.Prefixes.Add(BaseUrl);
            listener.Prefixes.Add("http://localhost:" + port + "/");
        }

        public BackendServer Start()
        {
            Store.LoadReleases(assetsDirectory);
            listener.Start();
            Interlocked.Exchange(ref running, 1);
            Task.Run(AcceptLoop);
            return this;
        }

        public void Stop()
        {
            if (Interlocked.Exchange(ref running, 0) == 1)
            {
                listener.Stop();
                listener.Close();
            }
        }

        private async Task AcceptLoop()
        {
            while (Volatile.Read(ref running) == 1)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    // The listener was stopped.
                    return;
                }
                var _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            Exchange exchange = null;
            try
            {
                exchange = new Exchange(context);
                Route(exchange);
            }
            catch (Exception e)
            {
                if (exchange != null && !exchange.Answered)
                    exchange.Json(500, new Newtonsoft.Json.Linq.JObject { ["message"] = e.Message });
            }
            finally
            {
                try { context.Response.Close(); } catch (Exception) { }
            }
        }

        private void Route(Exchange x)
        {
            if (x.Path.EndsWith(".json", StringComparison.Ordinal))
            {
                firebase.Handle(x);
            }
            else if (x.Path.StartsWith("/assets/", StringComparison.Ordinal) && x.Method == "GET")
            {
                ServeAsset(x, x.Path.Substring("/assets/".Length));
            }
            else if (x.Path.StartsWith("/mobilekeys/", StringComparison.Ordinal))
            {
                mobileKeys.Handle(x);
            }
            else if (x.Path.StartsWith("/api/", StringComparison.Ordinal) && !x.Path.StartsWith("/api/configuration", StringComparison.Ordinal))
            {
                rfp.Handle(x);
            }
            else
            {
                odm.Handle(x);
            }
        }

        private void ServeAsset(Exchange x, string name)
        {
            name = Uri.UnescapeDataString(name);
            var path = Path.Combine(assetsDirectory, name);
            if (name.Length == 0 || name.Contains("/") || name.Contains("\\") || name.Contains("..") || !File.Exists(path))
            {
                x.Json(404, new Newtonsoft.Json.Linq.JObject { ["message"] = "Not found" });
                return;
            }
            x.Bytes(200, File.ReadAllBytes(path), name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? "application/xml" : "application/octet-stream");
        }
    }
}
