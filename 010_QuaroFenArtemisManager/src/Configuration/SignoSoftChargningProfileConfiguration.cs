/*
 * Wraps an opaque hex payload for the soft charging profile in one GenericConfigurationItem under
 * a fixed OID, without parsing it. The payload lives in Props.Raw. It is filled from template JSON
 * or from the first value reported by the reader, or it is taken from DEFAULT_VALUE by the
 * parameterless constructor. The build call that first creates the item caches it in cfgItem, and
 * later calls return that same instance unchanged.
 */
using System;
using System.Collections.Generic;
using QuaroFen.Asn1.Messaging.Artemis;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaroFen.ArtemisManager.Configuration.DataModel;
using QuaroFen.Asn1.ConfigurationItems;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class SignoSoftChargningProfileConfiguration : IReaderConfiguration
    {
        private const string DEFAULT_OID_VALUE = "0301070171";

        private IReaderConfigurationItem cfgItem;
        /// <summary>
        /// No setter call appears in this class, so this stays null, and the parameterless
        /// constructor therefore leaves Raw null.
        /// </summary>
        public String DEFAULT_VALUE
        {
            get;
            private set;
        }

        public string Id {
            get {
                return "57db64dc-0627-4ff0-8d72-9c11ebfb0de4";
            }
        }
        public List<string> RequiredAssemblies
        {
            get
            {
                return null;
            }
        }

        public bool SkipReading{
            get{
                return true;
            }
        }

        public SignoSoftChargningProfileConfiguration.Properties Props  {
            get;
            private set;
        }

        public SignoSoftChargningProfileConfiguration() {
            Props = new Properties
            {
                Raw = DEFAULT_VALUE
            };
        }

        public SignoSoftChargningProfileConfiguration(ConfigurationItemInfo itemInfo) {
            Props = itemInfo.Properties.ToObject<Properties>();
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            if (cfgItem == null) {
                // Passes Props.Raw exactly as held, with no validation or re-encoding.
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw, "");
            }

            List<IReaderConfigurationItem> generics = new List<IReaderConfigurationItem>();
            generics.Add(cfgItem);

            return generics;
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            // Copies the reader's first reported value into Props.Raw verbatim and caches the item
            // built from it. Any further reported values are ignored.
            if (cfgItem == null && currentOidValues != null && currentOidValues.Count > 0) {
                Props.Raw = currentOidValues [0].Value;
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw, "");
            }

            List<IReaderConfigurationItem> generics = new List<IReaderConfigurationItem>();
            // There is no fallback to Props here. With no cached item and no reported values, the
            // result is an empty list.
            if (cfgItem != null)
                generics.Add(cfgItem);

            return generics;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotImplementedException();
        }

        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            List<string> oids = new List<string>();
            oids.Add(DEFAULT_OID_VALUE);
            return oids;
        }

        /// <summary>
        /// Serialises Raw and IsEnabled, the only opted-in members, as the template properties.
        /// </summary>
        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            return new ConfigurationItemInfo
            {
                Id = "8bb5d8cc-bdaf-41c9-abcd-cb84d0f177d6",
                Description = AppResources.SoftChargingProfile,
                Properties = JObject.FromObject(Props),
            };
        }

        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {
            [JsonProperty]
            public string Raw { get; set; }

            [JsonProperty]
            public bool IsEnabled { get; set; }
        }
    }
}
