/*
 * Tests that CDFtoBEREncoder turns the line-based CDF layout built by Wiegand26 into a BER-encoded
 * Format, and that its consistency check rejects broken files. Each test writes a variant of that
 * layout to format.cdf and runs Convert. It then decodes BerEndodedByteArray back with
 * Decoder.Decode<Format> and compares names, ranges and bit masks, the masks as '0'/'1' strings
 * built by Bits. xUnit creates one instance per test, so each test gets its own temporary
 * directory, created in the constructor and removed in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using QuaroFen.Asn1;
using QuaroFen.Asn1.PACFormat;
using QuaroFen.PAC.Formats;
using Xunit;

namespace QuaroFen.Tests.PacFormats
{
    public class CdfToBerEncoderTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format (32 hex digits, no dashes) gives every test instance a separate
        /// directory, so tests never share a format.cdf.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cdf-" + Guid.NewGuid().ToString("N"));

        public CdfToBerEncoderTests() => Directory.CreateDirectory(dir);

        /// <summary>
        /// The delete is recursive because Write leaves format.cdf inside the directory, and a
        /// non-recursive delete of a non-empty directory throws.
        /// </summary>
        public void Dispose() => Directory.Delete(dir, true);

        // A 26-bit layout: one leading bit, even parity, 8-bit facility code (A),
        // 16-bit card number (B), odd parity.
        private static string[] Wiegand26() => new[]
        {
            "Test 26 bit",                      // 0 description
            "3",                                // 1 manufacturer
            "1",                                // 2 format version
            "42",                               // 3 unique id
            "com.example.test26",               // 4 domain
            "26",                               // 5 reader output
            "2",                                // 6 fields
            "B",                                // 7 card number field
            "2",                                // 8 parity bits
            "0",                                // 9 card style flags
            "2",                                // 10 parity fields
            "",                                 // 11
            "FacilityCode,0,255,R,Unsigned",    // 12 A
            "CardNumber,0,65535,R,Unsigned",    // 13 B
            "", "", "", "", "", "",             // 14-19
            ".PAAAAAAAABBBBBBBBBBBBBBBBP",      // 20 identity row
            "...........................",      // 21 constant bits
            ".EXXXXXXXXXXXX.............",      // 22 even parity
            "..............XXXXXXXXXXXXO",      // 23 odd parity
            "X.X.X.X.X.X.X.X.X.X.X.X.X.",
            "X.X.X.X.X.X.X.X.X.X.X.X.X.",
            "X.X.X.X.X.X.X.X.X.X.X.X.X.",
            "X.X.X.X.X.X.X.X.X.X.X.X.X.",
            "X.X.X.X.X.X.X.X.X.X.X.X.X.",
            "X.X.X.X.X.X.X.X.X.X.X.X.X.",
        };

        /// <summary>
        /// The file name is fixed; this works because each test calls Write at most once in its own
        /// directory.
        /// </summary>
        private string Write(string[] lines)
        {
            var path = Path.Combine(dir, "format.cdf");
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// Convert.ToString(b, 2) drops leading zeros, so PadLeft restores 8 characters per byte;
        /// the last trail characters are then cut off. Example: a 26-bit mask in 4 bytes gives 32
        /// characters, and a trail of 6 leaves exactly the 26 layout bits.
        /// </summary>
        private static string Bits(byte[] value, int trail) =>
            string.Concat(value.Select(b => Convert.ToString(b, 2).PadLeft(8, '0'))).Substring(0, value.Length * 8 - trail);

        [Fact]
        public void ConvertsCdfLayoutIntoBerFormat()
        {
            using (var encoder = new CDFtoBEREncoder(Write(Wiegand26())))
            {
                encoder.Convert();

                var format = Decoder.Decode<Format>(encoder.BerEndodedByteArray);
                Assert.Equal("Test 26 bit", format.FormatDescription);
                Assert.Equal(26, format.LengthInBits);
                // Four fields: A and B from the field lines, plus the two parity rows, which come
                // back as ParityField1 and ParityField2.
                Assert.Equal(4, format.NumberOfFields);
                Assert.Equal(26, format.ReaderOutput);
                Assert.Equal("001", Bits(format.CardStyle.Value.Value, format.CardStyle.Value.TrailBitsCnt));

                var fields = format.Fields.ToList();
                Assert.Equal(new[] { "FacilityCode", "CardNumber", "ParityField1", "ParityField2" }, fields.Select(f => f.FieldName));

                var facility = fields[0].FieldType.NumericField;
                Assert.Equal(255, facility.Value.SequentialValues.EndingValue);
                // The identity row has 27 characters, but the mask has 26 bits starting at the
                // first 'P'. So the leading '.' is not a bit: P at 0 gives 0, the eight A's at 1-8
                // give 1, and the 16 B's plus the final P give 17 zeros.
                Assert.Equal("0" + new string('1', 8) + new string('0', 17), Bits(facility.Layout.Mask.Value, facility.Layout.Mask.TrailBitsCnt));

                var card = fields[1].FieldType.CardNumberField;
                Assert.Equal(65535, card.Value.SequentialValues.EndingValue);
                Assert.Equal(new string('0', 9) + new string('1', 16) + "0", Bits(card.Layout.Mask.Value, card.Layout.Mask.TrailBitsCnt));

                var even = fields[2].FieldType.ParityField;
                Assert.True(even.BitParity);
                // Dropping the leading '.' of row 22 puts 'E' at bit 0, and its X's at bits 1-12
                // form the 12 ones of the mask.
                Assert.Equal(0, even.BitPosition);
                Assert.Equal("0" + new string('1', 12) + new string('0', 13), Bits(even.Layout.Mask.Value, even.Layout.Mask.TrailBitsCnt));

                var odd = fields[3].FieldType.ParityField;
                Assert.False(odd.BitParity);
                // In row 23 without its leading '.', the X's cover bits 13-24 and 'O' sits at bit
                // 25.
                Assert.Equal(25, odd.BitPosition);
                Assert.Equal(new string('0', 13) + new string('1', 12) + "0", Bits(odd.Layout.Mask.Value, odd.Layout.Mask.TrailBitsCnt));
            }
        }

        [Fact]
        public void ConvertsALayoutWithoutLeadingPadding()
        {
            var lines = Wiegand26();
            // Rows 20-23 lose their first character and become exactly 26 long. The expected
            // card-number mask is unchanged, so the encoder accepts both the padded and the
            // unpadded row form.
            for (int i = 20; i < 24; i++)
                lines[i] = lines[i].Substring(1);

            using (var encoder = new CDFtoBEREncoder(Write(lines)))
            {
                encoder.Convert();

                var format = Decoder.Decode<Format>(encoder.BerEndodedByteArray);
                Assert.Equal(26, format.LengthInBits);
                var card = format.Fields.ToList()[1].FieldType.CardNumberField;
                Assert.Equal(new string('0', 9) + new string('1', 16) + "0", Bits(card.Layout.Mask.Value, card.Layout.Mask.TrailBitsCnt));
            }
        }

        [Fact]
        public void AcceptsUnusedParityRowsOfDotsOnly()
        {
            var lines = Wiegand26();
            // Rows 24-29 are the parity rows past the two in use; filled with dots only, they must
            // add no fields, so the count stays 4.
            for (int i = 24; i < 30; i++)
                lines[i] = "...........................";

            using (var encoder = new CDFtoBEREncoder(Write(lines)))
            {
                encoder.Convert();

                Assert.Equal(4, Decoder.Decode<Format>(encoder.BerEndodedByteArray).NumberOfFields);
            }
        }

        [Theory]
        [InlineData(1, "13", "manufacturer field value has to be lower than 13")]
        [InlineData(4, "org.example.test26", "unique ID has to start with domain name")]
        [InlineData(10, "3", "3 doesnt exist, there should be either 2 field or four")]
        [InlineData(8, "1", "identity field syntax borked; too many P's")]
        [InlineData(22, "X.X.X.X.X.X.X.X.X.X.X.X.X.", "parity specified in field differs from the parity number specified in line #10 of .cdf file")]
        public void ConsistencyCheckRejectsBrokenFile(int line, string text, string message)
        {
            var lines = Wiegand26();
            lines[line] = text;

            using (var encoder = new CDFtoBEREncoder(Write(lines)))
            {
                // The check is called on its own, without Convert, so it must detect these errors
                // from the file alone.
                var ex = Assert.Throws<InvalidDataException>(() => encoder.PerformCDFFileConsistencyCheck(false));
                Assert.Equal(message, ex.Message);
            }
        }
    }
}
