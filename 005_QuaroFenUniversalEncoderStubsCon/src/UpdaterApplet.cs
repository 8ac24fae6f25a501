namespace QuaroFen.UniversalEncoder.Stubs.ConfigCardProgrammer
{
    /// <summary>
    /// Provides the constants of the 'Updater applet'
    /// which is loaded on configuration card.
    /// </summary>

    public class UpdaterApplet
    {
        /// <summary>
        /// Class byte placed in every command header sent to the updater applet.
        /// </summary>
        public const byte CLA = (byte)0xA0;
        /// <summary>
        /// Hex text for the AES-128 OMAC security model, kept as a string rather than bytes.
        /// </summary>
        public const string SecurityModel_AES_128_OMAC = "0101";

        public class INS
        {
            /// <summary>
            /// Get Info Command INS
            /// </summary>
            public const byte GetInfo = 0x10;

            /// <summary>
            /// Get Data Command INS
            /// </summary>
            public const byte GetData = 0xCA;

            /// <summary>
            /// Get Certificate Command INS
            /// </summary> 
            public const byte GetCat = 0xCB;

            /// <summary>
            /// Get Binary Command INS
            /// </summary>
            public const byte GetBin = 0xCC;

            /// <summary>
            /// Put Data Command INS. Used for sending configuration parameters to card
            /// </summary>
            public const byte PutData = 0xDA;

            /// <summary>
            /// Get Response Command INS
            /// </summary>
            public const byte GetResponse = 0xC0;

            /// <summary>
            /// Get Available Memory Command INS
            /// </summary>
            public const byte GetAvailableMemory = 0xCD;

            /// <summary>
            /// Get Validation Status Command INS
            /// </summary>
            public const byte GetValidationMessage = 0xCE;

            /// <summary>
            /// Get Assembly Data Command INS
            /// </summary>
            public const byte GetAssemblyData = 0xCF;

            /// <summary>
            /// Command to support loading of new Assembly.
            /// Contains the new/updated AssemblyName
            /// </summary>
            public const byte GetAssemblyName = 0xD0;

            /// <summary>
            /// Command to support loading of new Assembly.
            /// </summary>
            public const byte GetAssemblySig = 0xD1;
        }

        /// <summary>
        /// Additional parameter for the Get commands and Put Command. 
        /// Used to specify the type of parameter to be sent from the PC to 
        /// card or to fetch the paramter from the card.
        /// </summary>
        public class ParameterCodes
        {
            public const byte Firmware = 0x01;
            public const byte FirmwareOffsets = 0x02;
            public const byte Oid = 0x03;
            public const byte EngineId = 0x04;
            public const byte Username = 0x05;
            public const byte MasterAuthKey = 0x06;
            public const byte MasterPrivKey = 0x07;
            public const byte KeyData = 0x08;
            public const byte Diversifier = 0x09;

            /// <summary>
            /// Codes jump from 0x09 to 0x10, so these are not one continuous run; new codes must
            /// not reuse an existing value.
            /// </summary>
            public const byte EnableDiversifier = 0x10;
            public const byte NewDiversifier = 0x11;
            /// <summary>
            /// Old and new ICE numbers travel as separate parameters so the card holds both during
            /// a key roll.
            /// </summary>
            public const byte OldIceNumber = 0x12;
            public const byte NewIceNumber = 0x13;
            /// <summary>
            /// New master keys are sent apart from the current ones under 0x06 and 0x07, so both
            /// sets stay distinct.
            /// </summary>
            public const byte NewMasterAuthKey = 0x14;
            public const byte NewMasterPrivKey = 0x15;
            public const byte SamAuthKey = 0x16;
            public const byte SamPrivKey = 0x17;
            /// <summary>
            /// Purge and Reinitialize are parameter codes, not INS bytes, so they go through the
            /// same Put Data path.
            /// </summary>
            public const byte Purge = 0x18;
            public const byte Reinitialize = 0x19;
            public const byte LoadJcopTransportKey = 0x20;

            /// <summary>
            /// Used for loading new Assembly.
            /// Used when sending the assembly data
            /// </summary>
            public const byte LoadAssembly = 0x21;

            /// <summary>
            /// Used for loading new Assembly.
            /// Used for sending the AssemblyName
            /// </summary>
            public const byte LoadAssemblyName = 0x22;

            /// <summary>
            /// Used for loading new Assembly.
            /// Used for sending signed Assembly MetaData.
            /// </summary>
            public const byte LoadAssemblySig = 0x23;

            /// <summary>
            /// Used for loading new Assembly
            /// Used for sending the appdomainname to be created after successful load.
            /// </summary>
            public const byte LoadAppDomainName = 0x24;

            /// <summary>
            /// Used for identifying the version of the SAM.
            /// </summary>
            public const byte SessionSamVersion = 0x25;
        }
    }
}
