/*
 * Builds the host-communication settings for a reader in one of two modes, chosen by the OSDP
 * sub-configuration's enabled flag. In OSDP mode the list is whatever OSDPConfiguration and
 * UARTConfiguration produce for the reader. Otherwise the list is a fixed sequence of shared
 * static items and visual-template items, with the LED and keypad entries chosen from the reader's
 * hardware info. The static items are created once per process and shared by every instance.
 * Templates store the encoded OSDP and UART values, and the ConfigurationItemInfo constructor
 * rebuilds both sub-configurations from those raw strings.
 */
using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.ArtemisManager.Configuration
{
public class HostProtocolConfiguration : IReaderConfiguration
    {
        private static IReaderConfigurationItem _wieganddefaultLedColorConfiguration;
        private static IReaderConfigurationItem _wieganddefaultLedColorConfiguration_RevF;
        private static IReaderConfigurationItem _wiegandkeypadConfiguration;
        private static IReaderConfigurationItem _wiegandPinConfiguration;
        /// <summary>
        /// The start-report and media-refused template objects cache their item on first build.
        /// Because these fields are static, every instance gets those same items, and their values
        /// are fixed after that first build.
        /// </summary>
        private static VisualStartReportConfiguration _wiegand_Visual_Template_Start_Report;
        private static VisualEndReportConfiguration _wiegand_Visual_Template_End_Report;
        private static VisualMediaAcceptedConfiguration _wiegand_Visual_Template_Media_Accepted;
        private static VisualMediaRefusedConfiguration _wiegand_Visual_Template_Media_Refused;
        private static SeosVisualMediaAcceptedConfiguration _wiegand_Visual_Template_Seos_Media_Accepted;
        private static IReaderConfigurationItem _wiegand_Visual_Template_Attack_Detected;
        private static IReaderConfigurationItem _wiegand_Slave_Mode_Rf_Activity_LED_Color;
        private static IReaderConfigurationItem _wiegand_seos_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE;
        private static IReaderConfigurationItem _wiegand_seos_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE;

        /// <summary>
        /// Runs once, before the type is first used. The two LED items share one OID and differ
        /// only in value; the build method picks one of them by board revision.
        /// </summary>
        static HostProtocolConfiguration()
        {
            _wieganddefaultLedColorConfiguration =
                new GenericConfigurationItem("030107010A", "0505",
                "");

            _wieganddefaultLedColorConfiguration_RevF =
                new GenericConfigurationItem("030107010A", "0501",
                "");

            _wiegandkeypadConfiguration =
                new GenericConfigurationItem("030107012F",
                    "050F6405040D000000000202",
                    "");

            _wiegandPinConfiguration = new GenericConfigurationItem("0301070159",
                "0004",
                "");

            _wiegand_Visual_Template_Start_Report = new VisualStartReportConfiguration();
            _wiegand_Visual_Template_End_Report = new VisualEndReportConfiguration();
            _wiegand_Visual_Template_Media_Accepted = new VisualMediaAcceptedConfiguration();
            _wiegand_Visual_Template_Media_Refused = new VisualMediaRefusedConfiguration();
            _wiegand_Visual_Template_Seos_Media_Accepted = new SeosVisualMediaAcceptedConfiguration();

            _wiegand_Visual_Template_Attack_Detected = new GenericConfigurationItem("0301070128",
                "860104850200C8860100850200C8860106850200C8860100850200C8860109", "");

            _wiegand_Slave_Mode_Rf_Activity_LED_Color =
                new GenericConfigurationItem("08", "03", "");

            _wiegand_seos_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE =
                new GenericConfigurationItem("030107020202",
                "00", "");

            _wiegand_seos_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE =
                new GenericConfigurationItem("030107020203",
                "870101850200968701008502004B8601028502004B8701018502009687010085020096860109",
                "");            
        }

        [JsonObject(MemberSerialization.OptIn)]
        private class Properties
        {
            [JsonProperty]
            public string RawOSDP { get; set; }
            [JsonProperty]
            public bool IsOSDPEnabled { get; set; }
            [JsonProperty]
            public string RawExternalUART { get; set; }
        }

        /// <summary>
        /// Read from the OSDP sub-configuration on every access, so changing
        /// OSDPConfiguration.Props.IsEnabled switches which branch the build takes.
        /// </summary>
        public bool IsOSDPEnabled => OSDPConfiguration.Props.IsEnabled;
        public OSDPConfiguration OSDPConfiguration { get; }
        public UARTConfiguration UARTConfiguration { get; }
        public HostProtocolConfiguration()
        {
            OSDPConfiguration = new OSDPConfiguration();
            UARTConfiguration = new UARTConfiguration();
        }

        /// <summary>
        /// Keeps the given objects as passed, with no null check. A null argument would throw
        /// NullReferenceException on first use of IsOSDPEnabled, RequiredAssemblies or the build.
        /// </summary>
        public HostProtocolConfiguration(OSDPConfiguration osdpConfiguration, UARTConfiguration uartConfiguration)
        {
            OSDPConfiguration = osdpConfiguration;
            UARTConfiguration = uartConfiguration;
        }

        public HostProtocolConfiguration(ConfigurationItemInfo itemInfo)
        {
            // Afterwards, the enabled state is whatever OSDPConfiguration derives from RawOSDP.
            // RawOSDP is passed on even when null, while a null RawExternalUART falls back to a
            // default UART configuration.
            var props = itemInfo.Properties.ToObject<Properties>();

            OSDPConfiguration = new OSDPConfiguration(props.RawOSDP);
            var rawUart = props.RawExternalUART;
            if (rawUart != null)
            {
                UARTConfiguration = new UARTConfiguration(rawUart);
            }
            else
            {
                UARTConfiguration = new UARTConfiguration();
            }
        }

        public string Id => "01392c42-4ad8-4023-97e5-74876c31de98";

        /// <summary>
        /// Delegates to OSDPConfiguration in both modes.
        /// </summary>
        public List<string> RequiredAssemblies => OSDPConfiguration.RequiredAssemblies;

        public bool SkipReading => true;

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            var cfgItemList = new List<IReaderConfigurationItem>();

            // In OSDP mode the OSDP items come before the UART items, and no Wiegand items are
            // added.
            if (IsOSDPEnabled)
            {
                cfgItemList.AddRange(OSDPConfiguration.BuildReaderConfigurationItemList(readerInfo));
                cfgItemList.AddRange(UARTConfiguration.BuildReaderConfigurationItemList(readerInfo));
            }
            else
            {
                // Artemis3_3_V boards get the "0505" LED item; every other revision gets "0501".
                if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value ==
                    CoreBoardRev.EnumType.Artemis3_3_V)
                    cfgItemList.Add(_wieganddefaultLedColorConfiguration);
                else
                    cfgItemList.Add(_wieganddefaultLedColorConfiguration_RevF);
                // In Wiegand mode the OSDP settings are still encoded and sent under this OID.
                // This item is created fresh on each call rather than cached.
                cfgItemList.Add(new GenericConfigurationItem("0301070151", OSDPConfiguration.Props.Encode(), ""));

                // Only keypad-capable hardware gets the PIN item and then the keypad item.
                if (readerInfo.HardwareInfo.Keypad == FeatureState.HasSupport)
                {
                    cfgItemList.Add(_wiegandPinConfiguration);
                    cfgItemList.Add(_wiegandkeypadConfiguration);
                }

                //Visual Indication
                cfgItemList.AddRange(_wiegand_Visual_Template_Start_Report.BuildReaderConfigurationItemList(readerInfo));
                cfgItemList.AddRange(_wiegand_Visual_Template_End_Report.BuildReaderConfigurationItemList(readerInfo));
                cfgItemList.AddRange(_wiegand_Visual_Template_Media_Accepted.BuildReaderConfigurationItemList(readerInfo));
                cfgItemList.AddRange(_wiegand_Visual_Template_Media_Refused.BuildReaderConfigurationItemList(readerInfo));
                cfgItemList.AddRange(_wiegand_Visual_Template_Seos_Media_Accepted.BuildReaderConfigurationItemList(readerInfo));
                // These two fixed items follow the five template lists. The list is rebuilt in the
                // same order on every call.
                cfgItemList.Add(_wiegand_Slave_Mode_Rf_Activity_LED_Color);
                cfgItemList.Add(_wiegand_Visual_Template_Attack_Detected);

                //seos audio visual template
                cfgItemList.Add(_wiegand_seos_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE);
                // The Seos end-report item is added before the start-report item, and both close
                // the Wiegand list.
                cfgItemList.Add(_wiegand_seos_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE);
            }
            return cfgItemList;
        }

        /// <summary>
        /// Ignores currentOidValues and overwrite and rebuilds the list from current settings, so
        /// values read from the reader never feed back into this configuration.
        /// </summary>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            return BuildReaderConfigurationItemList(readerInfo);
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws NotSupportedException for every call.
        /// </summary>
        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            throw new NotSupportedException();
        }

        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            // Only the OSDP and UART encodings and the derived enabled flag are saved; the Wiegand
            // static items are not part of the template.
            return new ConfigurationItemInfo
            {
                Id = Id,
                Description = ResX.AppResources.HostProtocolCommunication,
                Properties = JObject.FromObject(new Properties
                {
                    RawOSDP = OSDPConfiguration.Props.Encode(),
                    IsOSDPEnabled = IsOSDPEnabled,
                    RawExternalUART = UARTConfiguration.Props.Encode()
                })
            };
        }
    }
}
