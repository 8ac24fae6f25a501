/*
 * Tests for a CDF-driven PACS generator built on a 26-bit format. WriteFormat writes the format
 * file into a per-test temporary directory, and CDFFileParser loads it. The generator then encodes
 * field values into programming data, decodes programming data back into fields, and reports an
 * out-of-range value.
 */
using System;
using System.IO;
using System.Linq;
using QuaroFen.PAC.Formats.CDF;
using QuaroFen.PAC.Formats.CDF.Parser;
using Xunit;

namespace QuaroFen.Tests.PacFormats
{
    public class CdfBasedPacsGeneratorTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own directory, which
        /// Dispose deletes recursively.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "pacs-" + Guid.NewGuid().ToString("N"));

        public CdfBasedPacsGeneratorTests() => Directory.CreateDirectory(dir);

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Always 48 characters: Row(22, 26 characters) fills 22 dots and then the pattern, with
        /// nothing left over.
        /// </summary>
        private static string Row(int from, string bits) => (new string('.', from) + bits).PadRight(48, '.');

        // 26-bit layout in the last 26 of 48 positions: even parity (22), facility code A (23-30),
        // card number B (31-46), odd parity (47).
        private string WriteFormat()
        {
            // The parity rows cover positions 23 to 34 (A and the first four bits of B) for even
            // parity and 35 to 46 for odd parity. Rows with no marks fill out the table.
            var lines = new[]
            {
                "Wiegand 26", "2010-01-15", "A", "", "", "0", "2", "B", "2", "0", "0", "",
                "Facility,0,255,MSB,BIN", "Card,0,65535,MSB,BIN", "", "", "", "", "", "",
                Row(22, "P" + new string('A', 8) + new string('B', 16) + "P"),
                Row(0, ""),
                Row(22, "E" + new string('X', 12)),
                Row(35, new string('X', 12) + "O"),
            }.Concat(Enumerable.Repeat(Row(0, ""), 6));
            var path = Path.Combine(dir, "w26.cdf");
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void ProgrammingDataHoldsLeadingFieldAndParityBits()
        {
            var generator = new CdfBasedPacsGenerator(CDFFileParser.LoadFile(WriteFormat()), false);
            generator.AddValue('A', 1);
            // Even parity: one set bit (position 30) among 23 to 34, so position 22 is set. Odd
            // parity: one set bit (position 46) among 35 to 46, so position 47 stays clear.
            generator.AddValue('B', 1);

            // Bits 21 (leading), 22 (even parity over A and the first half of B), 30 and 46 are set.
            Assert.Equal("00006020002", generator.GetProgrammingData());
        }

        [Fact]
        public void ProgrammingDataReadsBackIntoFieldValues()
        {
            var generator = new CdfBasedPacsGenerator(CDFFileParser.LoadFile(WriteFormat()), false);

            // Position p carries bit 47 − p of the value. Facility therefore is (0x54A000B >> 17)
            // & 0xFF = 0xA5, and Card is (0x54A000B >> 1) & 0xFFFF = 0x0005.
            generator.CalculateFieldsValue("000054A000B", true);

            Assert.Equal(0xA5UL, generator.Fields["Facility"]);
            Assert.Equal(0x0005UL, generator.Fields["Card"]);
        }

        [Fact]
        public void FieldValueOutOfRangeIsAnError()
        {
            var generator = new CdfBasedPacsGenerator(CDFFileParser.LoadFile(WriteFormat()), false);
            // 256 lies above Facility's declared range of 0 to 255. AddValue accepts it, and the
            // error comes only from GetProgrammingData, with the field's label in Data.
            generator.AddValue('A', 256);
            generator.AddValue('B', 1);

            var ex = Assert.Throws<CdfException>(() => generator.GetProgrammingData());
            Assert.Equal(CdfExceptionType.Error, ex.ExceptionType);
            Assert.Equal("Facility", ex.Data["Field label"]);
        }
    }
}
