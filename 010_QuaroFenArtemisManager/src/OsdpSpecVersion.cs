using System;
namespace QuaroFen.ArtemisManager
{
    /// <summary>
    /// OSDP Protocol Version
    /// </summary>
    public enum OSDPSpecVersion : byte
    {
        /// <summary>
        /// Values match the protocol version numbers.
        /// </summary>
        V1 = 1, // Default
        V2 = 2,
        Version1 = V1,
        Version2 = V2,
    }
}
