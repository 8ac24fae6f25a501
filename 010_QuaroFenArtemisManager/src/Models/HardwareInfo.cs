/*
 * Records the reader's hardware feature states, BLE module settings and identity strings for JSON.
 * Opt-in serialization writes only members marked JsonProperty. Each enum goes through
 * StringEnumConverter, so it appears by name rather than by number. Version is a fixed 1 with no
 * setter, so deserialized input cannot change it.
 */
using System;
using QuaroFen.ArtemisManager.Services;
using Newtonsoft.Json;
using QuaroFen.Asn1.Messaging.Artemis;
using Newtonsoft.Json.Converters;

namespace QuaroFen.ArtemisManager.Models
{    
    [JsonObject(MemberSerialization.OptIn)]
    public class HardwareInfo
    {
        /// <summary>
        /// Json serialization version
        /// </summary>
        [JsonProperty]
        public int Version { get { return 1; } }
        
        /// <summary>
        /// Every FeatureState property from here to BLE follows the same pattern: one enum value
        /// per hardware feature, written by name.
        /// </summary>
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState LF { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState Keypad { get; set; }
 
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState SmartModule { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState SideCar { get; set; }
        
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState OSDP { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState OemPinger { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState UHF { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState LCD { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState Bio { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState Contact { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState Lm3532 { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState Sound { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState MagStripe { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState BLE { get; set; }

        /// <summary>
        /// BLEI2CAddress and BLECPUType use nested EnumType enums and are also written by name.
        /// </summary>
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public ModuleI2CAddress.EnumType BLEI2CAddress { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public BLEFrontEndCPUType.EnumType BLECPUType { get; set; }

        /// <summary>
        /// CoreBoardInfo has no JsonProperty, so under opt-in it is kept in memory but left out of
        /// the JSON.
        /// </summary>
        public CoreBoardInfo CoreBoardInfo { get; set; }

        /// <summary>
        /// Signo Soft Charging License
        /// </summary>
        [JsonProperty]
        public string SoftChargingLicense { get; set; }

        /// <summary>
        /// ReaderUUID and BluetoothSmart are plain strings, written as given.
        /// </summary>
        [JsonProperty]
        public string ReaderUUID { get; set; }

        [JsonProperty]
        public string BluetoothSmart { get; set; }
    }
}
