using System;

namespace QuaroFen.Smartcard.CardEdge.Artemis.Interpreter
{
    /// <summary>
    /// A .NET assembly for the SAM's interpreter: its identity, its signed body (Hive: a 4-byte
    /// big-endian body length, the body, then the signature) and what it depends on.
    /// </summary>
    [Serializable]
    public class AssemblyInfo
    {
        public string AssemblyName { get; set; }
        public Version Version { get; set; }
        public AssemblyType Type { get; set; }
        public string AppDomainName { get; set; }
        public string HiveCode { get; set; }
        public uint CheckSum { get; set; }
        public string PublicKeyToken { get; set; }
        public string KeyReferenceOid { get; set; }
        public string[] DependsOnList { get; set; }
        public byte[] Hive { get; set; }
        public byte[] Win32DebugMetadata { get; set; }
    }
}
