/*
 * Looks up the app's store listing over HTTP, records the listed version, and opens the store
 * pages. The lookup URL is a resource prefix followed by the package name from the IoC-registered
 * application info. The JSON reply is read as nested dictionaries, and the first result's version
 * is stored in StoreVersionDetails.Version.
 */
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using Xamarin.Essentials;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.ResX;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public class VersionTrackingService
    {
        public VersionTrackingService() { }
        public async Task GetIosStoreAppVersion()
        {
            var appInfo = IoC.Get<IApplicationInfo>();

            var url = AppResources.IosAppUrl + appInfo.PackageName;

            // Any failure, whether from the network or from parsing, is swallowed, so callers
            // cannot tell a failed lookup from one with no results.
            try
            {
                using (var client = new HttpClient())
                {
                    string response = await client.GetStringAsync(string.Format(url));
                    Dictionary<string, object> resultSet = JsonConvert.DeserializeObject<Dictionary<string, object>>(response);
                    // A missing resultCount key throws here and ends in the catch below, leaving
                    // the stored version unchanged.
                    if (resultSet != null && resultSet.Count > 0 && resultSet["resultCount"] != null && Convert.ToInt32(resultSet["resultCount"].ToString()) > 0)
                    {
                        var resultsList = JsonConvert.DeserializeObject<List<object>>(resultSet["results"].ToString());
                        if (resultsList != null && resultsList.Count > 0)
                        {
                            var resultObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(resultsList[0].ToString());
                            // A first result without a version key sets the stored version to an
                            // empty string.
                            string iosVersion = resultObj.ContainsKey("version") ? resultObj["version"].ToString() : string.Empty;

                            StoreVersionDetails.Version = iosVersion;
                        }
                    }
                }
            }
            catch
            {
                //Silently leave.
            }
        }
        
        public void OpenAppStore()
        {
            Launcher.OpenAsync(new Uri(AppResources.AppStoreUrl));
        }

        public void OpenPlayStore()
        {
            Launcher.OpenAsync(new Uri(AppResources.GooglePlayUrl));
        }
    }
}
