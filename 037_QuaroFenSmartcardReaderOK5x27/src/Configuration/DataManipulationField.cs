/*
 * Describes how one card data field is shaped before output: optional filtering of a byte from one
 * side, an output format, optional byte-order reversal and optional padding to a length. It
 * converts to and from a fixed 9-byte hex record. The format classes embed this record once per
 * field at 9-byte strides. GetEncoded writes bytes 0 to 8 in the same order the string constructor
 * reads them.
 */
using System;
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class DataManipulationField
    {
        private bool enableFiltering;
        public bool EnableFiltering
        {
            get { return enableFiltering; }
            set { enableFiltering = value; }
        }

        private byte filterByte;
        public byte FilterByte
        {
            get { return filterByte; }
            set { filterByte = value; }
        }

        private Direction filterDirection;
        public Direction FilterDirection
        {
            get { return filterDirection; }
            set { filterDirection = value; }
        }

        private OutputFormat outputFormat;
        public OutputFormat OutputFormat
        {
            get { return outputFormat; }
            set { outputFormat = value; }
        }

        private bool reverseByteOrder;
        public bool ReverseByteOrder
        {
            get { return reverseByteOrder; }
            set { reverseByteOrder = value; }
        }

        private bool enablePadding;
        public bool EnablePadding
        {
            get { return enablePadding; }
            set { enablePadding = value; }
        }

        private byte paddingByte;
        public byte PaddingByte
        {
            get { return paddingByte; }
            set { paddingByte = value; }
        }

        private Direction paddingDirection;
        public Direction PaddingDirection
        {
            get { return paddingDirection; }
            set { paddingDirection = value; }
        }

        private byte paddingLength;
        public byte PaddingLength
        {
            get { return paddingLength; }
            set { paddingLength = value; }
        }

        /// <summary>
        /// Each Append adds one byte, giving 18 hex characters. The format classes rely on this
        /// exact width for their field offsets.
        /// </summary>
        internal string GetEncoded()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(this.EnableFiltering == true ? "01" : "00");                 // Filtering ON/OFF
            builder.Append(this.FilterByte.ToString("X2"));                             // The byte to filter
            builder.Append(((byte)(this.FilterDirection)).ToString("X2"));              // The filter direction (left/right)

            builder.Append(((byte)(this.OutputFormat)).ToString("X2"));                 // The output format

            builder.Append(this.ReverseByteOrder == true ? "01" : "00");                // This is the "Reverse Byte Order" option

            builder.Append(this.EnablePadding == true ? "01" : "00");                   // Padding
            builder.Append(this.PaddingByte.ToString("X2"));                            // The padding byte
            builder.Append(((byte)(this.PaddingDirection)).ToString("X2"));             // The padding direction (left/right)
            // PaddingLength is a byte, so padding is limited to 0 to 255.
            builder.Append(this.PaddingLength.ToString("X2"));                          // The padding length

            return builder.ToString();
        }

        /// <summary>
        /// All settings start at their defaults: flags false, bytes 0 and enums at value 0.
        /// </summary>
        public DataManipulationField()
        {
        }

        /// <summary>
        /// Needs at least 9 bytes. Bytes past index 8 are ignored.
        /// </summary>
        public DataManipulationField(string encoded)
        {
            byte[] encodedBuffer = Util.HexStringToByteArray(encoded);

            // Any non-zero byte reads as true for each flag. GetEncoded writes 01 back.
            this.EnableFiltering = encodedBuffer[0] == 0x00 ? false : true;
            this.FilterByte = encodedBuffer[1];
            // Enum casts take any byte as-is, whether or not it names a defined member.
            this.FilterDirection = (Direction)encodedBuffer[2];

            this.OutputFormat = (OutputFormat)encodedBuffer[3];

            this.ReverseByteOrder = encodedBuffer[4] == 0x00 ? false : true;

            this.EnablePadding = encodedBuffer[5] == 0x00 ? false : true;
            this.PaddingByte = encodedBuffer[6];
            this.PaddingDirection = (Direction)encodedBuffer[7];
            this.PaddingLength = encodedBuffer[8];
        }
    }
}
