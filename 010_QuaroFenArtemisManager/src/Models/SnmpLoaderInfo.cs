/*
 * Holds a major and minor version number, taken either from the first two bytes of an array or
 * from a Version.
 */
using System;

namespace QuaroFen.ArtemisManager.Models
{
    public class SnmpLoaderInfo
    {
        public int Major { get; private set; }

        public int Minor { get; private set; }

        public SnmpLoaderInfo(byte[] info)
        {
            Major = info[0];
            Minor = info[1];
        }

        public SnmpLoaderInfo(Version version)
        {
            this.Major = version.Major;
            this.Minor = version.Minor;
        }
    }
}
