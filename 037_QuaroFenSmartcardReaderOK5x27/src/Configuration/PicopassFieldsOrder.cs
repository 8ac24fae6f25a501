/*
 * Holds a five-slot output order for the CSN, PACS and three custom fields, and converts it to and
 * from a 5-byte hex string. The value constructor rejects repeated fields, while the string
 * constructor casts each byte straight to the enum. Position i in the array becomes byte i of the
 * encoding. The DESFire EV1 order class inherits all of this unchanged.
 */
using System;
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class PicopassFieldsOrder
    {
        /// <summary>
        /// The byte values 0 to 4 are what GetEncoded writes for each slot.
        /// </summary>
        public enum FieldsOrderValue : byte
        {
            CARD_CSN_FIELD = 0,
            CARD_PACS_FIELD = 1,
            CARD_CUSTOM1_FIELD = 2,
            CARD_CUSTOM2_FIELD = 3,
            CARD_CUSTOM3_FIELD = 4
        }
        
        private const int NumberOfFields = 5;

        private FieldsOrderValue[] order = new FieldsOrderValue[NumberOfFields];
        /// <summary>
        /// Returns the internal array itself, so writing through it changes what GetEncoded
        /// produces and skips the repeat check.
        /// </summary>
        public PicopassFieldsOrder.FieldsOrderValue[] OrderValues
        {
            get { return order; }
        }

        public PicopassFieldsOrder(FieldsOrderValue value1, FieldsOrderValue value2, FieldsOrderValue value3, FieldsOrderValue value4, FieldsOrderValue value5)
        {
            this.order[0] = value1;
            this.order[1] = value2;
            this.order[2] = value3;
            this.order[3] = value4;
            this.order[4] = value5;

            // All the values must be different
            for (int i = 0; i < NumberOfFields; ++i)
            {
                for (int j = 0; j < NumberOfFields; ++j)
                {
                    // Every ordered pair of distinct slots is compared. For example, CSN, PACS,
                    // CSN, CUSTOM2, CUSTOM3 throws at i=0, j=2.
                    if (i != j)
                    {
                        if (this.order[i] == this.order[j])
                            throw new ArgumentException("Values are repeated");
                    }
                }
            }            
        }

        public PicopassFieldsOrder(string encoded)
        {
            // Needs at least 5 bytes. Repeated or undefined values are accepted without a check.
            byte[] encodedBuffer = Util.HexStringToByteArray(encoded);

            for (int i = 0; i < NumberOfFields; ++i)
            {
                // First value (encoded[0]) defines the first value of the order (byte[0]), second value (encoded[1]) defines byte[1]... etc
                this.order[i] = (FieldsOrderValue)encodedBuffer[i];
            }
        }

        internal string GetEncoded()
        {
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < NumberOfFields; ++i)
            {
                // For example, the order CUSTOM1, CSN, PACS, CUSTOM2, CUSTOM3 encodes as
                // "0200010304".
                builder.Append(((byte)(this.order[i])).ToString("X2"));
            }

            return builder.ToString();
        }
    }
}
