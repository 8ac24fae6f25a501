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
                case BackEndType.Dev:
                    return _dev;
                case BackEndType.PreProd:
                    return _preProd;
                case BackEndType.Prod:
                    return _prod;
                default:
                    // Any BackEndType value other than Dev, PreProd or Prod ends up here,
                    // including values cast from an int.
                    throw new ArgumentException("backEnd");
            }
        }

        /// <summary>
        /// All properties are set only in the constructor and have private setters, so each
        /// configuration cannot be changed after it is created.
        /// </summary>
        private class ConfigurationImpl : IBackEndConfiguration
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
        }
    }
}
