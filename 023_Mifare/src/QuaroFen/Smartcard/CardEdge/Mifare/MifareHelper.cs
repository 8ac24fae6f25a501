/*
 * Works out MIFARE memory layout and card type: it maps block addresses to sectors and sector
 * trailers, lists the sectors and block count for each chip type, picks a chip type from the SAK
 * byte or the ATS, and packs or unpacks the three access-condition bytes of a sector trailer. The
 * layout methods take the MifareType that DetermineChipType returns, and both assume sectors 0 to
 * 31 hold 4 blocks and any sector from 32 up holds 16. Every member is static, and the only shared
 * state is the two read-only 7-byte patterns that the ATS check compares against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Smartcard.Discovery;


namespace QuaroFen.Smartcard.CardEdge.Mifare
{
    public class MifareHelper
    {
        /// <summary>
        /// Patterns matched at the start of the ATS historical bytes to tell Plus X from Plus S;
        /// see DetermineChipType(byte[]).
        /// </summary>
        private static readonly byte[] ATQB_BASE_PLUS_X = new byte[] { 0xC1, 0x05, 0x2F, 0x2F, 0x01, 0xBC, 0xD6 };
        private static readonly byte[] ATQB_BASE_PLUS_S = new byte[] { 0xC1, 0x05, 0x2F, 0x2F, 0x00, 0x35, 0xC7 };

        /// <summary>
        /// Example: block 7 gives 7 / 4 = 1; block 255 gives 32 + 127 / 16 = 39.
        /// </summary>
        public static int GetSectorNumberFromBlockAddress(int blockNumber)
        {
            int sectorNumber;

            if (blockNumber < 128)        // 4 blocks per sector before block 128
            {
                sectorNumber = blockNumber / 4;
            }
            else                      // 16 blocks per sector from block 128
            {
                sectorNumber = 32 + (blockNumber - 128) / 16;
            }

            return sectorNumber;
        }

        /// <summary>
        /// Same small/large split as GetSectorNumberFromBlockAddress; the check is true when the
        /// block is the last one in its sector. Examples: block 7 gives 1 * 4 + 3 = 7, so true;
        /// block 143 becomes 15, and 0 * 16 + 15 = 15, so true.
        /// </summary>
        public static bool IsBlockAddressTrailer(int blockNumber)
        {
            if (blockNumber < 128)
            {
                return blockNumber == (blockNumber / 4) * 4 + 3;
            }
            else
            {
                blockNumber = blockNumber - 128;
                return blockNumber == (blockNumber / 16) * 16 + 15;
            }
        }

        /// <summary>
        /// The key A and key B selectors differ only in the lowest bit.
        /// </summary>
        public static byte GetKeyA()
        {
            return 0x60;            // 0110 0000
        }

        public static byte GetKeyB()
        {
            return 0x61;            // 0110 0001
        }

        /// <summary>
        /// Example: sector 33 on a 4K card gives 128 + 1 * 16 = 144. Ultralight and unlisted types,
        /// such as Mifare_2K, use the 4-blocks-per-sector formula.
        /// </summary>
        public static int GetFirstBlockAddress(int sectorNumber, MifareType chipType)
        {
            int firstBlock;
            switch (chipType)
            {
                case MifareType.Mifare_1K:
                case MifareType.Mifare_Mini:
                case MifareType.Mifare_1K_IFX:
                    firstBlock = sectorNumber * 4;
                    break;
                case MifareType.Mifare_4K:
                case MifareType.Mifare_Plus_X:
                case MifareType.Mifare_Plus_S:
                    if (sectorNumber < 32)
                    {
                        firstBlock = sectorNumber * 4;
                    }
                    else
                    {
                        firstBlock = 128 + (sectorNumber - 32) * 16;
                    }
                    break;
                case MifareType.Mifare_Ultralight:
                    firstBlock = sectorNumber * 4;
                    break;
                default:
                    firstBlock = sectorNumber * 4;
                    break;
            }
            return firstBlock;
        }

        /// <summary>
        /// The 4K and Plus types get 40 sectors: 32 small ones and 8 large ones. Types with no case
        /// here, such as Mifare_2K or Unknown, get an empty array.
        /// </summary>
        public static int[] GetSectors(MifareType chipType)
        {
            List<int> sectors = new List<int>();

            switch (chipType)
            {
                case MifareType.Mifare_1K:
                case MifareType.Mifare_Mini:
                case MifareType.Mifare_1K_IFX:
                    for (int sector = 0; sector < 16; sector++)
                    {
                        sectors.Add(sector);
                    }
                    break;
                case MifareType.Mifare_4K:
                case MifareType.Mifare_Plus_X:
                case MifareType.Mifare_Plus_S:
                    for (int sector = 0; sector < (32 + 8); sector++)
                    {
                        sectors.Add(sector);
                    }
                    break;
                case MifareType.Mifare_Ultralight:
                    for (int sector = 0; sector < 1; sector++)
                    {
                        sectors.Add(sector);
                    }
                    break;
            }
            return sectors.ToArray();
        }

        /// <summary>
        /// 256 for the 4K and Plus types is 32 * 4 + 8 * 16. Types with no case give 0.
        /// </summary>
        public static int GetNumberOfBlocks(MifareType chipType)
        {
            int numberOfBlocks = 0;

            switch (chipType)
            {
                case MifareType.Mifare_1K:
                case MifareType.Mifare_Mini:
                case MifareType.Mifare_1K_IFX:
                    numberOfBlocks = 64;
                    break;
                case MifareType.Mifare_4K:
                case MifareType.Mifare_Plus_X:
                case MifareType.Mifare_Plus_S:
                    numberOfBlocks = 256;
                    break;
                case MifareType.Mifare_Ultralight:
                    numberOfBlocks = 36;
                    break;
                default:
                    numberOfBlocks = 0;
                    break;
            }
            return numberOfBlocks;
        }

        /// <summary>
        /// Example: sector 39 on a 4K card starts at 128 + 7 * 16 = 240, so its trailer is 255.
        /// Sector 5 starts at 20, so its trailer is 23.
        /// </summary>
        public static int GetTrailerBlockAddress(int sectorNumber, MifareType chipType)
        {
            int firstBlock = GetFirstBlockAddress(sectorNumber, chipType);
            switch (chipType)
            {
                case MifareType.Mifare_1K:
                case MifareType.Mifare_Mini:
                case MifareType.Mifare_1K_IFX:
                    return firstBlock + 3;
                case MifareType.Mifare_4K:
                case MifareType.Mifare_Plus_X:
                case MifareType.Mifare_Plus_S:
                    if (sectorNumber < 32)
                    {
                        return firstBlock + 3;
                    }
                    return firstBlock + 15;
                default:
                    return firstBlock + 3;
            }
        }

        /// <summary>
        /// The ATS is only parsed when SAK bit 0x20 is set and the ATS string is non-empty.
        /// Otherwise the SAK alone decides, so a Plus card with no ATS is classified from the SAK
        /// byte.
        /// </summary>
        public static MifareType DetermineChipType(PICCInfo selectedPICC)
        {
            if (((selectedPICC.SAK & 0x20) == 0x20) && selectedPICC.ATS != null && selectedPICC.ATS.Length > 0)               // Plus family
            {
                return DetermineChipType(Util.HexStringToByteArray(selectedPICC.ATS));
            }
            else
            {
                return DetermineChipType(selectedPICC.SAK);
            }
        }

        /// <summary>
        /// Same rule as the PICCInfo overload, but the ATS is already bytes and only the first SAK
        /// byte is used.
        /// </summary>
        public static MifareType DetermineChipType(CardInfo cardInfo)
        {
            if (((cardInfo.Sak[0] & 0x20) == 0x20) && cardInfo.AtsOrAtqbOrAtr != null && cardInfo.AtsOrAtqbOrAtr.Length > 0)               // Plus family
            {
                return DetermineChipType(cardInfo.AtsOrAtqbOrAtr);
            }
            else
            {
                return DetermineChipType(cardInfo.Sak[0]);
            }
        }

        /// <summary>
        /// The first byte is the ATS format byte, and bits 0x10, 0x20 and 0x40 each flag one
        /// optional interface byte after it, so offset ends between 1 and 4. Example: a first byte
        /// of 0x78 sets all three bits, giving offset 4. The historical bytes at that offset are
        /// then matched against the Plus X pattern first, then the Plus S pattern. If nothing
        /// follows the offset or neither pattern matches, the result is Unknown.
        /// </summary>
        public static MifareType DetermineChipType(byte[] AtsOrAtqbOrAtr)
        {
            int offset = 1;

            if ((AtsOrAtqbOrAtr[0] & 0x10) == 0x10)
                offset++;
            if ((AtsOrAtqbOrAtr[0] & 0x20) == 0x20)
                offset++;
            if ((AtsOrAtqbOrAtr[0] & 0x40) == 0x40)
                offset++;

            int lenght = AtsOrAtqbOrAtr.Length - offset;

            if (lenght > 0)
            {
                if (Util.Compare(AtsOrAtqbOrAtr, offset, ATQB_BASE_PLUS_X, 0, ATQB_BASE_PLUS_X.Length))
                    return MifareType.Mifare_Plus_X;
                else if (Util.Compare(AtsOrAtqbOrAtr, offset, ATQB_BASE_PLUS_S, 0, ATQB_BASE_PLUS_S.Length))
                    return MifareType.Mifare_Plus_S;
            }
            return MifareType.Unknown;
        }

        /// <summary>
        /// The order of the tests decides overlapping bits. With 0x08 set, 0x10 wins over 0x01,
        /// which wins over 0x80: 0x18 and 0x19 give 4K, 0x09 gives Mini, 0x88 gives 1K_IFX and 0x08
        /// gives 1K. Without 0x08, 0x11 gives 4K and 0x10 gives 2K. If neither 0x08 nor 0x10 is
        /// set, a clear 0x20 gives Ultralight (for example 0x00), and a set 0x20 gives Unknown.
        /// </summary>
        public static MifareType DetermineChipType(byte SAK)
        {
            if ((SAK & 0x08) != 0)    // Mifare 1k
            {
                if ((SAK & 0x10) != 0)                      // 4K
                {
                    return MifareType.Mifare_4K;
                }
                else if ((SAK & 0x01) != 0)                     // Mini
                {
                    return MifareType.Mifare_Mini;
                }
                else if ((SAK & 0x80) != 0)                     // 1k IFX
                {
                    return MifareType.Mifare_1K_IFX;
                }
                else                                        // Standard 1k
                {
                    return MifareType.Mifare_1K;
                }
            }
            else if ((SAK & 0x10) != 0)   // Mifare 2k
            {
                if ((SAK & 0x01) != 0)         // 4k
                {
                    return MifareType.Mifare_4K;
                }
                else
                {
                    return MifareType.Mifare_2K;
                }
            }
            else if ((SAK & 0x20) == 0)   // Mifare Ultralight
            {
                return MifareType.Mifare_Ultralight;
            }
            else
            {
                return MifareType.Unknown;
            }
        }

        /// <summary>
        /// BitArray.CopyTo packs index 0 into the least significant bit, so for a 3-bit array index
        /// 2 weighs 4, index 1 weighs 2 and index 0 weighs 1. The result stays within 0 to 7 here.
        /// </summary>
        private static byte GetByteValue(BitArray bits)
        {
            byte[] bytes = new byte[1];
            bits.CopyTo(bytes, 0);
            return bytes[0];
        }

        /// <summary>
        /// Only ac[1] and ac[2] are read. Each 3-bit value is built as weight 4 from ac[1], weight
        /// 2 from the low nibble of ac[2], and weight 1 from the high nibble of ac[2].
        /// </summary>
        public static DataBlockAccessCondition[] AnalyzeAccessConditions(byte[] ac, out TrailerBlockAccessCondition trailerAC)
        {
            Guard.NullArgument(ac, "AccessCondition");
            if (ac.Length < 3)
            {
                throw new System.ArgumentException("AccessCondition");
            }

            BitArray AC2 = new BitArray(new byte[] { ac[1] });
            BitArray AC3 = new BitArray(new byte[] { ac[2] });
            BitArray ACSummary = new BitArray(3);

            // The trailer uses bit 7 of ac[1] and bits 3 and 7 of ac[2]. Example: ac = {0xFF,
            // 0x07, 0x80} gives 0 + 0 + 1, so the trailer value is 1.
            ACSummary[2] = AC2[7];
            ACSummary[1] = AC3[3];
            ACSummary[0] = AC3[7];
            trailerAC = (TrailerBlockAccessCondition)GetByteValue(ACSummary);


            DataBlockAccessCondition[] dataBlockAccessCondition = new DataBlockAccessCondition[3];

            // Data block i uses bit 4+i of ac[1], bit i of ac[2] and bit 4+i of ac[2]. With the
            // same example bytes, every block comes out 0.
            for (int i = 0; i < 3; i++)
            {
                ACSummary[2] = AC2[4 + i];
                ACSummary[1] = AC3[i];
                ACSummary[0] = AC3[4 + i];
                dataBlockAccessCondition[i] = (DataBlockAccessCondition)GetByteValue(ACSummary);
            }
            return dataBlockAccessCondition;
        }

        /// <summary>
        /// dac must hold at least three entries: blocks 0, 1 and 2 of the sector. Within each
        /// nibble, bit 0 is block 0 and bit 3 is the trailer.
        /// </summary>
        public static byte[] BuildAccessConditions(DataBlockAccessCondition[] dac, TrailerBlockAccessCondition tac)
        {
            AccessBits accessConditionBlock0 = AccessBits.FromCondition(dac[0]);
            AccessBits accessConditionBlock1 = AccessBits.FromCondition(dac[1]);
            AccessBits accessConditionBlock2 = AccessBits.FromCondition(dac[2]);
            AccessBits accessConditionsTrailer = AccessBits.FromCondition(tac);

            byte[] accessConditions = new byte[3];
            // One BitArray is reused for all three bytes. All eight bits are overwritten before
            // each GetByteValue call, so nothing carries over from the byte before.
            BitArray bits = new BitArray(8);

            //  accessConditions[0]
            bits[0] = !accessConditionBlock0.Bit2;
            // Byte 0 holds complements: the low nibble has inverted Bit2 and the high nibble has
            // inverted Bit1.
            bits[1] = !accessConditionBlock1.Bit2;
            bits[2] = !accessConditionBlock2.Bit2;
            bits[3] = !accessConditionsTrailer.Bit2;
            bits[4] = !accessConditionBlock0.Bit1;
            bits[5] = !accessConditionBlock1.Bit1;
            bits[6] = !accessConditionBlock2.Bit1;
            bits[7] = !accessConditionsTrailer.Bit1;
            accessConditions[0] = GetByteValue(bits);

            //  accessConditions[1]
            bits[0] = !accessConditionBlock0.Bit0;
            // Byte 1 has inverted Bit0 in its low nibble and plain Bit2 in its high nibble. The
            // high nibble is where AnalyzeAccessConditions reads its weight-4 bit.
            bits[1] = !accessConditionBlock1.Bit0;
            bits[2] = !accessConditionBlock2.Bit0;
            bits[3] = !accessConditionsTrailer.Bit0;
            bits[4] = accessConditionBlock0.Bit2;
            bits[5] = accessConditionBlock1.Bit2;
            bits[6] = accessConditionBlock2.Bit2;
            bits[7] = accessConditionsTrailer.Bit2;
            accessConditions[1] = GetByteValue(bits);

            //  accessConditions[2]
            bits[0] = accessConditionBlock0.Bit1;
            // Byte 2 has plain Bit1 in its low nibble (weight 2 in AnalyzeAccessConditions) and
            // plain Bit0 in its high nibble (weight 1).
            bits[1] = accessConditionBlock1.Bit1;
            bits[2] = accessConditionBlock2.Bit1;
            bits[3] = accessConditionsTrailer.Bit1;
            bits[4] = accessConditionBlock0.Bit0;
            bits[5] = accessConditionBlock1.Bit0;
            bits[6] = accessConditionBlock2.Bit0;
            bits[7] = accessConditionsTrailer.Bit0;
            accessConditions[2] = GetByteValue(bits);
            return accessConditions;
        }



    }
}
