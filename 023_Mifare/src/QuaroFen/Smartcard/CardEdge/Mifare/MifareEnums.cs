using System;

namespace QuaroFen.Smartcard.CardEdge.Mifare
{
    /// <summary>
    /// Layouts of a sector.
    /// </summary>
    public enum SectorType
    {
        Standard_4Blocks,
        Standard_16Blocks,
        Ultralight_48Blocks
    }

    /// <summary>
    /// Kinds of block.
    /// </summary>
    public enum BlockType
    {
        Standard16BytesDataBlock,
        Standard16BytesTrailerBlock,
        Ultralight4BytesDataBlock
    }

    /// <summary>
    /// Versions of the MIFARE Application Directory.
    /// </summary>
    public enum MadVersion
    {
        MAD_V1 = 1,
        MAD_V2 = 2,
        MAD_V3 = 3
    }

    /// <summary>
    /// General purpose byte of the MAD sector trailer: DA, MA and the MAD version.
    /// </summary>
    [Flags]
    public enum ConfigurationFlags : byte
    {
        MADVersion1 = 0x01,
        MADVersion2 = 0x02,
        MultipleApplication = 0x40,
        MADAvailable = 0x80
    }

    /// <summary>
    /// Access condition of a data block, valued C1 C2 C3 (C1 the high bit).
    /// </summary>
    public enum DataBlockAccessCondition : byte
    {
        /// <summary>Read, write, increment, decrement with key A or B (transport configuration).</summary>
        ReadWriteIncrementDecrementKeyAorB = 0,
        /// <summary>Read and decrement with key A or B (value block).</summary>
        ReadDecrementKeyAorB = 1,
        /// <summary>Read with key A or B, never written.</summary>
        ReadKeyAorB = 2,
        /// <summary>Read and write with key B.</summary>
        ReadWriteKeyB = 3,
        /// <summary>Read with key A or B, write with key B.</summary>
        ReadKeyAorBWriteKeyB = 4,
        /// <summary>Read with key B.</summary>
        ReadKeyB = 5,
        /// <summary>Read with key A or B, write and increment with key B, decrement with key A or B (value block).</summary>
        ReadKeyAorBWriteIncrementKeyB = 6,
        /// <summary>Never read nor written.</summary>
        NeverAccessible = 7
    }

    /// <summary>
    /// Access condition of a sector trailer, valued C1 C2 C3 (C1 the high bit).
    /// </summary>
    public enum TrailerBlockAccessCondition : byte
    {
        /// <summary>Keys written with key A, access bits read with key A, key B readable.</summary>
        WriteKeysKeyA = 0,
        /// <summary>Keys and access bits written with key A, key B readable (transport configuration).</summary>
        WriteKeysAndAccessBitsKeyA = 1,
        /// <summary>Nothing written, access bits and key B read with key A.</summary>
        ReadOnlyKeyA = 2,
        /// <summary>Keys and access bits written with key B.</summary>
        WriteKeysAndAccessBitsKeyB = 3,
        /// <summary>Keys written with key B.</summary>
        WriteKeysKeyB = 4,
        /// <summary>Access bits written with key B.</summary>
        WriteAccessBitsKeyB = 5,
        /// <summary>Nothing written, access bits read with key A or B.</summary>
        ReadOnly = 6,
        /// <summary>Nothing written, access bits read with key A or B.</summary>
        ReadOnlyKeyAorB = 7
    }

    /// <summary>
    /// The three access bits C1 (Bit2), C2 (Bit1) and C3 (Bit0) of one block.
    /// </summary>
    public struct AccessBits
    {
        public bool Bit0;
        public bool Bit1;
        public bool Bit2;

        private static AccessBits FromValue(byte value)
        {
            AccessBits bits;
            bits.Bit0 = (value & 0x01) != 0;
            bits.Bit1 = (value & 0x02) != 0;
            bits.Bit2 = (value & 0x04) != 0;
            return bits;
        }

        public static AccessBits FromCondition(DataBlockAccessCondition condition)
        {
            return FromValue((byte)condition);
        }

        public static AccessBits FromCondition(TrailerBlockAccessCondition condition)
        {
            return FromValue((byte)condition);
        }
    }

    /// <summary>
    /// Initialisation of the MIFARE Plus IV: zero, or built from the counters for a command or a response.
    /// </summary>
    public enum MifarePlusCryptoInit
    {
        IVBUFFER_CLEAR,
        IVBUFFER_COMMAND,
        IVBUFFER_RESPONSE
    }
}
