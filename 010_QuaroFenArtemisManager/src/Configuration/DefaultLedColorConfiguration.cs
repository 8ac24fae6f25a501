/*
 * Builds the reader configuration item that stores two LED colors, an upgrade-mode color and a
 * default color, as one four-character hex value under a single OID. The outer class holds the
 * colors. The nested item class reads and writes them: Build encodes each color as two hex digits,
 * and Parse decodes them back. When the default color is Transparent or zero, the first build
 * overload picks a color from the core board revision and from either the media output setting or
 * OSDP enablement. The built item is cached in cfgItem and reused by later builds. Templates carry
 * only the default color, through a JSON Properties object.
 */
using System;
using System.Collections.Generic;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class DefaultLedColorConfiguration : IReaderConfiguration
    {
        #region Nested types

        /// <summary>
        /// Opt-in serialization writes and reads only Color, so the upgrade-mode color never
        /// appears in a template.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        class Properties
        {
            [JsonProperty]
            public LedColor Color { get; set; }
        }

        private class LatestConfiguration : BaseReaderConfigurationItem
        {
            /// <summary>
            /// The OID the item is written under, and the only one OIDsToRead reports.
            /// </summary>
            internal const string DEFAULT_OID_VALUE = "030107010A";

            /// <summary>
            /// Back-reference whose colors Build reads and Parse writes, so it is assigned before
            /// Build runs.
            /// </summary>
            internal DefaultLedColorConfiguration dc;

            internal LatestConfiguration()
            {
                OID = DEFAULT_OID_VALUE;
            }

            internal LatestConfiguration(DefaultLedColorConfiguration dc) : this()
            {
                this.dc = dc;
                // Byte values of 5 for the upgrade color and 2 for the default color would encode
                // as "0502".
                Value = Build();
            }

            internal LatestConfiguration(DefaultLedColorConfiguration dc, string currentValue, bool overwrite) : this()
            {
                this.dc = dc;
                // With overwrite, the reader's current value is kept unchanged, and the outer
                // colors are not updated from it.
                if (overwrite)
                {
                    Value = currentValue;
                    return;
                }
                // Without overwrite, the reader's first hex pair is kept as the upgrade color and
                // the default color replaces the second pair. For example, "0A03" with a default
                // byte of 2 becomes "0A02". Byte.Parse throws if the first two characters are not
                // hex.
                dc.UpgradeModeColor = (LedColor) Byte.Parse(currentValue.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                Value = currentValue.Substring(0, 2) + ((byte) dc.DefaultColor).ToString("X2");
            }

            private string Build()
            {
                return ((byte) dc.UpgradeModeColor).ToString("X2") + ((byte) dc.DefaultColor).ToString("X2");
            }

            /// <summary>
            /// Expects at least four hex characters: the first pair is the upgrade color and the
            /// second is the default color.
            /// </summary>
            protected override void Parse(string value)
            {
                dc.UpgradeModeColor = (LedColor)Byte.Parse(value.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                dc.DefaultColor = (LedColor)Byte.Parse(value.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            }
        }

        #endregion
        
        #region Private Fields

        /// <summary>
        /// Set only by the constructors or from a reader value, and Magenta unless a constructor
        /// says otherwise.
        /// </summary>
        private LedColor UpgradeModeColor { get; set; }
        /// <summary>
        /// Stays null until the first build; both build overloads then reuse it.
        /// </summary>
        private IReaderConfigurationItem cfgItem = null;

        #endregion
        
        #region Constructor(s)       

        protected DefaultLedColorConfiguration(LedColor upgradeColor, LedColor color)
        {
            UpgradeModeColor = upgradeColor;
            DefaultColor = color;
        }
        
        public DefaultLedColorConfiguration(LedColor color) : this(LedColor.Magenta, color)
        {
        }

        public DefaultLedColorConfiguration() : this(LedColor.Magenta, LedColor.Green)
        {
        }

        /// <summary>
        /// Only Color comes from the template, so the upgrade color falls back to Magenta.
        /// </summary>
        public DefaultLedColorConfiguration(ConfigurationItemInfo itemInfo)
        {        
            var properties = itemInfo.Properties.ToObject<Properties>();
            UpgradeModeColor = LedColor.Magenta;
            DefaultColor = properties.Color;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The default led color
        /// </summary>
        public LedColor DefaultColor { get; set; }

        public bool SkipReading
        {
            get
            {
                return false;
            }
        }
        #endregion

        public List<String> RequiredAssemblies => null;

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            // A resolved color can itself be Transparent, so this branch can run again on a later
            // call.
            if (DefaultColor == LedColor.Transparent || DefaultColor == 0)
            {
                // set default value for Artemis2.0                
                if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Artemis2_0)
                {
                    // Reads the reader's media output OID. Wiegand gives Black, OSDP gives
                    // Transparent, and any other output leaves the color unchanged.
                    var mediaoutputConfig = new MediaOutputConfiguration(readerInfo.GetConfigurationItem("030107012A").ToHex());

                    if (mediaoutputConfig.Output == MediaOutputConfiguration.MediaOutput.Wiegand)
                    {
                        DefaultColor = LedColor.Black;
                    }
                    else if (mediaoutputConfig.Output == MediaOutputConfiguration.MediaOutput.OSDP)
                    {
                        DefaultColor = LedColor.Transparent;
                    }
                }
                else if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Artemis1_0Dot6  ||
                        readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Artemis1_0 ||
                        readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Artemis0_5 ||
                        readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Artemis0_6 ||
                        readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Artemis0_8)
                {
                    var bEnabled = false;
                    // OSDP counts as enabled only when a configuration is present and its
                    // IsEnabled is true; any other case gives Black.
                    if (readerInfo.OSDPInfo?.Configuration != null)
                    {
                        var osdpconfig = new OSDPConfiguration(readerInfo.OSDPInfo?.Configuration.ToHex());
                           
                        if (osdpconfig.Props.IsEnabled == true)
                        {
                            bEnabled = true;
                        }
                    }

                    if (bEnabled)
                    {
                        DefaultColor = LedColor.Transparent;
                    }
                    else
                    {
                        DefaultColor = LedColor.Black;
                    }
                }
                
                // Rebuilt in this branch, replacing any cached item, so the encoded value holds
                // the resolved color. For board revisions not listed above, the color stays
                // unchanged.
                cfgItem = new LatestConfiguration(this);
            }
            else 
            {             
                // An existing item keeps the value it was built with.
                if (cfgItem == null)
                    cfgItem = new LatestConfiguration(this);
            }

            var readerConfigList = new List<IReaderConfigurationItem>();
            readerConfigList.Add(cfgItem);
            return readerConfigList;
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite = false)
        {
            // Only the first current value is used, and only when no item exists yet. If the list
            // is null or empty and no item was built, the returned list is empty.
            if (cfgItem == null && currentOidValues != null && currentOidValues.Count > 0)
            {
                cfgItem = new LatestConfiguration(this, currentOidValues[0].Value, overwrite);                    
            }

            var readerConfigList = new List<IReaderConfigurationItem>();
            if (cfgItem != null)
                readerConfigList.Add(cfgItem);
            
            return readerConfigList;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            // Callers must use one of the other build methods.
            throw new NotSupportedException();
        }

        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            var oids = new List<string>();
            oids.Add(LatestConfiguration.DEFAULT_OID_VALUE);
            return oids;
        }

        public string Id
        {
            // Fixed identifier, stamped into templates by ToConfigurationTemplateItemInfo.
            get { return "d23e3d51-9ab5-4e41-87b3-a4eea83615fd"; }
        }

        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            var cfgInfo = new ConfigurationItemInfo
            {
                Id = Id,
                Description = ResX.AppResources.DefaultLEDColor
            };
            
            // Exports only the default color, which matches what the ConfigurationItemInfo
            // constructor reads back.
            var properties = new Properties
            {
                Color = this.DefaultColor
            };
            
            cfgInfo.Properties = JObject.FromObject(properties);
            return cfgInfo;
        }
    }
}
