/*
 * Holds two one-byte option masks taken from a raw configuration block and exposes each option bit
 * as a boolean property. Byte 4 becomes FIPS_OUTPUT and byte 5 becomes FASCN_FORMAT, each kept as
 * a two-digit hex string. Every getter parses the current string with Convert.ToByte(…, 16) and
 * tests one mask. Every setter parses the string, sets or clears one bit, and writes the string
 * back. The string stays the only state, so a caller that assigns FIPS_OUTPUT or FASCN_FORMAT
 * directly changes what all the related properties report.
 */
using System;

namespace QuaroFen.ArtemisManager.Configuration.Chuid
{
    /// <summary>
    /// Provides a way to manage a FASCN->CHUID conversion in Artemis
    /// </summary>
    public class ChuidConfigurationParameters
    {
        /// <summary>
        /// Contructor to which the configuration settings should be passed
        /// </summary>
        public ChuidConfigurationParameters(byte[] rawData)
        {
            // rawData needs at least six bytes, or indexing throws; only bytes 4 and 5 are read.
            // They are written as lowercase hex here, while the setters write uppercase, which is
            // harmless because base-16 parsing ignores case.
            this.FIPS_OUTPUT = rawData[4].ToString("x2");
            this.FASCN_FORMAT = rawData[5].ToString("x2");
        }

        /// <summary>
        /// Defines the various FIPS options
        /// </summary>
        public const byte FIPS_OUTPUT_APPEND_FASCAN = 0x04;
        /// <summary>
        /// Defines the various FIPS options
        /// </summary>
        public const byte FIPS_OUTPUT_APPEND_GUID = 0x08;
        /// <summary>
        /// Defines the various FIPS options
        /// </summary>
        public const byte FIPS_OUTPUT_APPEND_EXPIRATION = 0x10;
        /// <summary>
        /// Defines the various FIPS options
        /// </summary>
        public const byte FIPS_OUTPUT_GSA75BIT = 0x20;
        /// <summary>
        /// Defines the various FIPS options
        /// </summary>
        public const byte FIPS_OUTPUT_AMAG58 = 0x40;

        /// <summary>
        /// Configuration value of the FIPS options
        /// </summary>
        public string FIPS_OUTPUT { get; set; }

        /// <summary>
        /// Defines the various FASCN options
        /// </summary>
        public const byte FASCN_FORMAT_GUIDFALLBACK = 0x20;
        /// <summary>
        /// Defines the various FASCN options
        /// </summary>
        public const byte FASCN_FORMAT_REMOVEPARITY = 0x10;
        /// <summary>
        /// Defines the various FASCN options
        /// </summary>
        public const byte FASCN_FORMAT_APPENDEXPIRATION = 0x10;
        /// <summary>
        /// Defines the various FASCN options
        /// </summary>
        public const byte FASCN_FORMAT_REMOVEOVERHEAD = 0x08;
        /// <summary>
        /// Defines the various FASCN options
        /// </summary>
        public const byte FASCN_FORMAT_REVERSENIBBLE = 0x04;
        /// <summary>
        /// Defines the various FASCN options
        /// </summary>
        public const byte FASCN_FORMAT_TRUNCATE64B = 0x2;
        /// <summary>
        /// Defines the various FASCN options
        /// </summary>
        public const byte FASCN_FORMAT_TRUNCATE40B = 0x1;
        /// <summary>
        /// Defines the various FASCN options
        /// </summary>
        public const byte FASCN_FORMAT_NONE = 0x0;

        /// <summary>
        /// Configuration value of the FASCN options
        /// </summary>
        public string FASCN_FORMAT { get; set; }

        /// <summary>
        /// Define if FASCN is to be appended to the output
        /// </summary>
        public bool IsAppendFASCN
        {
            get
            {
                // The string is reparsed on every read, so a non-hex value throws FormatException
                // and a value above FF throws OverflowException. Example: with FIPS_OUTPUT "0c",
                // 0x0C & 0x04 = 0x04, so this returns true.
                return (Convert.ToByte(this.FIPS_OUTPUT, 16) & FIPS_OUTPUT_APPEND_FASCAN) == FIPS_OUTPUT_APPEND_FASCAN;
            }
            set
            {

                // This is a read-modify-write on the stored string, so bits that belong to the
                // other FIPS properties keep their values.
                var tempdefaultValue = Convert.ToByte(this.FIPS_OUTPUT, 16);
                if (value)
                {
                    // The compound |= compiles on a byte because it casts implicitly, while the
                    // plain & form below needs an explicit cast.
                    tempdefaultValue |= FIPS_OUTPUT_APPEND_FASCAN;
                }
                else
                {
                    // ~ promotes the constant to int (~0x04 is 0xFFFFFFFB), and the byte cast
                    // brings the result back into range. Example: 0x0C & ~0x04 gives 0x08, stored
                    // as "08".
                    tempdefaultValue = (byte)(tempdefaultValue & ~FIPS_OUTPUT_APPEND_FASCAN);
                }
                // The result is always two uppercase digits, for example 0x08 becomes "08", so the
                // string keeps the two-character width the constructor produced.
                this.FIPS_OUTPUT = tempdefaultValue.ToString("X2");
            }
        }

        /// <summary>
        /// Tests bit 0x08 of the same FIPS byte. With "0c" this is true as well, because 0x0C holds
        /// both 0x04 and 0x08.
        /// </summary>
        public bool IsAppendGUID
        {
            get
            {
                return (Convert.ToByte(this.FIPS_OUTPUT, 16) & FIPS_OUTPUT_APPEND_GUID) == FIPS_OUTPUT_APPEND_GUID;
            }
            set
            {

                var tempdefaultValue = Convert.ToByte(this.FIPS_OUTPUT, 16);
                if (value)
                {
                    tempdefaultValue |= FIPS_OUTPUT_APPEND_GUID;
                }
                else
                {
                    tempdefaultValue = (byte)(tempdefaultValue & ~FIPS_OUTPUT_APPEND_GUID);
                }
                this.FIPS_OUTPUT = tempdefaultValue.ToString("X2");
            }
        }
        /// <summary>
        /// Tests bit 0x10. Example: setting it on "0C" gives 0x0C | 0x10 = 0x1C, stored as "1C".
        /// </summary>
        public bool IsAppendExpiration
        {
            get
            {
                return (Convert.ToByte(this.FIPS_OUTPUT, 16) & FIPS_OUTPUT_APPEND_EXPIRATION) == FIPS_OUTPUT_APPEND_EXPIRATION;
            }
            set
            {

                var tempdefaultValue = Convert.ToByte(this.FIPS_OUTPUT, 16);
                if (value)
                {
                    tempdefaultValue |= FIPS_OUTPUT_APPEND_EXPIRATION;
                }
                else
                {
                    tempdefaultValue = (byte)(tempdefaultValue & ~FIPS_OUTPUT_APPEND_EXPIRATION);
                }
                this.FIPS_OUTPUT = tempdefaultValue.ToString("X2");
            }
        }
        /// <summary>
        /// Tests bit 0x20 of the FIPS byte. Nothing here clears the other FIPS bits when this one
        /// is set, so it can coexist with IsAMAG58.
        /// </summary>
        public bool IsGSAFormat
        {
            get
            {
                return (Convert.ToByte(this.FIPS_OUTPUT, 16) & FIPS_OUTPUT_GSA75BIT) == FIPS_OUTPUT_GSA75BIT;
            }
            set
            {

                var tempdefaultValue = Convert.ToByte(this.FIPS_OUTPUT, 16);
                if (value)
                {
                    tempdefaultValue |= FIPS_OUTPUT_GSA75BIT;
                }
                else
                {
                    tempdefaultValue = (byte)(tempdefaultValue & ~FIPS_OUTPUT_GSA75BIT);
                }
                this.FIPS_OUTPUT = tempdefaultValue.ToString("X2");
            }
        }
        /// <summary>
        /// Tests bit 0x40. No property covers bits 0x01, 0x02 or 0x80 of the FIPS byte, but every
        /// setter carries those bits through unchanged.
        /// </summary>
        public bool IsAMAG58
        {
            get
            {
                return (Convert.ToByte(this.FIPS_OUTPUT, 16) & FIPS_OUTPUT_AMAG58) == FIPS_OUTPUT_AMAG58;
            }
            set
            {

                var tempdefaultValue = Convert.ToByte(this.FIPS_OUTPUT, 16);
                if (value)
                {
                    tempdefaultValue |= FIPS_OUTPUT_AMAG58;
                }
                else
                {
                    tempdefaultValue = (byte)(tempdefaultValue & ~FIPS_OUTPUT_AMAG58);
                }
                this.FIPS_OUTPUT = tempdefaultValue.ToString("X2");
            }
        }


        /// <summary>
        /// From here on the properties work on FASCN_FORMAT, the second byte, instead of
        /// FIPS_OUTPUT. This one tests FASCN_FORMAT_GUIDFALLBACK (0x20).
        /// </summary>
        public bool IsPIVFallback
        {
            get
            {
                return (Convert.ToByte(this.FASCN_FORMAT, 16) & FASCN_FORMAT_GUIDFALLBACK) == FASCN_FORMAT_GUIDFALLBACK;
            }
            set
            {

                var tempdefaultValue = Convert.ToByte(this.FASCN_FORMAT, 16);
                if (value)
                {
                    tempdefaultValue |= FASCN_FORMAT_GUIDFALLBACK;
                }
                else
                {
                    tempdefaultValue = (byte)(tempdefaultValue & ~FASCN_FORMAT_GUIDFALLBACK);
                }
                this.FASCN_FORMAT = tempdefaultValue.ToString("X2");
            }
        }
        /// <summary>
        /// Tests 0x10, which is the same value as FASCN_FORMAT_APPENDEXPIRATION. Any byte with that
        /// bit set therefore matches both constants.
        /// </summary>
        public bool IsRemoveparityReduceBCDdigits
        {
            get
            {
                return (Convert.ToByte(this.FASCN_FORMAT, 16) & FASCN_FORMAT_REMOVEPARITY) == FASCN_FORMAT_REMOVEPARITY;
            }
            set
            {

                var tempdefaultValue = Convert.ToByte(this.FASCN_FORMAT, 16);
                if (value)
                {
                    tempdefaultValue |= FASCN_FORMAT_REMOVEPARITY;
                }
                else
                {
                    tempdefaultValue = (byte)(tempdefaultValue & ~FASCN_FORMAT_REMOVEPARITY);
                }
                this.FASCN_FORMAT = tempdefaultValue.ToString("X2");
            }
        }
        /// <summary>
        /// Tests bit 0x08 of the FASCN byte. Example: "0C" reads as true here and in
        /// IsReversenibble, because 0x0C holds 0x08 and 0x04.
        /// </summary>
        public bool IsRemoveoverhead128Bit
        {
            get
            {
                return (Convert.ToByte(this.FASCN_FORMAT, 16) & FASCN_FORMAT_REMOVEOVERHEAD) == FASCN_FORMAT_REMOVEOVERHEAD;
            }
            set
            {

                var tempdefaultValue = Convert.ToByte(this.FASCN_FORMAT, 16);
                if (value)
                {
                    tempdefaultValue |= FASCN_FORMAT_REMOVEOVERHEAD;
                }
                else
                {
                    tempdefaultValue = (byte)(tempdefaultValue & ~FASCN_FORMAT_REMOVEOVERHEAD);
                }
                this.FASCN_FORMAT = tempdefaultValue.ToString("X2");
            }
        }
        public bool IsReversenibble
        {
            get
            {
                return (Convert.ToByte(this.FASCN_FORMAT, 16) & FASCN_FORMAT_REVERSENIBBLE) == FASCN_FORMAT_REVERSENIBBLE;
            }
            set
            {

                var tempdefaultValue = Convert.ToByte(this.FASCN_FORMAT, 16);
                if (value)
                {
                    tempdefaultValue |= FASCN_FORMAT_REVERSENIBBLE;
                }
                else
                {
                    tempdefaultValue = (byte)(tempdefaultValue & ~FASCN_FORMAT_REVERSENIBBLE);
                }
                this.FASCN_FORMAT = tempdefaultValue.ToString("X2");
            }
        }
        /// <summary>
        /// Tests bit 0x02. Nothing here clears bit 0x01 when this one is set, so both truncation
        /// flags can be on at once.
        /// </summary>
        public bool IsTruncate64b
        {
            get
            {
                return (Convert.ToByte(this.FASCN_FORMAT, 16) & FASCN_FORMAT_TRUNCATE64B) == FASCN_FORMAT_TRUNCATE64B;
            }
            set
            {

                var tempdefaultValue = Convert.ToByte(this.FASCN_FORMAT, 16);
                if (value)
                {
                    tempdefaultValue |= FASCN_FORMAT_TRUNCATE64B;
                }
                else
                {
                    tempdefaultValue = (byte)(tempdefaultValue & ~FASCN_FORMAT_TRUNCATE64B);
                }
                this.FASCN_FORMAT = tempdefaultValue.ToString("X2");
            }
        }
        /// <summary>
        /// Tests bit 0x01, the lowest bit of the FASCN byte.
        /// </summary>
        public bool Truncate40b
        {
            get
            {
                return (Convert.ToByte(this.FASCN_FORMAT, 16) & FASCN_FORMAT_TRUNCATE40B) == FASCN_FORMAT_TRUNCATE40B;
            }
            set
            {

                var tempdefaultValue = Convert.ToByte(this.FASCN_FORMAT, 16);
                if (value)
                {
                    tempdefaultValue |= FASCN_FORMAT_TRUNCATE40B;
                }
                else
                {
                    tempdefaultValue = (byte)(tempdefaultValue & ~FASCN_FORMAT_TRUNCATE40B);
                }
                this.FASCN_FORMAT = tempdefaultValue.ToString("X2");
            }
        }
        /// <summary>
        /// Unlike the other properties, this compares the whole byte with 0 rather than testing a
        /// single bit. It is true only when every FASCN flag is off, for example "00", and false
        /// for "01".
        /// </summary>
        public bool NONE
        {
            get
            {
                return Convert.ToByte(this.FASCN_FORMAT, 16) == FASCN_FORMAT_NONE;
            }
            set
            {

                var tempdefaultValue = Convert.ToByte(this.FASCN_FORMAT, 16);
                if (value)
                {
                    // Setting true clears every FASCN flag at once, so all the FASCN properties
                    // above then read false.
                    tempdefaultValue = FASCN_FORMAT_NONE;
                }
                else
                {
                    // ~0x0 masks nothing, so setting false leaves the byte's value as it was and
                    // only rewrites the string in uppercase.
                    tempdefaultValue = (byte)(tempdefaultValue & ~FASCN_FORMAT_NONE);
                }
                this.FASCN_FORMAT = tempdefaultValue.ToString("X2");
            }
        }
    }

}
