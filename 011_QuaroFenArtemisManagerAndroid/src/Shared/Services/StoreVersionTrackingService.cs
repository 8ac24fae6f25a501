/*
 * Looks up the app's current store version by downloading its store page, finding the embedded
 * script that holds the page data and running that script in a JavaScript engine to pull out one
 * value, which is written to StoreVersionDetails.Version.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using HtmlAgilityPack;
using Jurassic;

namespace QuaroFen.ArtemisManager.Android.Shared.Services
{
    public class StoreVersionTrackingService : IStoreVersionTrackingService
    {
        public async Task fetchVersionDetails()
        {
            var appInfo = IoC.Get<IApplicationInfo>();

            // The store page URI is the configured base URI followed by the package name from
            // IApplicationInfo.
            var uri = new Uri(AppResources.PlayStoreNavigationURI + appInfo.PackageName);
            using (var client = new HttpClient())
            {
                try
                {
                    var content = await client.GetStringAsync(uri);
                    var html = content;

                    HtmlDocument htmlDocument = new HtmlDocument();
                    htmlDocument.LoadHtml(html);

                    var scriptNodes = htmlDocument.DocumentNode.Descendants()
                        .Where(n => n.Name == "script" && n.InnerText.Contains("AF_initDataCallback({key: 'ds:5'"))
                        .ToArray();

                    // First throws when no matching script node exists; the catch below then
                    // leaves the version unchanged.
                    var js = scriptNodes.First().InnerText;

                    var jsEngine = new ScriptEngine();
                    // Defines its own AF_initDataCallback that returns one nested element of the
                    // data argument, so evaluating the page's call yields that element in place of
                    // the page's own handling.
                    var jsCode = $"(function() {{ var AF_initDataCallback = function(p) {{ return p.data[1][2][140][0][0][0]; }}; " +
                                 $" return {js} }})()";

                    StoreVersionDetails.Version = (string)jsEngine.Evaluate(jsCode);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
