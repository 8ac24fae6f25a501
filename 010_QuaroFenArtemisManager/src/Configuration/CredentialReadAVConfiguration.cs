using System.Collections.Generic;
using System.ComponentModel;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using QuaroFen.Asn1.Messaging.Artemis;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaroFen.ArtemisManager.Configuration
{
    /// <summary>
     /// A credential read A/V configuration has four internal configurations:
     /// - Standard media accepted configuration: This controls the accepted and declined behavior in any non-SEOS scenario
     /// - Standard end report configuration: This controls the accepted, declined, canceled and any other non-SEOS scenario behavior
     /// - SEOS media accepted configuration: This controls the media accepted only in a SEOS scenario
     /// - SEOS end report configuration: This controls the accepted, declined and canceled only in SEOS scenario behavior
     ///
     /// The definition of SEOS scenario is a scenario in which an encrypted MobID presented in 14443-4 mode has been preselected.
     /// No other scenario qualifies for a SEOS A/V
     /// </summary>
    public class CredentialReadAVConfiguration : IReaderConfiguration
    {
        private readonly VisualMediaAcceptedConfiguration _mediaAcceptedConfiguration;
        private readonly VisualEndReportConfiguration _endReportConfiguration;
        private readonly SeosVisualMediaAcceptedConfiguration _seosMediaAcceptedConfiguration;
        private readonly SeosVisualEndReportConfiguration _seosEndReportConfiguration;

        public VisualMediaAcceptedConfiguration MediaAcceptedConfiguration => _mediaAcceptedConfiguration;
        public VisualEndReportConfiguration EndReportConfiguration => _endReportConfiguration;
        public SeosVisualEndReportConfiguration SeosEndReportConfiguration => _seosEndReportConfiguration;
        public SeosVisualMediaAcceptedConfiguration SeosMediaAcceptedConfiguration => _seosMediaAcceptedConfiguration;

        /// <summary>
        /// Determines if there are two different definitions for SEOS selection and SEOS not-selected scenario or if there is a single configuration for both scenarios.
        /// </summary>
        public bool IsSeosAVDistinct { get; set; }

       

        /// <summary>
        /// The parameterless form starts every part from its own defaults and keeps the SEOS
        /// behaviour separate.
        /// </summary>
        public CredentialReadAVConfiguration()
        {
            _mediaAcceptedConfiguration = new VisualMediaAcceptedConfiguration();
            _endReportConfiguration = new VisualEndReportConfiguration();
            _seosEndReportConfiguration = new SeosVisualEndReportConfiguration();
            _seosMediaAcceptedConfiguration = new SeosVisualMediaAcceptedConfiguration();
            IsSeosAVDistinct = true;
        }

        public CredentialReadAVConfiguration(ConfigurationItemInfo itemInfo)
        {
            // All four parts are rebuilt from the raw strings stored by
            // ToConfigurationTemplateItemInfo, so those property names must match on both sides.
            var props = itemInfo.Properties.ToObject<Properties>();
            IsSeosAVDistinct = props.IsSeosAVDistinct;
            _mediaAcceptedConfiguration = new VisualMediaAcceptedConfiguration(new ConfigurationItemInfo { Properties = JObject.FromObject(new { raw = props.RawMediaAccepted }) });
            _endReportConfiguration = new VisualEndReportConfiguration(new ConfigurationItemInfo { Properties = JObject.FromObject(new { raw = props.RawEndReport }) });
            _seosMediaAcceptedConfiguration = new SeosVisualMediaAcceptedConfiguration(new ConfigurationItemInfo { Properties = JObject.FromObject(new { raw = props.RawSeosMediaAccepted }) });
            _seosEndReportConfiguration = new SeosVisualEndReportConfiguration(new ConfigurationItemInfo { Properties = JObject.FromObject(new { raw = props.RawSeosEndReport }) });
        }

        public string Id => "86f85823-c7c0-4f47-ae27-ebe091dce1dd";

        public List<string> RequiredAssemblies => null;
        
        public bool SkipReading => true;

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            // End report items come first and media accepted items last; callers receive them in
            // that order.
            List<IReaderConfigurationItem> configurationItemList = _endReportConfiguration.BuildReaderConfigurationItemList(readerInfo);
            if (IsSeosAVDistinct)
            {
                configurationItemList.AddRange(_seosEndReportConfiguration.BuildReaderConfigurationItemList(readerInfo));
            }
            else
            {
                // When SEOS is not distinct, the SEOS end report copies the raw value of the
                // standard end report, so both scenarios give the same feedback.
                var seosEndReportConfiguration = new SeosVisualEndReportConfiguration(configurationItemList[0].Value);
                configurationItemList.AddRange(seosEndReportConfiguration.BuildReaderConfigurationItemList(readerInfo));
            }

            List<IReaderConfigurationItem> mediaAcceptedConfigurationItemList = _mediaAcceptedConfiguration.BuildReaderConfigurationItemList(readerInfo);

            // Only the two values "860100" and "860108" are rewritten to suit the reader's output;
            // any other media accepted value is sent unchanged.
            if (mediaAcceptedConfigurationItemList[0].Value == "860100"
                || mediaAcceptedConfigurationItemList[0].Value == "860108")
            {
                // On Quasar boards the output type is read from OID 030107012A, so that OID must
                // already be in readerInfo. If the output is neither Wiegand nor OSDP, the value
                // stays as it is.
                if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardQuasar)
                {
                    //determine the media output configuration value at OID 030107012A
                    var mediaOutputConfiguration = new MediaOutputConfiguration((readerInfo.GetConfigurationItem("030107012A").ToHex()));
                    if (mediaOutputConfiguration.Output == MediaOutputConfiguration.MediaOutput.Wiegand)
                    {
                        mediaAcceptedConfigurationItemList[0] = new GenericConfigurationItem("030107010B", "860100");
                    }
                    else if (mediaOutputConfiguration.Output == MediaOutputConfiguration.MediaOutput.OSDP)
                    {
                        mediaAcceptedConfigurationItemList[0] = new GenericConfigurationItem("030107010B", "860108");
                    }
                }
                else if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardGalaxy ||
                    readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardPhantasia ||
                    readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardPhantasia_87_2 ||
                    readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardPhantasia_87_3 ||
                    readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardPhantasia_87_4)
                {
                    // On Galaxy and Phantasia boards the choice follows whether OSDP is enabled,
                    // and a missing OSDP configuration counts as disabled.
                    if (readerInfo.OSDPInfo?.Configuration != null)
                    {
                        var osdpConfiguration = new OSDPConfiguration(readerInfo.OSDPInfo?.Configuration.ToHex());
                        if (osdpConfiguration.Props.IsEnabled)
                        {
                            mediaAcceptedConfigurationItemList[0] = new GenericConfigurationItem("030107010B", "860108");
                        }
                        else
                        {
                            mediaAcceptedConfigurationItemList[0] = new GenericConfigurationItem("030107010B", "860100");
                        }
                    }
                    else
                    {
                        mediaAcceptedConfigurationItemList[0] = new GenericConfigurationItem("030107010B", "860100");
                    }
                }
            }

            // This runs after the rewrite, so a SEOS copy made below takes the adjusted value, not
            // the stored one.
            if (IsSeosAVDistinct)
            {
                mediaAcceptedConfigurationItemList.AddRange(_seosMediaAcceptedConfiguration.BuildReaderConfigurationItemList(readerInfo));
            }
            else
            {
                var seosMediaAcceptedConfiguration = new SeosVisualMediaAcceptedConfiguration(mediaAcceptedConfigurationItemList[0].Value);
                mediaAcceptedConfigurationItemList.AddRange(seosMediaAcceptedConfiguration.BuildReaderConfigurationItemList(readerInfo));
            }

            configurationItemList.AddRange(mediaAcceptedConfigurationItemList);
            return configurationItemList;
        }

        /// <summary>
        /// Returns null when there are no current values. Only the standard end report and media
        /// accepted OIDs are matched; the SEOS parts are not included in this list.
        /// </summary>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            List<IReaderConfigurationItem> configurationItemList = null;
            if (currentOidValues != null && currentOidValues.Count > 0)
            {
                configurationItemList = _endReportConfiguration.BuildReaderConfigurationItemList(readerInfo, currentOidValues.FindAll(o => o.OID == "0301070135"), overwrite);
                configurationItemList.AddRange(_mediaAcceptedConfiguration.BuildReaderConfigurationItemList(readerInfo, currentOidValues.FindAll(o => o.OID == "030107010B"), overwrite));
            }
            return configurationItemList;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Only the standard OIDs are listed here. The SEOS parts list their own OIDs but are left
        /// out of this list.
        /// </summary>
        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            var list = _endReportConfiguration.OIDsToRead(readerInfo);
            list.AddRange(_mediaAcceptedConfiguration.OIDsToRead(readerInfo));
            return list;
        }

        /// <summary>
        /// At functionality level this config item represents an A/V config combining both Standard and SEOS visual options (for success and fail scenarios)
        /// Encodes to JSON all the property info for all A/V component options and also encodes the complete A/V WiegandField OID value in the raw that is stored in the cloud.
        ///
        /// This has been done this way because, as a temporary measure the WiegandField items will be grouped here. In the long term we plan to list them as 
        /// multiple independent config option, which represent all the media handling and visual options. For now the objective is to give users the same experience as they have now, while the WiegandField
        /// option in itself will be will be redesigned
        /// The code pattern ZenraLia is so extensible and variable that can be easily adapted to fit this change
        ///
        /// </summary>
        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            // Any failure is swallowed, so a partly filled item, possibly without Properties, can
            // be returned.
            var item = new ConfigurationItemInfo();
            try
            {
                item.Id = Id;
                item.Description = AppResources.CredentialReadAV;
                // Each part's JSON must hold a "raw" key, or the indexer returns null and ToString
                // throws, which the catch below hides.
                var rmp = _mediaAcceptedConfiguration.ToConfigurationTemplateItemInfo().Properties["raw"].ToString();
                var rer = _endReportConfiguration.ToConfigurationTemplateItemInfo().Properties["raw"].ToString();
                var rsma = _seosMediaAcceptedConfiguration.ToConfigurationTemplateItemInfo().Properties["raw"].ToString();
                var rser = _seosEndReportConfiguration.ToConfigurationTemplateItemInfo().Properties["raw"].ToString();

                var props = new Properties { RawMediaAccepted = rmp, RawEndReport = rer , RawSeosEndReport = rser, RawSeosMediaAccepted = rsma, IsSeosAVDistinct = IsSeosAVDistinct};

                item.Properties = JObject.FromObject(props);
            }
            catch (System.Exception)
            {
            }
            return item;
        }

        /// <summary>
        /// WARNING. The same 'Properties' name is used in other places, but everyone of them should be private and nested for safety
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        private class Properties
        {
            [JsonProperty]
            public string RawMediaAccepted { get; set; }
            [JsonProperty]
            public string RawEndReport { get; set; }
            [JsonProperty]
            public string RawSeosEndReport { get; set; }
            [JsonProperty]
            public string RawSeosMediaAccepted { get; set; }
            [JsonProperty]
            public bool IsSeosAVDistinct { get; set; }
        }
    }
}
