// Part of the stand-in for a card reader (a device): the reader's own state, read from its settings
// file (JSON): SAM and core versions, board, serial number, I2C modules, configuration items, key
// check values and the assemblies loaded in its interpreter.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Reader
{
    [DataContract]
    public class ReaderSettings
    {
        /// <summary>Bluetooth address, e.g. "00:17:7A:01:5A:01".</summary>
        [DataMember(Name = "address")] public string Address { get; set; }
        /// <summary>Advertised name while configuration item 030107030A04 (BLE device name) is empty.</summary>
        [DataMember(Name = "name")] public string Name { get; set; }
        [DataMember(Name = "rssi")] public int Rssi { get; set; } = -60;
        [DataMember(Name = "sam")] public SamSettings Sam { get; set; }
        [DataMember(Name = "core")] public CoreSettings Core { get; set; }
        /// <summary>Version text of the LF (SDR) front end, e.g. "1.4"; absent when empty.</summary>
        [DataMember(Name = "lfVersion")] public string LfVersion { get; set; }
        /// <summary>Version text of the keypad, e.g. "2.1"; absent when empty.</summary>
        [DataMember(Name = "keypadVersion")] public string KeypadVersion { get; set; }
        [DataMember(Name = "modules")] public List<ModuleSettings> Modules { get; set; }
        [DataMember(Name = "configurationItems")] public List<ItemSettings> ConfigurationItems { get; set; }
        /// <summary>Key items: only their check values can be read.</summary>
        [DataMember(Name = "keys")] public List<ItemSettings> Keys { get; set; }
        [DataMember(Name = "interpreter")] public InterpreterSettings Interpreter { get; set; }

        public static ReaderSettings Load(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                var serializer = new DataContractJsonSerializer(typeof(ReaderSettings));
                var settings = (ReaderSettings)serializer.ReadObject(stream);
                settings.Modules = settings.Modules ?? new List<ModuleSettings>();
                settings.ConfigurationItems = settings.ConfigurationItems ?? new List<ItemSettings>();
                settings.Keys = settings.Keys ?? new List<ItemSettings>();
                settings.Interpreter = settings.Interpreter ?? new InterpreterSettings();
                settings.Interpreter.Assemblies = settings.Interpreter.Assemblies ?? new List<AssemblySettings>();
                return settings;
            }
        }
    }

    [DataContract]
    public class SamSettings
    {
        /// <summary>Version bytes as hex, first byte major, second minor (e.g. "0A02").</summary>
        [DataMember(Name = "version")] public string Version { get; set; }
        /// <summary>SamCPUType value.</summary>
        [DataMember(Name = "cpuType")] public int CpuType { get; set; }
        [DataMember(Name = "firmwareId")] public string FirmwareId { get; set; }
        /// <summary>SAM serial number as hex; the SNMP engine ID derives from it.</summary>
        [DataMember(Name = "serialNumber")] public string SerialNumber { get; set; }
    }

    [DataContract]
    public class CoreSettings
    {
        [DataMember(Name = "version")] public string Version { get; set; }
        /// <summary>CoreCPUType member name.</summary>
        [DataMember(Name = "cpuType")] public string CpuType { get; set; }
        /// <summary>CoreBoardType member name.</summary>
        [DataMember(Name = "boardType")] public string BoardType { get; set; }
        /// <summary>CoreBoardRev member name.</summary>
        [DataMember(Name = "boardRev")] public string BoardRev { get; set; }
        [DataMember(Name = "firmwareId")] public string FirmwareId { get; set; }
    }

    /// <summary>A module on the reader's I2C bus, reached through a routed I2C command.</summary>
    [DataContract]
    public class ModuleSettings
    {
        /// <summary>NodeID member name of the module (e.g. SecurityAndCommunication, SmartModule, OsdpModule).</summary>
        [DataMember(Name = "node")] public string Node { get; set; }
        /// <summary>ModuleI2CAddress member name of its bus address.</summary>
        [DataMember(Name = "i2cAddress")] public string I2CAddress { get; set; }
        /// <summary>Version bytes as hex: major, minor, then the module's build text if it reports one.</summary>
        [DataMember(Name = "version")] public string Version { get; set; }
        /// <summary>BLEFrontEndCPUType member name, for a BLE front end.</summary>
        [DataMember(Name = "cpuType")] public string CpuType { get; set; }
        /// <summary>RAM size in kB as hex, for a BLE front end.</summary>
        [DataMember(Name = "ramSizeKb")] public string RamSizeKb { get; set; }
    }

    [DataContract]
    public class ItemSettings
    {
        /// <summary>OID contents as hex, e.g. "0301070109".</summary>
        [DataMember(Name = "oid")] public string Oid { get; set; }
        [DataMember(Name = "value")] public string Value { get; set; }
        /// <summary>Key check value as hex; computed from the value when absent.</summary>
        [DataMember(Name = "kcv")] public string Kcv { get; set; }
        /// <summary>Readable as text: the value is given in "text" instead of "value".</summary>
        [DataMember(Name = "text")] public string Text { get; set; }

        internal string ValueHex
        {
            get
            {
                if (Text != null)
                    return QuaroFen.Util.ByteArrayToHexString(Encoding.UTF8.GetBytes(Text));
                return Value ?? string.Empty;
            }
        }
    }

    [DataContract]
    public class InterpreterSettings
    {
        [DataMember(Name = "totalSlots")] public int TotalSlots { get; set; } = 16;
        [DataMember(Name = "totalMemory")] public long TotalMemory { get; set; } = 262144;
        [DataMember(Name = "assemblies")] public List<AssemblySettings> Assemblies { get; set; }
    }

    [DataContract]
    public class AssemblySettings
    {
        [DataMember(Name = "name")] public string Name { get; set; }
        [DataMember(Name = "hiveCode")] public long HiveCode { get; set; }
        [DataMember(Name = "size")] public long Size { get; set; }
        /// <summary>Version bytes as hex.</summary>
        [DataMember(Name = "version")] public string Version { get; set; }
    }
}
