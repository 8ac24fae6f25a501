/*
 * Tests Mifare Classic helpers and the Mifare Plus first authentication. The Classic tests cover
 * access-bit encoding and decoding, SAK-to-chip mapping, sector and block address arithmetic, and
 * a MAD writer and reader round trip. For the MAD tests, sector 0 is rebuilt as the reader expects
 * it: block 0, two MAD blocks, and a trailer carrying the writer's configuration byte at index 9.
 * The Mifare Plus tests play the card with AES-CBC under a zero IV, derive the encryption key by
 * hand, and check that the provider deciphers a card response with it.
 */
using System;
using System.Collections.Generic;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using QuaroFen.Smartcard.CardEdge.Mifare;
using Xunit;

namespace QuaroFen.Tests.CardEdges
{
    public class MifareTests
    {
        private static byte[] Hex(string hex) { return Util.HexStringToByteArray(hex); }

        [Fact]
        public void TransportAccessBitsDecode()
        {
            TrailerBlockAccessCondition trailer;

            // The three access-bit bytes of a sector trailer (bytes 6 to 8).
            DataBlockAccessCondition[] data = MifareHelper.AnalyzeAccessConditions(Hex("FF0780"), out trailer);

            Assert.Equal(new[] { DataBlockAccessCondition.ReadWriteIncrementDecrementKeyAorB,
                                 DataBlockAccessCondition.ReadWriteIncrementDecrementKeyAorB,
                                 DataBlockAccessCondition.ReadWriteIncrementDecrementKeyAorB }, data);
            Assert.Equal(TrailerBlockAccessCondition.WriteKeysAndAccessBitsKeyA, trailer);
        }

        [Fact]
        public void EachBlockKeepsItsOwnAccessBits()
        {
            // Three different conditions, so bits swapped between blocks would show up after the
            // round trip.
            DataBlockAccessCondition[] conditions = { DataBlockAccessCondition.ReadDecrementKeyAorB,
                                                      DataBlockAccessCondition.ReadKeyAorB,
                                                      DataBlockAccessCondition.ReadKeyAorBWriteKeyB };

            byte[] bits = MifareHelper.BuildAccessConditions(conditions, TrailerBlockAccessCondition.WriteKeysAndAccessBitsKeyB);
            TrailerBlockAccessCondition trailer;
            DataBlockAccessCondition[] decoded = MifareHelper.AnalyzeAccessConditions(bits, out trailer);

            // Byte 6 holds the inverted C1 and C2 bits, so it must equal the inverse of byte 7's C1
            // nibble and byte 8's C2 nibble.
            Assert.Equal((byte)~((bits[1] >> 4) | (bits[2] << 4)), bits[0]);
            Assert.Equal(conditions, decoded);
            Assert.Equal(TrailerBlockAccessCondition.WriteKeysAndAccessBitsKeyB, trailer);
        }

        [Theory]
        [InlineData(0x08, MifareType.Mifare_1K)]
        [InlineData(0x88, MifareType.Mifare_1K_IFX)]
        [InlineData(0x09, MifareType.Mifare_Mini)]
        [InlineData(0x18, MifareType.Mifare_4K)]
        [InlineData(0x10, MifareType.Mifare_2K)]
        [InlineData(0x11, MifareType.Mifare_4K)]
        [InlineData(0x00, MifareType.Mifare_Ultralight)]
        [InlineData(0x20, MifareType.Unknown)]
        public void SakTellsTheChipType(byte sak, MifareType type)
        {
            Assert.Equal(type, MifareHelper.DetermineChipType(sak));
        }

        [Theory]
        [InlineData(2, MifareType.Mifare_1K, 8, 11)]
        [InlineData(31, MifareType.Mifare_4K, 124, 127)]
        [InlineData(33, MifareType.Mifare_4K, 144, 159)]
        public void SectorAddressesFollowTheSectorSize(int sector, MifareType type, int first, int trailer)
        {
            Assert.Equal(first, MifareHelper.GetFirstBlockAddress(sector, type));
            Assert.Equal(trailer, MifareHelper.GetTrailerBlockAddress(sector, type));
            // The trailer check takes only the address, so it must work on both the 4-block and
            // the 16-block layout; the block before a trailer is never one.
            Assert.True(MifareHelper.IsBlockAddressTrailer(trailer));
            Assert.False(MifareHelper.IsBlockAddressTrailer(trailer - 1));
            Assert.Equal(sector, MifareHelper.GetSectorNumberFromBlockAddress(first));
        }

        [Fact]
        public void A4KChipMapsAbsoluteBlocksToSectors()
        {
            Chip chip = new Chip(MifareType.Mifare_4K);
            int sector, block;

            // Block 200 is 72 past block 128; 72 / 16 = 4 rest 8, so sector 32 + 4 = 36, relative
            // block 8.
            chip.GetSectorAndRelativeBlock(200, out sector, out block);

            // 32 sectors of 4 blocks plus 8 of 16 blocks make 256 blocks of 16 bytes, i.e. 4096
            // bytes.
            Assert.Equal(40, chip.SectorCount);
            Assert.Equal(4096, chip.Size);
            Assert.Equal(36, sector);
            Assert.Equal(8, block);
            // 256 is one past the last block; Assert.Throws needs exactly Exception, not a
            // subtype.
            Assert.Throws<Exception>(() => chip.GetSectorAndRelativeBlock(256, out sector, out block));
        }

        [Fact]
        public void MadWrittenAidsAreFoundByTheReader()
        {
            MADWriter writer = new MADWriter(MadVersion.MAD_V1);
            // One AID in two sectors and another in one, so the lookup must return every matching
            // sector.
            writer.AddAid(1, 0x0103);
            writer.AddAid(9, 0x0103);
            writer.AddAid(2, 0x4812);
            List<byte[]> mad = writer.MADBlocks;

            byte[] trailer = new byte[16];
            trailer[9] = writer.ConfigurationByte;
            // Block 0 is left zero, and the reader gets the sector as four blocks with the MAD in
            // blocks 1 and 2.
            MADReader reader = new MADReader(0, new List<byte[]> { new byte[16], mad[0], mad[1], trailer });

            Assert.True(reader.IsMAD);
            Assert.Equal(MadVersion.MAD_V1, reader.Version);
            Assert.Equal(new List<int> { 1, 9 }, reader.GetSectorNumbers(0x0103));
            Assert.Equal(new List<int> { 2 }, reader.GetSectorNumbers(0x4812));
            Assert.Equal(0xC1, writer.ConfigurationByte);
        }

        [Fact]
        public void Mad2AidsFollowTheSectorZeroOnes()
        {
            MADWriter writer = new MADWriter(MadVersion.MAD_V2);
            // Sectors 17 and 39 lie past sector 15, so the writer needs MAD2 blocks; MADBlocks
            // then holds five blocks, the last three being the MAD2 ones.
            writer.AddAid(1, 0x0103);
            writer.AddAid(17, 0x4812);
            writer.AddAid(39, 0x4812);
            List<byte[]> mad = writer.MADBlocks;

            byte[] trailer = new byte[16];
            trailer[9] = writer.ConfigurationByte;
            MADReader reader = new MADReader(0, new List<byte[]> { new byte[16], mad[0], mad[1], trailer });
            // The MAD2 blocks are added after construction; only then can sectors above 15 be
            // found.
            reader.AddMAD2Blocks(new List<byte[]> { mad[2], mad[3], mad[4] });

            Assert.Equal(MadVersion.MAD_V2, reader.Version);
            Assert.Equal(new List<int> { 1 }, reader.GetSectorNumbers(0x0103));
            Assert.Equal(new List<int> { 17, 39 }, reader.GetSectorNumbers(0x4812));
        }

        private static readonly byte[] Key = Hex("000102030405060708090A0B0C0D0E0F");
        private static readonly byte[] CardRandom = Hex("A0A1A2A3A4A5A6A7A8A9AAABACADAEAF");

        /// <summary>
        /// AES-CBC with a zero IV and no padding; data must be whole 16-byte blocks.
        /// </summary>
        private static byte[] Aes(bool encrypt, byte[] key, byte[] data)
        {
            CbcBlockCipher cbc = new CbcBlockCipher(new AesEngine());
            cbc.Init(encrypt, new ParametersWithIV(new KeyParameter(key), new byte[16]));
            byte[] output = new byte[data.Length];
            for (int i = 0; i < data.Length; i += 16)
                cbc.ProcessBlock(data, i, output, i);
            return output;
        }

        /// <summary>
        /// First authentication against a card played here; returns the host random.
        /// </summary>
        private static byte[] Authenticate(MifarePlusCryptoProvider provider, bool spoilAnswer)
        {
            // The card sends its random enciphered under the key, and the provider answers with
            // its cryptogram.
            byte[] cryptogram = provider.GetCryptogram(Key, Aes(true, Key, CardRandom), false);
            // The first 16 deciphered bytes are the host random; the rest is not checked here.
            byte[] plain = Aes(false, Key, cryptogram);
            byte[] hostRandom = new byte[16];
            Array.Copy(plain, hostRandom, 16);

            // Answer: TI, RndA rotated left, PICC and PCD capabilities.
            byte[] answer = new byte[32];
            Array.Copy(Hex("11223344"), answer, 4);
            Array.Copy(hostRandom, 1, answer, 4, 15);
            answer[19] = hostRandom[0];
            // Byte 10 lies inside the rotated host random, so this flip makes the card's proof
            // wrong.
            if (spoilAnswer) answer[10] ^= 0x01;
            provider.VerifyCryptogram(Key, Aes(true, Key, answer), false);
            return hostRandom;
        }

        [Fact]
        public void MifarePlusAuthenticationDerivesTheEncryptionKey()
        {
            MifarePlusCryptoProvider provider = new MifarePlusCryptoProvider();
            byte[] hostRandom = Authenticate(provider, false);

            // Kenc = AES(K, RndA[11..15] | RndB[11..15] | (RndA ^ RndB)[4..8] | 0x11)
            byte[] sv = new byte[16];
            Array.Copy(hostRandom, 11, sv, 0, 5);
            Array.Copy(CardRandom, 11, sv, 5, 5);
            for (int i = 0; i < 5; i++) sv[10 + i] = (byte)(hostRandom[4 + i] ^ CardRandom[4 + i]);
            sv[15] = 0x11;
            byte[] kenc = Aes(true, Key, sv);

            // A card response is ciphered under Kenc with IV = counters (zero) | TI.
            byte[] iv = new byte[16];
            Array.Copy(Hex("11223344"), 0, iv, 12, 4);
            CbcBlockCipher cbc = new CbcBlockCipher(new AesEngine());
            cbc.Init(true, new ParametersWithIV(new KeyParameter(kenc), iv));
            byte[] block = Hex("00112233445566778899AABBCCDDEEFF");
            // The ciphertext sits at index 1 of a 17-byte buffer; the leading byte is one the
            // call's arguments must skip.
            byte[] rx = new byte[17];
            cbc.ProcessBlock(block, 0, rx, 1);

            Assert.Equal(block, provider.DecryptRxData(rx, 1, 1));
        }

        [Fact]
        public void MifarePlusRejectsAWrongCardRandom()
        {
            // A spoiled card answer must throw exactly Exception from VerifyCryptogram inside
            // Authenticate.
            Assert.Throws<Exception>(() => Authenticate(new MifarePlusCryptoProvider(), true));
        }
    }
}
