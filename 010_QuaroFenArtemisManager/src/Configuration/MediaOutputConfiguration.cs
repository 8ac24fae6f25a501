/*
 * Holds a reader's media output setting as a one-byte value and turns it into a single OID
 * configuration item or reads it back from one. The setting comes from a constructor argument,
 * from template JSON properties, or from a raw value string that is kept as the item as it is. The
 * nested LatestConfiguration writes the byte as two hex digits and parses hex back into the owning
 * instance's Output. The item-list builders return the kept item when there is one and otherwise
 * build one from Output.
 */
using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class MediaOutputConfiguration : IReaderConfiguration
    {
        /// <summary>
        /// Each member is a single bit. For example, OSDP is written as "10" and I2C as "08".
        /// </summary>
        public enum MediaOutput : byte
        {
            None = (byte)0x00,
            Wiegand = (byte)0x01,
            ClockAndData = (byte)0x02,
            ExternalUart = (byte)0x04,
            I2C = (byte)0x08,
            OSDP = (byte)0x10
        }

        public MediaOutput Output { get; set; }

        /// <summary>
        /// OptIn serialization limits the template JSON to the Output property.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        class Properties
        {
            [JsonProperty]
            public MediaOutput Output { get; set; }
        }

        /// <summary>
        /// Set by the string constructor or by the three-argument builder. When it is set, both
        /// builders return it unchanged instead of rebuilding from Output.
        /// </summary>
        private IReaderConfigurationItem cfgItem;

        #region Constructors

        public MediaOutputConfiguration() : this(MediaOutput.Wiegand)
        {
        }

        public MediaOutputConfiguration(MediaOutput output)
        {
            Output = output;
        }

        /// <summary>
        /// This constructor does not chain to the default one, so Output keeps the enum default
        /// None. A null value leaves cfgItem null, so later builds encode None, which is written as
        /// "00".
        /// </summary>
        public MediaOutputConfiguration(String value)
        {
            if (value != null)
            {
                cfgItem = new LatestConfiguration(this, value, true);
            }
        }

        /// <summary>
        /// Chaining sets Wiegand first. The value read from the JSON properties then replaces it,
        /// so the default only shows through if the JSON has no Output.
        /// </summary>
        public MediaOutputConfiguration(ConfigurationItemInfo itemInfo)
            : this()
        {
            var props = itemInfo.Properties.ToObject<Properties>();
            this.Output = props.Output;
        }

        #endregion

        public bool SkipReading => true;

        public List<String> RequiredAssemblies
        {
            get
            {
                var list = new List<String>();
                list.Add("quarofen.outputnodeimplementation");
                return list;
            }
        }

        class LatestConfiguration : BaseReaderConfigurationItem
        {
            internal const string DEFAULT_OID_VALUE = "030107012A";

            internal MediaOutputConfiguration dc;


            #region Constructors

            internal LatestConfiguration()
            {
                OID = DEFAULT_OID_VALUE;
            }

            internal LatestConfiguration(MediaOutputConfiguration dc)
                : this()
            {
                this.dc = dc;
                Value = Build();
            }

            /// <summary>
            /// With overwrite true, the given string becomes the item value as it is. With
            /// overwrite false, the string is ignored and the value is rebuilt from dc.Output.
            /// </summary>
            internal LatestConfiguration(MediaOutputConfiguration dc, string value, bool overwrite)
                : this()
            {
                this.dc = dc;

                if (overwrite)
                {
                    Value = value;
                }
                else
                {
                    Value = Build();
                }
            }

            #endregion

            private string Build()
            {
                // Formats as two uppercase hex digits, for example Wiegand (1) becomes "01".
                return ((byte)dc.Output).ToString("X2");
            }

            protected override void Parse(string value)
            {
                // Reads the value as base-16, so "10" gives 16, which is OSDP. A value outside
                // 0–255 or one that is not hex makes Convert.ToByte throw.
                dc.Output = (MediaOutput)(Convert.ToByte(value, 16));
            }
        }

        #region IReaderConfiguration implementation

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {

            if (cfgItem != null)
            {
                var cfgItems = new List<IReaderConfigurationItem>();
                cfgItems.Add(cfgItem);
                return cfgItems;
            }

            var cfgItems2 = new List<IReaderConfigurationItem>();
            // Overwrite is false, so the decimal string passed here is not used. The item value
            // comes from Build instead.
            cfgItems2.Add(new LatestConfiguration(this, ((byte)Output).ToString(), false));

            return cfgItems2;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotSupportedException();
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {

            // Without current values, the earlier cfgItem is reused, or one is built from Output
            // when there is none.
            if (currentOidValues != null && currentOidValues.Count > 0)
            {
                // Only the first current OID value is used. The resulting item replaces cfgItem,
                // so later calls to either builder reuse it.
                cfgItem = new LatestConfiguration(this, currentOidValues[0].Value, overwrite);
            }

            var cfgItems = new List<IReaderConfigurationItem>();
            cfgItems.Add(cfgItem ?? new LatestConfiguration(this));
            return cfgItems;
        }

        public List<String> OIDsToRead(ReaderInfo readerInfo)
        {
            var oids = new List<String>();
            oids.Add(LatestConfiguration.DEFAULT_OID_VALUE);
            return oids;
        }

        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            var ci = new ConfigurationItemInfo
            {
                Id = Id,
                Description = ResX.AppResources.MediaOutput,
            };
            // The JSON written here is the one the ConfigurationItemInfo constructor reads back
            // into Output.
            var props = new Properties
            {
                Output = Output
            };
            ci.Properties = JObject.FromObject(props);

            return ci;
        }

        public string Id => "6e87e3b7-561b-4b78-9953-211363188c9f";

        #endregion
    }
}
