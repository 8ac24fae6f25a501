/*
 * Names the reader board models as byte codes, each with a Description attribute text, with 0xFF
 * set aside for Undefined. Codes run 0x00 to 0x09 without gaps, and ReaderCore (0x00) is the
 * default value, so an uninitialized BoardType reads as ReaderCore rather than Undefined.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public enum BoardType : byte
    {
            [Description("Reader Core")]
            ReaderCore = 0x00,

            [Description("Basic Reader Board")]
            BasicReaderBoard = 0x01,

            [Description("Enhanced Reader Board")]
            EnhancedReaderBoard = 0x02,

            [Description("OK5127CK Board")]
            OK5127CK = 0x03,

            [Description("E Passport Board")]
            EPassport = 0x04,
            
            [Description("Tesla Board")]
            TeslaBoard = 0x05,

            [Description("OK5427CK Board")]
            OK5427CK = 0x06,

            [Description("Universal Encoder Board")]
            UniversalEncoder = 0x07,

            [Description("SI Encoder Board")]
            SIEncoder = 0x08,

            [Description(" Board")]
            OK5127_Mini = 0x09,

            [Description("Undefined Board")]    
            Undefined = 0xFF
    }
}
