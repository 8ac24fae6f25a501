/*
 * Object model for a firmware update definition that Json.NET reads or writes. The root holds the
 * update file and release versions, device type, DCID, a list of firmware definitions and the
 * upgrade methods. UpgradeMethod splits into Infield and DC branches, and each branch holds a part
 * number, its revision and an ordered list of upgrade stages. Every class uses opt-in
 * serialization, so only members marked JsonProperty are read or written, and an unnamed
 * JsonProperty uses the member name as the JSON key.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class FirmwareDefinitionInfo
    {
        #region Properties 
        /// <summary>
        /// Stored as a double, so "1.10" and "1.1" in the JSON load as the same number; the string
        /// fields below keep version text exactly as written.
        /// </summary>
        [JsonProperty]
        public double UpdateFileVersion { get; set; }
        [JsonProperty]
        public String ReleaseVersion { get; set; }
        [JsonProperty]
        public string DeviceType { get; set; }

        [JsonProperty]
        public string DCID { get; set; }
				
        /// <summary>
        /// No default list is created here, so this stays null when the JSON lacks the key and
        /// callers must check it before iterating; UpgradeMethods behaves the same way.
        /// </summary>
        [JsonProperty]
        public List<FirmwareDefinition> FirmwareDefinitions { get; set; }
        [JsonProperty]
        public UpgradeMethod UpgradeMethods { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Parameterless constructor that lets Json.NET create the instance before it assigns the
        /// properties.
        /// </summary>
        public FirmwareDefinitionInfo()
        {
        }
        #endregion

        #region UpgradeMethod
        /// <summary>
        /// Groups the two upgrade paths; either branch is null when its key is absent from the
        /// JSON.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class UpgradeMethod
        {
            [JsonProperty]
            public Infield Infield { get; set; }
            [JsonProperty]
            public DC DC { get; set; }
        }
        #endregion

        #region FirmwareDefinition
        [JsonObject(MemberSerialization.OptIn)]
        public class FirmwareDefinition
        {
            #region JSON properties

            [JsonProperty]
            public String type { get; set; }
            [JsonProperty]
            public String version { get; set; }
            [JsonProperty]
            public String firmwareID { get; set; }
            [JsonProperty]
            public String cpuType { get; set; }

            /// <summary>
            /// SupportedTypes and AssemblyList are nested JSON arrays, and each AssemblyList entry
            /// carries only a name.
            /// </summary>
            [JsonProperty]
            public List<string> SupportedTypes { get; set; }

            [JsonProperty]
            public List<AssemblyList> AssemblyList { get; set; }
            #endregion
        }

        [JsonObject(MemberSerialization.OptIn)]
        public class AssemblyList
        {
            [JsonProperty]
            public String name { get; set; }
        }
        #endregion

        #region DC

        [JsonObject(MemberSerialization.OptIn)]
        public class DC
        {
            #region JSON properties
            [JsonProperty]
            public String AgilePartNumber { get; set; }

            [JsonProperty]
            public String AgilePartNumberRevsion { get; set; }

            [JsonProperty]
            public List<DCUpgradeStage> UpgradeStages { get; set; }
            #endregion
        }

        /// <summary>
        /// DCUpgradeStage and InfieldUpgradeStage have identical members but are separate types, so
        /// a stage from one branch cannot be added to the other branch's list.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class DCUpgradeStage
        {
            [JsonProperty]
            public String type { get; set; }

            /// <summary>
            /// CRC and filePath are kept as raw strings, so nothing in this model parses or checks
            /// them on load.
            /// </summary>
            [JsonProperty]
            public List<string> upgradeItems { get; set; }
            [JsonProperty]
            public String version { get; set; }
            [JsonProperty]
            public String CRC { get; set; }
            [JsonProperty]
            public String filePath { get; set; }
        }
        #endregion

        #region Infield

        [JsonObject(MemberSerialization.OptIn)]
        public class Infield
        {
            #region JSON properties
            [JsonProperty]
            public String AgilePartNumber { get; set; }

            [JsonProperty]
            public String AgilePartNumberRevsion { get; set; }

            [JsonProperty]
            public List<InfieldUpgradeStage> UpgradeStages { get; set; }
            #endregion
        }

        [JsonObject(MemberSerialization.OptIn)]
        public class InfieldUpgradeStage
        {
            [JsonProperty]
            public String type { get; set; }

            [JsonProperty]
            public List<string> upgradeItems { get; set; }
            [JsonProperty]
            public String version { get; set; }
            [JsonProperty]
            public String CRC { get; set; }
            [JsonProperty]
            public String filePath { get; set; }
        }
        #endregion
    }
}
