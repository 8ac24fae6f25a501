/*
 * Tests the firmware analyzers, which take an image as a list of hex strings and rebuild it as
 * records. An LPC record is a tag byte, a two-byte length and its data: tag 01 with length 0004
 * holds a 32-bit load address, and tag 02 holds data bytes for that address. LpcFirmwareAnalyzer
 * joins contiguous data and cuts it again into size-limited records, Sle88FirmwareAnalyzer batches
 * records up to a size, and LpcRecordWalker reads entries that split records at arbitrary points.
 * Analyses that could loop run on a task with a five-second limit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using QuaroFen.Smartcard.Reader.Artemis.Firmware.Analysis;
using Xunit;

namespace QuaroFen.Tests.ArtemisFirmware
{
    public class FirmwareAnalyzerTests
    {
        /// <summary>
        /// Turns bytes into upper-case hex, two digits per byte, the form the analyzers use.
        /// </summary>
        private static string Hex(IEnumerable<byte> bytes) => string.Concat(bytes.Select(b => b.ToString("X2")));

        [Fact]
        public void LpcRecordsJoinContiguousDataAndStartAnewAfterAGap()
        {
            // The second address is 0x1000 + 4, just after the four bytes at 0x1000, so its two
            // bytes join that run; 0x3000 leaves a gap and opens a new run.
            var records = new List<string>
            {
                "01000400001000", "020004AABBCCDD",
                "01000400001004", "020002EEFF",     // continues the run
                "01000400003000", "020001FF",       // gap: new run
                "090000",                           // other tags pass through
            };
            var analyzer = new LpcFirmwareAnalyzer();

            analyzer.Analyze(records);

            Assert.Equal(new[]
            {
                "01000400001000" + "020006AABBCCDDEEFF",
                "01000400003000" + "020001FF",
                "090000",
            }, analyzer.Records);
        }

        [Fact]
        public void LpcRunAtAddressZeroIsLoadedThereWithoutAFailedAssert()
        {
            var failures = new AssertRecorder();
            var analyzer = new LpcFirmwareAnalyzer();

            // Trace.Listeners is shared by the whole process, so the recorder is removed in
            // finally even when Analyze throws.
            Trace.Listeners.Add(failures);
            try
            {
                analyzer.Analyze(new List<string> { "01000400000000", "020002AABB", "01000400000002", "020001CC" });
            }
            finally
            {
                Trace.Listeners.Remove(failures);
            }

            // A failed assert reaches the listener's Fail, and none may occur for a run that
            // starts at address zero; its two pieces are joined into three bytes at 00000000.
            Assert.Empty(failures.Messages);
            Assert.Equal(new[] { "01000400000000" + "020003AABBCC" }, analyzer.Records);
        }

        /// <summary>Records the failed asserts of the thread that created it.</summary>
        private class AssertRecorder : TraceListener
        {
            /// <summary>
            /// The thread is captured at construction, and Fail ignores asserts from other threads,
            /// since tests in other classes may run in parallel and write to the same listeners.
            /// </summary>
            private readonly int thread = Thread.CurrentThread.ManagedThreadId;
            public readonly List<string> Messages = new List<string>();

            public override void Fail(string message, string detailMessage)
            {
                if (Thread.CurrentThread.ManagedThreadId == thread)
                    Messages.Add(message ?? string.Empty);
            }

            /// <summary>
            /// Ordinary trace output is discarded; only failures are recorded.
            /// </summary>
            public override void Write(string message) { }

            public override void WriteLine(string message) { }
        }

        [Fact]
        public void LongLpcRunIsCutIntoSelfAddressedRecords()
        {
            // 500 bytes, which is 0x01F4 in the data record's length field.
            byte[] data = Enumerable.Range(0, 500).Select(i => (byte)i).ToArray();
            var analyzer = new LpcFirmwareAnalyzer();

            analyzer.Analyze(new List<string> { "01000400002000", "0201F4" + Hex(data) });

            // The run is cut into 240-byte (0xF0) pieces, each with its own address record:
            // 0x2000, then 0x2000 + 240 = 0x20F0, then 0x21E0, and the last piece holds 500 − 480
            // = 20 bytes (0x14).
            Assert.Equal(new[]
            {
                "01000400002000" + "0200F0" + Hex(data.Take(240)),
                "010004000020F0" + "0200F0" + Hex(data.Skip(240).Take(240)),
                "010004000021E0" + "020014" + Hex(data.Skip(480)),
            }, analyzer.Records);
            // Measured in bytes (hex length over two), each record fits in 256: 7 bytes of address
            // record, 3 of data header and 240 of data make 250.
            Assert.All(analyzer.Records, r => Assert.True(r.Length / 2 <= 0x100));
        }

        [Fact]
        public void LpcRunLongerThan0xFFFFBytesAtTheEndKeepsAllItsData()
        {
            // 0x10001 bytes, one more than a two-byte length field can hold.
            byte[] data = Enumerable.Range(0, 0x10001).Select(i => (byte)(i * 7)).ToArray();
            var analyzer = new LpcFirmwareAnalyzer();

            // The 0xFFFF bytes at 0x2000 end at 0x11FFF, where the second piece starts, so the two
            // pieces form one run of 0x10001 bytes.
            analyzer.Analyze(new List<string>
            {
                "01000400002000", "02FFFF" + Hex(data.Take(0xFFFF)),
                "01000400011FFF", "020002" + Hex(data.Skip(0xFFFF)),   // continues the run, which the input ends
            });

            // Each output record's address must follow the previous one by its data length, and
            // the joined data must equal the input, so no byte is lost at the end of the run.
            uint address = 0x2000;
            var joined = new System.Text.StringBuilder();
            foreach (string record in analyzer.Records)
            {
                Assert.Equal("010004" + address.ToString("X8"), record.Substring(0, 14));
                // Characters 16 to 19 hold the data length: the first 14 are the address record,
                // and the next two are the 02 tag.
                int length = Convert.ToInt32(record.Substring(16, 4), 16);
                // 20 header characters plus two characters per data byte.
                Assert.Equal(20 + length * 2, record.Length);
                joined.Append(record.Substring(20));
                address += (uint)length;
            }
            Assert.Equal(Hex(data), joined.ToString());
        }

        [Fact]
        public void Sle88RecordsAreBatchedUpToTheUpdaterSize()
        {
            var analyzer = new Sle88FirmwareAnalyzer();

            // The size counts bytes: two three-byte records make 6, within 7, and adding the third
            // would make 9, so the third starts a new batch.
            analyzer.Analyze(7, new List<string> { "AABBCC", "DDEEFF", "112233" });

            Assert.Equal(new[] { new[] { "AABBCC", "DDEEFF" }, new[] { "112233" } }, analyzer.Records.Select(b => b.ToArray()));
        }

        [Fact]
        public void Sle88RecordLargerThanTheUpdaterSizeIsABatchOfItsOwn()
        {
            var analyzer = new Sle88FirmwareAnalyzer();

            // "BBCCDD" is three bytes, over the limit of two, so it must form a batch of its own;
            // if the analyzer looped on it instead, the timeout would catch that.
            var analysis = System.Threading.Tasks.Task.Run(() => analyzer.Analyze(2, new List<string> { "AA", "BBCCDD", "EE" }));

            Assert.True(analysis.Wait(TimeSpan.FromSeconds(5)));
            Assert.Equal(new[] { new[] { "AA" }, new[] { "BBCCDD" }, new[] { "EE" } }, analyzer.Records.Select(b => b.ToArray()));
        }

        /// <summary>
        /// Splits a hex string into pieces of the given size, with the last piece shorter, to copy
        /// an image stored in fixed-length entries.
        /// </summary>
        private static List<string> Chunks(string hex, int size)
        {
            var list = new List<string>();
            for (int i = 0; i < hex.Length; i += size)
                list.Add(hex.Substring(i, Math.Min(size, hex.Length - i)));
            return list;
        }

        [Fact]
        public void WalkerFindsTheAddressRangeAcrossEntries()
        {
            string image = Hex(LpcRecordWalker.BuildDataRecord(0x1000, new byte[] { 0xAA, 0xBB, 0xCC }))
                         + Hex(LpcRecordWalker.BuildDataRecord(0x2000, new byte[] { 0xDD, 0xEE }))
                         + "090000";
            var walker = new LpcRecordWalker();

            // Ten-character entries split records across entries, so the walker has to join them
            // to read addresses and lengths.
            walker.GetStats(Chunks(image, 10));

            Assert.Equal(0x1000, walker.MinimumAddress);
            // The maximum is one past the last byte: two bytes at 0x2000 end at 0x2002.
            Assert.Equal(0x2002, walker.MaximumAddress);
        }

        [Theory]
        [InlineData(10)]
        [InlineData(32)]    // one entry holds the whole image
        public void RecordGoesInFrontOfTheActivationTagAndEntriesKeepTheirLength(int entrySize)
        {
            string before = "01000400001000" + "020003AABBCC";
            // The image is 32 characters long, so size 32 gives a single entry and size 10 gives
            // four.
            var records = Chunks(before + "090000", entrySize);

            new LpcRecordWalker().AddBeforeActivationTag(records, "FE0001AA");

            // After FE0001AA is inserted before the 090000 record, the image is cut again at the
            // same entry size, so with size 32 the list becomes one full entry and one of 8
            // characters.
            Assert.Equal(Chunks(before + "FE0001AA" + "090000", entrySize), records);
        }

        [Fact]
        public void MissingActivationTagIsReported()
        {
            var records = new List<string> { "01000400001000", "020001AA" };

            var ex = Assert.Throws<Exception>(() => new LpcRecordWalker().AddBeforeActivationTag(records, "FE0001AA"));
            // With no 09 record in the input, the walker throws and names the activation tag in
            // its message.
            Assert.Contains("activation tag", ex.Message);
        }

        [Fact]
        public void SnmpAnalysisKeepsAOneByteDataRecord()
        {
            var analyzer = new SnmpAnalyzer();

            var analysis = System.Threading.Tasks.Task.Run(() => analyzer.Analyze(new List<string> { "01000400001000", "020001AA", "090000" }));

            Assert.True(analysis.Wait(TimeSpan.FromSeconds(5)));
            // The three records come out joined into one string, and the one-byte data record is
            // kept.
            Assert.Equal(new[] { "01000400001000" + "020001AA" + "090000" }, analyzer.Records);
        }
    }
}
