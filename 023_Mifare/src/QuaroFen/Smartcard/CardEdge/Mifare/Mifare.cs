/*
 * Models a Mifare card's memory as a Chip made of Sector objects, which hold Block byte arrays. It
 * also builds and parses the MAD directory that maps sectors to 16-bit application IDs. Chip's
 * constructor lays out sectors for each card type, chaining each sector's first absolute block
 * number from the one before, so an absolute block address can be mapped back to a sector and an
 * offset. MAD and MADWriter both produce directory bytes with the same CRC-8 routine, and MAD also
 * emits a trailer block with keys and access bytes. MADReader takes sector 0 as four raw blocks,
 * reads the info byte in its trailer and builds a sector-to-AID table, which three more directory
 * blocks can extend.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace QuaroFen.Smartcard.CardEdge.Mifare
{
    #region Mifare classes

    /// <summary>
    /// Base for all card blocks. A block's bytes live in one array whose length is fixed by the
    /// constructor's BlockType until Data replaces it.
    /// </summary>
    public abstract class Block
    {
        protected byte[] blockData;

        public Block(BlockType type)
        {
            // Standard data and trailer blocks get 16 bytes and Ultralight blocks get 4. Any other
            // type leaves blockData null until Data is set, and until then Size throws.
            switch (type)
            {
                case BlockType.Standard16BytesDataBlock: blockData = new byte[16]; break;
                case BlockType.Standard16BytesTrailerBlock: blockData = new byte[16]; break;
                case BlockType.Ultralight4BytesDataBlock: blockData = new byte[4]; break;
            }
        }

        public override string ToString()
        {
            return "blockData = " + Util.ByteArrayToHexString(blockData);
        }

        #region Properties
        /// <summary>
        /// The setter stores the caller's array itself, so later changes to that array show through
        /// Data, and Size reports the new array's length.
        /// </summary>
        public byte[] Data
        {
            get { return blockData; }
            set { blockData = value; }
        }

        public int Size
        {
            get { return blockData.Length; }
        }
        #endregion
    }

    /// <summary>
    /// Holds sectors in order in an untyped list. Each sector knows its first absolute block
    /// number, which AddSector(SectorType) derives from the previous sector.
    /// </summary>
    public class Chip
    {
        #region ctor

        ArrayList chip;
        MifareType mifareType = MifareType.Unknown;

        /// <summary>
        /// Starts with no sectors. Sectors must then be added through AddSector(Sector), which
        /// keeps whatever start address each sector already has.
        /// </summary>
        public Chip()
        {
            chip = new ArrayList(1);
        }

        public Chip(MifareType type)
        {
            mifareType = type;

            // Each case appends sectors in order through the private AddSector, so absolute block
            // numbers run on without gaps. The 4K and Plus layouts add 32 sectors of the 4-block
            // type, then 8 of the 16-block type. Unknown types get a single 4-block sector.
            switch (mifareType)
            {
                case MifareType.Mifare_Mini:
                    chip = new ArrayList();
                    for (int i = 0; i < 5; i++) AddSector(SectorType.Standard_4Blocks);
                    break;

                case MifareType.Mifare_1K:
                case MifareType.Mifare_1K_IFX:
                    chip = new ArrayList();
                    for (int i = 0; i < 16; i++) AddSector(SectorType.Standard_4Blocks);
                    break;

                case MifareType.Mifare_2K:
                    chip = new ArrayList();
                    for (int i = 0; i < 32; i++) AddSector(SectorType.Standard_4Blocks);
                    break;


                case MifareType.Mifare_4K:
                case MifareType.Mifare_Plus_X:
                case MifareType.Mifare_Plus_S:
                    chip = new ArrayList();
                    for (int i = 0; i < 32; i++) AddSector(SectorType.Standard_4Blocks);
                    for (int i = 0; i < 8; i++) AddSector(SectorType.Standard_16Blocks);
                    break;

                case MifareType.Mifare_Ultralight:
                    chip = new ArrayList();
                    for (int i = 0; i < 1; i++) AddSector(SectorType.Ultralight_48Blocks);
                    break;

                default:
                    chip = new ArrayList();
                    for (int i = 0; i < 1; i++) AddSector(SectorType.Standard_4Blocks);
                    break;
            }
        }
        #endregion

        public override string ToString() { return mifareType.ToString(); }

        #region API

        public MifareType Type() { return mifareType; }

        /// <summary>
        /// Appends the sector as given without recomputing its start address. For address lookups
        /// to stay right, the sector's FirstBlockAbsoluteAddress must follow on from the last
        /// sector's.
        /// </summary>
        public void AddSector(Sector sector)
        {
            chip.Add(sector);
        }
        #endregion

        #region Properties
        public int SectorCount
        {
            get { return chip.Count; }
        }

        public Sector this[int i]
        {
            get { return (Sector)chip[i]; }
        }

        /// <summary>
        /// Scans sectors from the first and takes the first one whose range [first, first +
        /// BlocksCount) holds the address. For example, a sector starting at 128 with 16 blocks
        /// turns address 130 into that sector's index and relative block 2. An address that no
        /// sector covers, such as a negative one or one past the end, throws.
        /// </summary>
        public void GetSectorAndRelativeBlock(int absoluteBlockAddress, out int absoluteSectorAddress, out int relativeBlockAddress)
        {
            absoluteSectorAddress = 0;
            relativeBlockAddress = 0;

            for (int i = 0; i < chip.Count; i++)
            {
                if (((Sector)chip[i]).FirstBlockAbsoluteAddress <= absoluteBlockAddress && ((Sector)chip[i]).FirstBlockAbsoluteAddress + ((Sector)chip[i]).BlocksCount > absoluteBlockAddress)
                {
                    absoluteSectorAddress = i;
                    relativeBlockAddress = absoluteBlockAddress - ((Sector)chip[i]).FirstBlockAbsoluteAddress;
                    return;
                }
            }

            throw new Exception("Block not found");
        }

        /// <summary>
        /// Resolves the sector through GetSectorAndRelativeBlock, so it throws on the same
        /// uncovered addresses, then reads that block's Size.
        /// </summary>
        public int GetBlockSize(int absoluteblockAddress)
        {
            int absSectorAddress, relBlockAddress;
            GetSectorAndRelativeBlock(absoluteblockAddress, out absSectorAddress, out relBlockAddress);
            Sector sector = (Sector)chip[absSectorAddress];
            return sector[relBlockAddress].Size;
        }

        /// <summary>
        /// Sums the sizes the sectors report; an empty chip gives 0.
        /// </summary>
        public int Size
        {
            get
            {
                int size = 0;

                foreach (Sector sector in chip)
                {
                    size += sector.Size;
                }

                return size;
            }
        }
        #endregion

        #region Methods
        private void AddSector(SectorType type)
        {
            // The first sector starts at 0, and each later one starts right after the last. If the
            // last sector starts at 4 and has 4 blocks, the next starts at 8.
            int firstBlockAbsoluteAddress = 0;
            if (chip.Count > 0)
            {
                firstBlockAbsoluteAddress = ((Sector)chip[chip.Count - 1]).FirstBlockAbsoluteAddress + ((Sector)chip[chip.Count - 1]).BlocksCount;
            }

            chip.Add(new Sector(type, firstBlockAbsoluteAddress));
        }

        #endregion
    }

    /// <summary>
    /// Encodes a MAD directory and its trailer block from AIDs and keys, which are set through
    /// write-only properties.
    /// </summary>
    public class MAD
    {
        private MadVersion madVer;
        private int sector;
        private List<UInt16> m_AID;
        private byte[] m_KeyA;
        private byte[] m_KeyB;
        /// <summary>
        /// Seed for MADCRC8. Changing it through InitCRC changes the checksum byte that GetEncoded
        /// writes.
        /// </summary>
        private byte initCrc = 0xC7;


        public MAD(MadVersion version, int sector)
        {
            madVer = version;
            this.sector = sector;

            if (sector == 16 && version != MadVersion.MAD_V2)
            {
                throw new System.ArgumentException("MAD_V1 is only used with sector 16");
            }
        }

        public byte InitCRC { set { initCrc = value; } }
        public List<UInt16> AID { set { m_AID = value; } }
        public byte[] KeyA { set { m_KeyA = value; } }
        public byte[] KeyB { set { m_KeyB = value; } }

        /// <summary>
        /// CRC-8 over data[offset .. offset+byteLen), MSB first, with polynomial 0x1D. Each byte is
        /// XORed into the register, then it is shifted left eight times, XORing in 0x1D whenever
        /// the bit shifted out was set. A byteLen of 0 returns initVal unchanged.
        /// </summary>
        private byte MADCRC8(byte initVal, byte[] data, int offset, int byteLen)
        {
            byte crc = initVal;

            for (int k = 0; k < byteLen; ++k)
            {
                crc ^= data[offset + k];

                for (sbyte i = 7; i >= 0; --i)
                {
                    byte tmp = (byte)(crc & 0x80);

                    crc <<= 1;

                    if (tmp != 0x00)
                    {
                        crc ^= 0x1D;
                    }
                }

            }

            return crc;
        }

        /// <summary>
        /// KeyB and AID must be set before this is called, and KeyB can be at most 6 bytes so it
        /// fits trailer bytes 10-15. A missing KeyA is replaced by a default that stays stored for
        /// later calls.
        /// </summary>
        public byte[] GetEncoded(int forMadVersion)
        {
            if (madVer == MadVersion.MAD_V3)
            {
                throw new NotSupportedException("cannot encode for V3");
            }

            if (m_KeyA == null)
            {
                m_KeyA = new byte[] { 0xA0, 0xA1, 0xA2, 0xA3, 0xA4, 0xA5 };
            }

            // Trailer layout: KeyA at bytes 0-5, three access bytes at 6-8, the info byte at 9 and
            // KeyB at 10-15.
            byte[] block0 = new byte[16];
            Array.Copy(m_KeyA, 0, block0, 0, m_KeyA.Length);
            block0[6] = 0x78;
            block0[7] = 0x77;
            block0[8] = 0x88;

            byte[] madBlocks = null;
            // MAD_V2 output is 64 bytes: three directory blocks, then the trailer at offset 48.
            // The CRC in byte 0 covers bytes 1-47.
            if (madVer == MadVersion.MAD_V2)
            {
                // reserved = 0; ( multi application card )
                block0[9] = 0x00;
                Array.Copy(m_KeyB, 0, block0, 10, m_KeyB.Length);

                madBlocks = new byte[64];

                // AID entries start at byte 2, two bytes each, high byte first. For example,
                // 0x1234 puts 0x12 at byte 2 and 0x34 at byte 3.
                int offset = 2;
                foreach (UInt16 aid in m_AID)
                {
                    madBlocks[offset] = (byte)((aid >> 8) & 0xFF);
                    madBlocks[offset + 1] = (byte)(aid & 0xFF);
                    offset += 2;
                }
                Array.Copy(block0, 0, madBlocks, 48, block0.Length);
                // Computed last so that it covers both the AIDs and the copied trailer bytes
                // within the 47-byte range.
                madBlocks[0] = MADCRC8(initCrc, madBlocks, 1, 47);
            }
            else
            {
                //DA = 1;
                block0[9] = (byte)(0x80 | (forMadVersion & 0x03));
                Array.Copy(m_KeyB, 0, block0, 10, m_KeyB.Length);

                // Other versions produce 48 bytes: two directory blocks, then the trailer at
                // offset 32, with the CRC in byte 0 covering bytes 1-31. The info byte set above
                // carries bit 7 plus the low two bits of forMadVersion, so a value of 1 gives
                // 0x81.
                madBlocks = new byte[48];
                madBlocks[1] = 0x01;   //= GPB

                int offset = 2;
                foreach (UInt16 aid in m_AID)
                {
                    madBlocks[offset] = (byte)((aid >> 8) & 0xFF);
                    madBlocks[offset + 1] = (byte)(aid & 0xFF);
                    offset += 2;
                }
                Array.Copy(block0, 0, madBlocks, 32, block0.Length);
                madBlocks[0] = MADCRC8(initCrc, madBlocks, 1, 31);
            }

            return madBlocks;
        }
    }

    /// <summary>
    /// Parses sector 0 as four raw 16-byte blocks with the trailer last, and turns the directory
    /// entries into a map from sector number to AID.
    /// </summary>
    public class MADReader
    {
        List<byte[]> blocks;
        Dictionary<int, int> aidInfo;

        /// <summary>
        /// Keeps the caller's list itself, so AddMAD2Blocks appends to that same list. The table is
        /// built right away and stays empty when the info byte does not mark a MAD.
        /// </summary>
        public MADReader(int sectorNumber, List<byte[]> blocks)
        {
            Guard.NullArgument(blocks, "blocks");
            Guard.Against<ArgumentException>(blocks.Count != 4, "block[] must have a length of 4");
            Guard.Against<ArgumentException>(sectorNumber != 0, "Only valid for sector 0!");

            this.blocks = blocks;
            aidInfo = new Dictionary<int, int>();
            InitMADInfo();
        }

        /// <summary>
        /// Appends the three data blocks of the V2 directory as blocks 4-6 and adds sector entries
        /// 17-39, after the sector 0 entries 1-15.
        /// </summary>
        public void AddMAD2Blocks(List<byte[]> blocks)
        {
            Guard.NullArgument(blocks, "blocks");
            Guard.Against<ArgumentException>(blocks.Count != 3, "block[] must have a length of 3");

            this.blocks.Add(blocks[0]);
            this.blocks.Add(blocks[1]);
            this.blocks.Add(blocks[2]);

            // Dictionary.Add throws on a repeated key, so on a MAD card a second call throws
            // ArgumentException.
            InitMAD2Info();
        }

        /// <summary>
        /// Bit 7 of the trailer's info byte (byte 9 of block 3) marks a MAD.
        /// </summary>
        public bool IsMAD
        {
            get
            {
                byte b = blocks[3][9];
                return (b & 0x80) == 0x80 ? true : false;

            }
        }

        /// <summary>
        /// Only bit 0 of the info byte is tested: set gives MAD_V1 and clear gives MAD_V2.
        /// </summary>
        public MadVersion Version
        {
            get
            {
                byte b = blocks[3][9];

                if ((b & 0x01) == 0x01)
                {
                    return MadVersion.MAD_V1;
                }

                return MadVersion.MAD_V2;
            }
        }

        /// <summary>
        /// Throws when the info byte lacks bit 7; in that case the table is empty.
        /// </summary>
        public Dictionary<int, int> AIDInfo
        {
            get
            {
                if (!IsMAD)
                {
                    throw new InvalidOperationException("Card is not a MAD Card!");
                }

                return aidInfo;
            }
        }

        private void InitMADInfo()
        {
            if (IsMAD)
            {
                // Bytes 2-15 of block 1 and all of block 2 make 30 bytes. They are read as 15
                // two-byte values keyed as sectors 1-15.
                byte[] madInfo = new byte[30];
                Array.Copy(blocks[1], 2, madInfo, 0, 14);
                Array.Copy(blocks[2], 0, madInfo, 14, 16);

                int pos = 1;
                for (int i = 0; i < 30; i += 2)
                {
                    aidInfo.Add(pos, Util.GetUInt16(madInfo, i));
                    pos++;
                }
            }
        }

        private void InitMAD2Info()
        {
            if (IsMAD)
            {
                // Uses the same layout over the three added blocks: 46 bytes give 23 entries,
                // keyed as sectors 17-39.
                byte[] madInfo = new byte[46];
                Array.Copy(blocks[4], 2, madInfo, 0, 14);
                Array.Copy(blocks[5], 0, madInfo, 14, 16);
                Array.Copy(blocks[6], 0, madInfo, 30, 16);

                int pos = 17;
                for (int i = 0; i < 46; i += 2)
                {
                    aidInfo.Add(pos, Util.GetUInt16(madInfo, i));
                    pos++;
                }
            }
        }

        /// <summary>
        /// Does a linear scan of the table. It does not go through AIDInfo, so it returns an empty
        /// list rather than throwing when the card is not a MAD, and also when no sector holds the
        /// AID.
        /// </summary>
        public List<int> GetSectorNumbers(int aid)
        {
            List<int> list = new List<int>();
            foreach (KeyValuePair<int, int> kvp in aidInfo)
            {
                if (kvp.Value == aid)
                {
                    list.Add(kvp.Key);
                }
            }
            return list;
        }

        /// <summary>
        /// Passes the trailer's three access bytes (bytes 6-8) to MifareHelper. That returns the
        /// data block conditions and gives the trailer condition through tac.
        /// </summary>
        public DataBlockAccessCondition[] AnalyzeAccessConditions(out TrailerBlockAccessCondition tac)
        {
            byte[] ac = new byte[3];
            Array.Copy(blocks[3], 6, ac, 0, ac.Length);

            return MifareHelper.AnalyzeAccessConditions(ac, out tac);
        }
    }

    public partial class MADWriter
    {
        /// <summary>
        /// Directory data blocks without trailers: two for MAD_V1 and five for MAD_V2, where index
        /// 2 starts the second directory.
        /// </summary>
        List<byte[]> blocks;
        bool madAvailable;
        bool multiApp;

        MadVersion madVersion;

        /// <summary>
        /// Uses the caller's list as the working blocks, so AddAid and MADBlocks change it in
        /// place. Both flags start true.
        /// </summary>
        public MADWriter(MadVersion madVersion, List<byte[]> existingBlocks)
        {
            Guard.Against<ArgumentException>(madVersion != MadVersion.MAD_V1 && madVersion != MadVersion.MAD_V2, "MadVersion not valid!");
            Guard.NullArgument(existingBlocks, "existingBlocks");

            if (madVersion == MadVersion.MAD_V1)
            {
                Guard.Against<ArgumentException>(existingBlocks.Count != 2, "existing block[] must have a length of 2");
            }
            else if (madVersion == MadVersion.MAD_V2)
            {
                Guard.Against<ArgumentException>(existingBlocks.Count != 5, "existing block[] must have a length of 5");
            }

            this.madVersion = madVersion;
            multiApp = true;
            madAvailable = true;
            this.blocks = existingBlocks;
        }

        /// <summary>
        /// Starts from zeroed blocks: two for MAD_V1 or five for MAD_V2.
        /// </summary>
        public MADWriter(MadVersion madVersion)
        {
            Guard.Against<ArgumentException>(madVersion != MadVersion.MAD_V1 && madVersion != MadVersion.MAD_V2, "MadVersion not valid!");

            this.madVersion = madVersion;
            multiApp = true;
            madAvailable = true;

            blocks = new List<byte[]>();

            blocks.Add(new byte[16]);
            blocks.Add(new byte[16]);

            if (madVersion == MadVersion.MAD_V2)
            {
                blocks.Add(new byte[16]);
                blocks.Add(new byte[16]);
                blocks.Add(new byte[16]);
            }
        }

        /// <summary>
        /// Writes the AID as a 16-bit value in its sector's slot, with 8 slots per block. Sector 3
        /// goes to block 0 bytes 6-7, and sector 10 goes to block 1 bytes 4-5. The cast keeps only
        /// the low 16 bits of larger values.
        /// </summary>
        public void AddAid(int sectorNumber, int aid)
        {
            if (madVersion == MadVersion.MAD_V1)
            {
                Guard.Against<ArgumentException>(sectorNumber <= 0 || sectorNumber > 15,
                    "MADVersion V1, aid is not valid index!");
            }
            else if (madVersion == MadVersion.MAD_V2)
            {
                Guard.Against<ArgumentException>(sectorNumber <= 0 || sectorNumber > 39,
                    "MADVersion V2, aid is not valid index!");
            }

            if (sectorNumber <= 7)
            {
                Util.SetUInt16(blocks[0], sectorNumber * 2, (UInt16)aid);
            }
            else if (sectorNumber <= 15)
            {
                Util.SetUInt16(blocks[1], (sectorNumber - 8) * 2, (UInt16)aid);
            }
            else if (sectorNumber <= 23)
            {
                Util.SetUInt16(blocks[2], (sectorNumber - 16) * 2, (UInt16)aid);
            }
            else if (sectorNumber <= 31)
            {
                Util.SetUInt16(blocks[3], (sectorNumber - 24) * 2, (UInt16)aid);
            }
            else
            {
                Util.SetUInt16(blocks[4], (sectorNumber - 32) * 2, (UInt16)aid);
            }
        }

        /// <summary>
        /// Same CRC-8 as MAD.MADCRC8, made static here.
        /// </summary>
        private static byte MADCRC8(byte initVal, byte[] data, int offset, int byteLen)
        {
            byte crc = initVal;

            for (int k = 0; k < byteLen; ++k)
            {
                crc ^= data[offset + k];

                for (sbyte i = 7; i >= 0; --i)
                {
                    byte tmp = (byte)(crc & 0x80);

                    crc <<= 1;

                    if (tmp != 0x00)
                    {
                        crc ^= 0x1D;
                    }
                }
            }

            return crc;
        }

        /// <summary>
        /// Each read rewrites byte 0 of block 0 with a fresh CRC seeded with 0xC7, and for MAD_V2
        /// byte 0 of block 2 as well. It then returns the working list itself, so AIDs added later
        /// need another read to update the CRC.
        /// </summary>
        public List<byte[]> MADBlocks
        {
            get
            {
                // calculate CRC for MAD 1 and 2. one byte in block 0
                byte[] block = new byte[47];
                // The 47-byte buffer is shared between both directories. The first directory uses
                // only its first 31 bytes and skips its own CRC slot at block 0 byte 0.
                Array.Copy(blocks[0], 1, block, 0, 15);
                Array.Copy(blocks[1], 0, block, 15, 16);

                blocks[0][0] = MADCRC8(0xc7, block, 0, 31);

                if (madVersion == MadVersion.MAD_V2)
                {
                    // The second directory fills all 47 bytes from blocks 2-4, again skipping its
                    // own CRC byte.
                    Array.Copy(blocks[2], 1, block, 0, 15);
                    Array.Copy(blocks[3], 0, block, 15, 16);
                    Array.Copy(blocks[4], 0, block, 31, 16);

                    blocks[2][0] = MADCRC8(0xc7, block, 0, 47);
                }

                return blocks;
            }
        }



        /// <summary>
        /// Changes only the version; the number of working blocks the constructor created stays the
        /// same.
        /// </summary>
        public MadVersion Version
        {
            set { madVersion = value; }
        }

        public bool MultiApplication
        {
            set { multiApp = value; }
        }

        public bool MadAvailable
        {
            set { madAvailable = value; }
        }


        /// <summary>
        /// Rebuilds the flags from the current settings on each read. MAD_V2 sets MADVersion2 and
        /// any other version sets MADVersion1.
        /// </summary>
        public byte ConfigurationByte
        {
            get
            {
                ConfigurationFlags mf = 0;

                if (madAvailable)
                {
                    mf |= (ConfigurationFlags.MADAvailable);
                }

                if (multiApp)
                {
                    mf |= (ConfigurationFlags.MultipleApplication);
                }

                if (madVersion == MadVersion.MAD_V2)
                {
                    mf |= (ConfigurationFlags.MADVersion2);
                }
                else
                {
                    mf |= (ConfigurationFlags.MADVersion1);
                }

                return (byte)mf;
            }
        }
    }
    #endregion
}
