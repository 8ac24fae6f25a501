/*
 * Holds default identifier, firmware OID and key values as hex strings, ready to concatenate into
 * hex command data.
 */
using System;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware
{
    class FirmwareConstants
    {
        public const String DefaultEngineId = "2B0601040181E438010103050C01";
        public const String DefaultUsername = "2B0601040181E438010104080C";
        public const String DefaultFirmwareOid = "03010100";
        public const String DefaultKey = "00000000000000000000000000000000";
        
    }
}
