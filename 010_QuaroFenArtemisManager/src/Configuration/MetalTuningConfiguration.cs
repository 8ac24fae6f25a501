/*
 * Holds a reader's metal tuning setting as one byte written to one OID. Properties maps that byte
 * to MetalOption, and Encode turns it back into two hex digits. The OID item is created on the
 * first build call, either from the template Props or, when overwrite is set, from the value read
 * off the reader, and reused afterwards.
 */
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Text;



namespace QuaroFen.ArtemisManager.Configuration
{
    public class MetalTuningConfiguration : IReaderConfiguration
    {
        /// <summary>
        /// Cached after the first build. Later calls return the same item even if Props has changed
        /// since.
        /// </summary>
        private IReaderConfigurationItem cfgItem;
        private const string DEFAULT_OID_VALUE = "030107030F";
        private const string DEFAULT_VALUE = "00";

        
        public string Id => "98ae40fc-f33b-455c-9e00-647ad799f846";

        public List<string> RequiredAssemblies => null;

        public bool SkipReading => true;

        public Properties Props { get; private set; }

        public MetalTuningConfiguration()
        {
            Props = new Properties(DEFAULT_VALUE);
           

        }

        /// <summary>
        /// Properties has no parameterless constructor, so Json.NET calls the string constructor
        /// with null, which skips parsing. MetalOptionInput is then set from the JSON.
        /// </summary>
        public MetalTuningConfiguration(ConfigurationItemInfo itemInfo)
        {
            Props = itemInfo.Properties.ToObject<Properties>();
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            if (cfgItem == null)
            {
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode());
            }
            List<IReaderConfigurationItem> ret = new List<IReaderConfigurationItem>();
            ret.Add(cfgItem);
            return ret;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotImplementedException();
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            // Only the first read value is used, and only when no item exists yet and overwrite is
            // set; otherwise the item is built from the template Props.
            if (cfgItem == null && overwrite && currentOidValues != null && currentOidValues.Count > 0)
            {
                Props = new Properties(currentOidValues[0].Value);
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode());
            }
            // Reached when the item already exists, when overwrite is false, or when nothing was
            // read. In the last two cases the current Props are encoded.
            if (cfgItem == null)
            {
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode());
            }
            List<IReaderConfigurationItem> ret = new List<IReaderConfigurationItem>();
            ret.Add(cfgItem);
            return ret;
        }

        /// <summary>
        /// Only this one OID is read before writing.
        /// </summary>
        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            List<string> ret = new List<string> { DEFAULT_OID_VALUE };
            return ret;
        }

        /// <summary>
        /// Serializes itself to a <see cref="ConfigurationItemInfo"/>.
        /// </summary>
        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            return new ConfigurationItemInfo
            {
                Id = Id,
                Description = AppResources.MetalTuning,
                Properties = JObject.FromObject(Props)
            };
        }

        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {

            [JsonProperty]
            public string RAW { get; set; }

            [JsonProperty]
            public bool IsEnabled { get; set; }

            [JsonProperty]
            public MetalOption MetalOptionInput { get; set; }

            string value;

            /// <summary>
            /// Only the first byte is read. Example: "02" gives AUTO, while "07" falls to the
            /// default and gives AIR, the same as "00". A null value leaves the default, AIR.
            /// </summary>
            public Properties(string value)
            {
                if (value != null)
                {
                    switch (value.HexToBytes()[0])
                    {
                        case 00:
                            MetalOptionInput = MetalOption.AIR;
                            break;
                        case 01:
                            MetalOptionInput = MetalOption.METAL;
                            break;
                        case 02:
                            MetalOptionInput = MetalOption.AUTO;
                            break;
                        default:
                            MetalOptionInput = MetalOption.AIR;
                            break;
                    }
                }
               
                   
            }   
            /// <summary>
            /// Compose the OID value
            /// </summary>
            public string Encode()
            {
                StringBuilder oidValue = new StringBuilder();
                // The enum's byte values match the bytes the constructor parses. So METAL gives
                // "01", and parsing then encoding returns the same string for 00 through 02.
                oidValue.Append(((byte)MetalOptionInput).ToString("X2"));
                return oidValue.ToString();
            }
        }

        /// <summary>
        /// The byte values 0 to 2 line up with the cases in the Properties constructor, which keeps
        /// parsing and Encode in step.
        /// </summary>
        public enum MetalOption : byte
        {
            AIR=0,
            METAL=1,
            AUTO=2,
        };
    }
}
