/*
 * Records the order in which the CSN and PACS fields are output, as a two-slot array of
 * byte-valued enum entries. The value constructor rejects a repeated value. The string constructor
 * copies the decoded bytes as they are, and GetEncoded writes each slot as two hex digits.
 * ISO14443AFieldsOrder reuses this class unchanged.
 */
using System;
using System.Linq;
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class SeosFieldsOrder
    {
        public enum FieldsOrderValue : byte
        {
            CARD_CSN_FIELD = 0,
            CARD_PACS_FIELD = 1,
        };

        private const int NumberOfFields = 2;
        private FieldsOrderValue[] order = new FieldsOrderValue[NumberOfFields];
        /// <summary>
        /// Returns the internal array itself rather than a copy, so a caller that writes to it
        /// changes the stored order and skips the duplicate check.
        /// </summary>
        public FieldsOrderValue[] OrderValues { get { return order; } }

        /// <summary>
        /// Compares every pair of slots. With two slots, passing CSN twice throws
        /// ArgumentException, while PACS then CSN is accepted.
        /// </summary>
        public SeosFieldsOrder(FieldsOrderValue value1, FieldsOrderValue value2)
        {
            order[0] = value1;
            order[1] = value2;
            for (int i = 0; i < NumberOfFields; i++)
            {
                for (int j = 0; j < NumberOfFields; j++)
                {
                    if (j == i) continue;
                    if (order[i] == order[j])
                    {
                        throw new ArgumentException("Values are repeated");
                    }
                }
            }
        }

        /// <summary>
        /// Does no duplicate or range check. The enum cast accepts any byte, so "0505" yields two
        /// identical values that are outside the enum.
        /// </summary>
        public SeosFieldsOrder(string encoded)
        {
            byte[] data = Util.HexStringToByteArray(encoded);
            for (int i = 0; i < NumberOfFields; i++)
            {
                order[i] = (FieldsOrderValue)data[i];
            }
        }

        /// <summary>
        /// PACS then CSN encodes as "0100".
        /// </summary>
        internal string GetEncoded()
		{
            StringBuilder encoded = new StringBuilder();
			for (int i = 0; i < NumberOfFields; i++)
            {
                encoded.Append(((byte)order[i]).ToString("X2"));
            }
            return encoded.ToString();
        }
    }

    public class ISO14443AFieldsOrder : SeosFieldsOrder
    {
        public ISO14443AFieldsOrder(FieldsOrderValue value1, FieldsOrderValue value2) : base(value1, value2) { }
        public ISO14443AFieldsOrder(string encoded) : base(encoded) { }
    }
}
