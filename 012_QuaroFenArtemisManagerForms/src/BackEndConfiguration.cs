using System;
using QuaroFen.ArtemisManager.Forms.Interfaces;
using QuaroFen.ArtemisManager.Portable;
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms
{
    public static class BackEndConfiguration
    {
        private static readonly IBackEndConfiguration _dev;
        private static readonly IBackEndConfiguration _preProd;
        private static readonly IBackEndConfiguration _prod;

        /// <summary>
        /// The configurations are built once, the first time the class is used.
        /// Device.RuntimePlatform is read at that moment, so the API key cannot change for the rest
        /// of the process.
        /// </summary>
        static BackEndConfiguration()
        {
            // web portable has to use the same api key as web to keep origo and rfp in sync
            var webPortable  = Device.RuntimePlatform == Device.Android;
            // Argument order is Firebase DB URL, RFP microservice URL, ODM microservice URL, API
            // key. In dev the RFP and ODM URLs are the same address.
            _dev = new ConfigurationImpl("https://dev-rfp-db.example", "https://dev.portal.example/", "https://dev.portal.example/", webPortable ?  "currentkeyvalue2" : "currentkeyvalue");
            _preProd = new ConfigurationImpl("https://preprod-rfp-db.example", "https://preprod-readermanager.example/", "https://preprod.device.api.example/", webPortable ? "currentkeyvalue2" : "currentkeyvalue");
            _prod = new ConfigurationImpl("https://prod-rfp-db.example", "https://prod-readermanager.example/", "https://device.api.example/", webPortable ? "currentkeyvalue2" : "currentkeyvalue");
        }

        public static IBackEndConfiguration GetBackEndConfiguration(BackEndType backEnd)
        {
            switch (backEnd)
            {
                case BackEndType.DEV:
                    return WithBackEndUrl(_dev);
                case BackEndType.PREPROD:
                    return WithBackEndUrl(_preProd);
                case BackEndType.PROD:
                    return WithBackEndUrl(_prod);
                default:
                    // Any BackEndType value other than Dev, PreProd or Prod ends up here,
                    // including values cast from an int.
                    throw new ArgumentException("backEnd");
            }
        }

        /// <summary>
        /// Name of the environment variable that points the app at other servers: a base URL such
        /// as http://localhost:5055/ that then serves the Firebase database, the RFP microservice
        /// and the ODM microservice alike. Without it the fixed URLs above are used.
        /// </summary>
        public const string BackEndUrlVariable = "READERMANAGER_BACKEND_URL";

        /// <summary>
        /// The given configuration, or, when the variable is set, one with its URL in place of the
        /// three URLs and the same API key. The variable is read on every call.
        /// </summary>
        private static IBackEndConfiguration WithBackEndUrl(IBackEndConfiguration configuration)
        {
            var url = Environment.GetEnvironmentVariable(BackEndUrlVariable);
            if (string.IsNullOrEmpty(url))
            {
                return configuration;
            }

            return new ConfigurationImpl(url, url, url, configuration.RFP_API_KEY);
        }

        /// <summary>
        /// All properties are set only in the constructor and have private setters, so each
        /// configuration cannot be changed after it is created.
        /// </summary>
        private class ConfigurationImpl : IBackEndConfiguration, Portable.Interfaces.IBackEndConfiguration
        {
            public ConfigurationImpl(string fbDbUrl, string rfpUrl, string odmUrl, string rfpApiKey)
            {
                FB_DB_URL = fbDbUrl;
                RFP_MICROSERVICE_URL = rfpUrl;
                RFP_API_KEY = rfpApiKey;
                ODM_MICROSERVICE_URL = odmUrl;
            }

            public string FB_DB_URL { get; private set; }
            public string RFP_API_KEY { get; private set; }
            public string RFP_MICROSERVICE_URL { get; private set; }
            public string ODM_MICROSERVICE_URL { get; private set; }

            // The device-management clients (HttpClientManager) read these.
            public string BACKEND_URL => ODM_MICROSERVICE_URL;
            public string API_KEY => RFP_API_KEY;
            public string APPLICATION_ID => DependencyService.Get<Portable.Interfaces.IApplicationInfo>()?.PackageName;
        }
    }
}
