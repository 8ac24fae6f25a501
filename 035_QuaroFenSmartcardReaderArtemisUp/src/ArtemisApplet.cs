/*
 * Command constants for the Artemis updater applets. They supply the class byte, the instruction
 * codes, and the P1 values that select which record a PUT DATA carries. BaseInstaller combines CLA
 * with INS.PutData and a P1 value for every command it builds.
 */
using QuaroFen.Smartcard;
using QuaroFen.Smartcard.GlobalPlatform;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    public class ArtemisApplet
    {
        /// <summary>
        /// Proprietary class byte, placed on every CommandAPDU that BaseInstaller sends to an
        /// updater instance.
        /// </summary>
        public const byte CLA = 0xA0;
        public const string SecurityModel_AES_128_OMAC = "0101";

        public class INS
        {
            /// <summary>
            /// GetData and GetResponse use the ISO 7816-4 instruction codes CA and C0.
            /// </summary>
            public const byte GetInfo = 0x10;
            public const byte GetData = 0xCA;
            public const byte GetCat = 0xCB;
            public const byte GetBin = 0xCC;
            public const byte PutData = 0xDA;
            public const byte GetResponse = 0xC0;
            public const byte GetAvailableMemory = 0xCD;
            public const byte GetValidationMessage = 0xCE;
            public const byte GetAssemblyData = 0xCF;
            public const byte GetAssemblyName = 0xD0;
            public const byte GetAssemblySig = 0xD1;
        }

        /// <summary>
        /// P1 selects the target of a PUT DATA. Setup sends Purge with no data first, then
        /// Reinitialize carrying the InstallParams hex string. Any other value reaches the card
        /// through Send(record, p1, p2).
        /// </summary>
        public class P1
        {
            public const byte Firmware = 1;
            public const byte FirmwareOffsets = 2;
            public const byte Oid = 3;
            public const byte EngineId = 4;
            public const byte Username = 5;
            public const byte MasterAuthKey = 6;
            public const byte MasterPrivKey = 7;
            public const byte KeyData = 8;
            public const byte Diversifier = 9;
            public const byte EnableDiversifier = 16;
            public const byte NewDiversifier = 17;
            public const byte OldIceNumber = 18;
            public const byte NewIceNumber = 19;
            public const byte NewMasterAuthKey = 20;
            public const byte NewMasterPrivKey = 21;
            public const byte SamAuthKey = 22;
            public const byte SamPrivKey = 23;
            public const byte Purge = 24;
            public const byte Reinitialize = 25;
            public const byte LoadJcopTransportKey = 32;
            public const byte LoadAssembly = 33;
            public const byte LoadAssemblyName = 34;
            public const byte LoadAssemblySig = 35;
            public const byte LoadAppDomainName = 36;
            public const byte SessionSamVersion = 37;
        }
    }
}
