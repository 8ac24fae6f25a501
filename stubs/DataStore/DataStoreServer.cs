// Stand-in for the SDI data store, a SOAP server: one HttpListener on 127.0.0.1 that answers the
// document-literal StoreRequest and RetrieveRequest of the datastore 1.0 service. Items are kept in
// memory by identifier and object type; retrieving an item never stored is a SOAP fault.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace DataStore
{
    public class DataStoreServer : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Store = "http://sdi.quarofen.com/datastore/1/0";

        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, string> items = new ConcurrentDictionary<string, string>();

        public DataStoreServer(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public DataStoreServer Start()
        {
            listener.Start();
            Task.Run(AcceptLoop);
            return this;
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task AcceptLoop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            XElement answer;
            context.Response.StatusCode = 200;
            try
            {
                XElement request = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                answer = Handle(request);
            }
            catch (Exception e)
            {
                context.Response.StatusCode = 500;
                answer = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", e.Message));
            }
            byte[] body = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XElement(Soap + "Body", answer)).ToString(SaveOptions.DisableFormatting));
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private XElement Handle(XElement request)
        {
            string key = (string)request.Element("identifier") + "/" + (string)request.Element("objecttype");
            if (request.Name == Store + "StoreRequest")
            {
                items[key] = (string)request.Element("dataitem");
                return new XElement(Store + "StoreResponse", new XElement("identifier", (string)request.Element("identifier")));
            }
            if (request.Name == Store + "RetrieveRequest")
            {
                string item;
                if (!items.TryGetValue(key, out item))
                    throw new InvalidOperationException("nothing stored for " + key);
                return new XElement(Store + "RetrieveResponse", new XElement("response", new XElement("dataitem", item)));
            }
            throw new NotSupportedException("not a data store request: " + request.Name);
        }
    }
}
