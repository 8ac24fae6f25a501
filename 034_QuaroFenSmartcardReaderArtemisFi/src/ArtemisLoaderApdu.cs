/*
 * Collects loader command pieces as constants: full command prefixes as hex strings, and nested
 * groups of class, instruction, parameter and tag values. Tags are two-character hex strings
 * rather than bytes, so they can be appended straight into hex command text.
 */
using System;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware
{
    class ArtemisLoaderApdu
    {
        public const String SelectAid = "00A40400";
        public const String ClearSection6 = "A0DA06000106";

        public class CLA
        {
            public const byte Loader   = 0xA0;
            public const byte Chained  = 0xB0;
        }

        public class INS
        {
            public const byte PutData  = 0xDA;
            public const byte GetData  = 0xCA;
        }

        public class P1
        {
            public const byte ExtendedMask      = 0x80;
            public const byte Null              = 0x00;
            public const byte LoadData          = 0x02;
            public const byte SetSessionAddress = 0x01;
        }

        public class P2
        {
            public const byte Null      = 0x00;
            public const byte Username  = 0x01;
            public const byte EngineId  = 0x02;
        }

        public class Tags
        {
            public const String SetCounters       = "08";
            public const String LoadData          = "02";
            public const String SetSessionAddress = "01";
        }
    }
}
