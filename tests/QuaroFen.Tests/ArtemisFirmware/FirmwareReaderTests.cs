/*
 * Checks the firmware file readers, each of which turns a file into hex command records. The flash
 * reader parses ":"-prefixed hex lines and cuts the image into a header, size-capped body chunks
 * and a trailing checksum. The SLE88 reader wraps binary type-length-value records in A0DA
 * commands and drops repeated addresses. Other tests cover the key file, the config script filter,
 * the SNMP mode record and the static SNMP pairs. Every test writes its input to a uniquely named
 * file in a per-instance temp folder, which `Dispose` removes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Reader.Artemis.Firmware;
using Xunit;

namespace QuaroFen.Tests.ArtemisFirmware
{
    public class FirmwareReaderTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "artemisfw-" + Guid.NewGuid().ToString("N"));

        public FirmwareReaderTests() => Directory.CreateDirectory(dir);

        public void Dispose() => Directory.Delete(dir, true);

        private string WriteBytes(byte[] data)
        {
            var path = Path.Combine(dir, Guid.NewGuid().ToString("N"));
            File.WriteAllBytes(path, data);
            return path;
        }

        private string WriteLines(params string[] lines)
        {
            var path = Path.Combine(dir, Guid.NewGuid().ToString("N"));
            File.WriteAllLines(path, lines);
            return path;
        }

        private static string Hex(IEnumerable<byte> bytes) => string.Concat(bytes.Select(b => b.ToString("X2")));

        /// <summary>
        /// Produces `count` bytes counting up from `seed`, wrapping past 255, so that each region
        /// of an image has recognisable data.
        /// </summary>
        private static byte[] Bytes(int count, int seed) => Enumerable.Range(seed, count).Select(i => (byte)i).ToArray();

        [Fact]
        public void FlashFileBecomesHeaderBodyChunksAndChecksumLast()
        {
            byte[] header = Bytes(24, 0);
            // 0x88 + 128 + 10 body bytes: the expected output takes 0x88 for the first body chunk,
            // 128 for later ones, and leaves a 10-byte remainder.
            byte[] body = Bytes(0x88 + 128 + 10, 50);
            byte[] checksum = Bytes(8, 200);
            string hex = Hex(header.Concat(body).Concat(checksum));
            // A leading comment line shows that lines not starting with ":" are skipped. Each data
            // line gives its byte count in two hex digits, then a space and up to 16 bytes.
            var lines = new List<string> { "; image" };
            for (int i = 0; i < hex.Length; i += 32)
            {
                string part = hex.Substring(i, Math.Min(32, hex.Length - i));
                lines.Add(":" + (part.Length / 2).ToString("X2") + " " + part);
            }

            var records = new FlashFileReader().Read(WriteLines(lines.ToArray()));

            // Every record ends its five-byte prefix with the chunk length: 0x18 for the 24-byte
            // header, then 0x88, 0x80 and 0x0A for the body. The checksum's own prefix ends in 08
            // for its 8 bytes.
            Assert.Equal(new[]
            {
                "C020000018" + Hex(header),
                "C020000088" + Hex(body.Take(0x88)),
                "C020000080" + Hex(body.Skip(0x88).Take(128)),
                "C02000000A" + Hex(body.Skip(0x88 + 128)),
                "C022000008" + Hex(checksum),
            }, records);
        }

        [Fact]
        public void FlashFileWithAnOddNumberOfHexDigitsIsRefused()
        {
            // A trailing single "A" leaves half a byte. The line's count field still says 42
            // bytes, so the count alone does not give the error away.
            string hex = Hex(Bytes(24 + 10 + 8, 0)) + "A";
            var path = WriteLines(":" + (hex.Length / 2).ToString("X2") + " " + hex);

            var read = System.Threading.Tasks.Task.Run(() => new FlashFileReader().Read(path));

            // `Task.Wait` wraps the reader's exception in `AggregateException`. The timeout turns
            // a hang into a failure rather than a blocked run.
            var error = Assert.Throws<AggregateException>(() => read.Wait(TimeSpan.FromSeconds(5)));
            Assert.Contains("incomplete", error.InnerException.Message);
        }

        [Fact]
        public void FlashKeyIsTheLineAfterTheMarkerWithoutSpaces()
        {
            var reader = new FlashKeyReader();

            // Only the line after the BEGIN SECRET KEY marker is taken, with its spaces removed.
            // The outer marker and the END line are ignored.
            reader.Load(WriteLines("-----BEGIN KEY FILE-----", "-----BEGIN SECRET KEY-----", "0011 2233 4455", "-----END SECRET KEY-----"));

            Assert.Equal("001122334455", reader.Key);
        }

        [Fact]
        public void Sle88RecordsBecomeDownloadCommandsAndRepeatedAddressesAreDropped()
        {
            // Each record is a type byte, a two-byte big-endian length and that many value bytes.
            // The test's own comments note which records should be dropped.
            var file = new byte[]
            {
                0x01, 0x00, 0x06, 0x00, 0x00, 0x10, 0x00, 0xAA, 0xBB,
                0x01, 0x00, 0x06, 0x00, 0x00, 0x10, 0x00, 0xCC, 0xDD, // same address: dropped
                0x02, 0x00, 0x03, 0x07, 0xEE, 0xFF,                   // extended record, type 07
                0x03, 0x00, 0x01, 0x99,                               // other type: offset back to 0
                0x01, 0x00, 0x04, 0x00, 0x00, 0x00, 0x00,             // address 0 repeats the offset: dropped
            };

            var records = new Sle88FirmwareReader().Read(WriteBytes(file));

            // Kept records become A0DA plus the record's own bytes, as with "A0DA" + "01" + "0006"
            // + "00001000AABB". The extended record comes out as "A0DA020702EEFF".
            Assert.Equal(new[] { "A0DA01000600001000AABB", "A0DA020702EEFF", "A0DA03000199" }, records);
        }

        [Fact]
        public void Sle88RecordLongerThanTheFileIsRefused()
        {
            // The length field says 0x0010 bytes, but only two follow, so `Load` throws
            // `MalformedTlvException` instead of reading past the end.
            var path = WriteBytes(new byte[] { 0x01, 0x00, 0x10, 0xAA, 0xBB });

            Assert.Throws<MalformedTlvException>(() => new Sle88FirmwareReader().Load(path));
        }

        [Fact]
        public void ConfigScriptDropsCommentLinesOnly()
        {
            // A line is dropped when "#" is its first character after leading spaces. Empty lines
            // and lines starting with a tab are kept as they are.
            var path = WriteLines("# header", "A0DA0000", "   # indented comment", "", "\t# tab keeps it", "80CA0000");

            var records = new Sle88ConfigScriptReader().Read(path);

            Assert.Equal(new[] { "A0DA0000", "", "\t# tab keeps it", "80CA0000" }, records);
        }

        /// <summary>
        /// The first record is tag 08 with length 0005: four bytes of reset count (20 is 0x14)
        /// followed by a mode byte, 01 for release mode and 00 otherwise.
        /// </summary>
        [Theory]
        [InlineData(true, 20, "08000500000014" + "01")]
        [InlineData(false, 3, "08000500000003" + "00")]
        public void SnmpFirmwareStartsWithTheModeRecord(bool release, int resets, string first)
        {
            var path = WriteBytes(new byte[] { 0x01, 0x00, 0x02, 0xAA, 0xBB });
            var reader = new SnmpFirmwareReader { ReleaseMode = release, NumberOfResetPriorAutoSwitch = resets };

            var records = reader.Read(path);

            // After the mode record, the file's record is passed on as hex.
            Assert.Equal(new[] { first, "010002AABB" }, records);
        }

        [Fact]
        public void StaticSnmpFileIsReadAsMessageAndStatusPairs()
        {
            var reader = new StaticSnmpFileReader();

            // Lines are read in pairs, a message followed by its expected status, so an even line
            // count gives one record for each pair.
            reader.Load(WriteLines("3081AA", "9000", "3081BB", "6F05"));

            Assert.Equal(new[] { "3081AA:9000", "3081BB:6F05" }, reader.SnmpRecords.Select(r => r.Message + ":" + r.ExpectedStatus));
        }
    }
}
