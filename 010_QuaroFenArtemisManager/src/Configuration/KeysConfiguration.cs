/*
 * Holds a list of customer key references and moves them to and from configuration templates as
 * JSON, stored as a list of strings. It takes no part in reading or writing reader items.
 * SkipReading is true and the one-argument BuildReaderConfigurationItemList returns an empty list,
 * while the other builders and OIDsToRead throw NotImplementedException.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using QuaroFen.ArtemisManager.Configuration.DataModel;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class KeysConfiguration : IReaderConfiguration
    {
        public List<CustomerReference> KeyReferences { get; set; }

        public KeysConfiguration() : this(new List<CustomerReference>()) { }

        public KeysConfiguration(List<CustomerReference> keyReferences)
        {
            KeyReferences = keyReferences;
        }

        /// <summary>
        /// Any exception from ToObject is swallowed, leaving the default Properties whose
        /// References is null, so KeyReferences becomes an empty list. If ToObject yields null
        /// instead, KeyReferences is never assigned and stays null.
        /// </summary>
        public KeysConfiguration(ConfigurationItemInfo itemInfo)
        {
            Properties properties = new Properties ();
            try {
                properties = itemInfo.Properties.ToObject<Properties>();
            }catch(Exception){
            }
            if (properties != null) {
                if (properties.References == null) {
                    KeyReferences = new List<CustomerReference> ();
                    return;
                }
                // Each stored string goes through Util.AsciiStringToHexString and then HexToBytes
                // to build its CustomerReference.
                KeyReferences = properties.References.Select(r => new CustomerReference(Util.AsciiStringToHexString(r).HexToBytes())).ToList();
            }
        }

        public string Id
        {
            get
            {
                return "d53ec774-aa3b-42e7-b0e3-2350bbc0af20";
            }
        }

        public bool SkipReading{
            get{
                return true;
            }
        }

        public List<string> RequiredAssemblies
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a fresh empty list, so this configuration adds no reader items.
        /// </summary>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            return new List<IReaderConfigurationItem>();
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            throw new NotImplementedException();
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotImplementedException();
        }

        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Exports each reference's Name as a list of strings. KeyReferences must be non-null here,
        /// because Select on null throws ArgumentNullException.
        /// </summary>
        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            ConfigurationItemInfo itemInfo = new ConfigurationItemInfo
            {
                Id = "d53ec774-aa3b-42e7-b0e3-2350bbc0af20",
                Description = AppResources.ELBETOKeys,
            };
            List<string> references = KeyReferences.Select(r => r.Name).ToList();
            Properties properties = new Properties
            {
                References = references,
            };
            itemInfo.Properties = JObject.FromObject(properties);
            return itemInfo;
        }

        /// <summary>
        /// Opt-in serialization, so only References is written to or read from the JSON.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        private class Properties
        {
            [JsonProperty]
            public List<string> References { get; set; }
        }
    }
}
