using System;
namespace QuaroFen.ArtemisManager
{
    /// <summary>
    /// Standard key set version. 
    /// 
    /// Version 1 was used in Artemis 1.0 - 1.1.1
    /// 
    /// Version 2 was use for Artemis 2.0 and beyond
    /// </summary>
    public enum StandardKeysetVersion : byte
    {
        /// <summary>
        /// Values equal the version numbers.
        /// </summary>
        V1 = 1,
        V2 = 2,
    }
}
