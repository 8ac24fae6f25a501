/*
 * Holds a four-slot output order for the CSN and three custom fields, and converts it to and from
 * a 4-byte hex string. The value constructor rejects repeats, and the string constructor reads
 * bytes as-is. The DESFire order class inherits it unchanged.
 */
using System;
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class UltralightFieldsOrder
    {
        /// <summary>
        /// Value 1 has no member here. The remaining numbers match the CSN and custom values of the
        /// five-field Picopass enum.
        /// </summary>
        public enum FieldsOrderValue : byte
        {
            CARD_CSN_FIELD = 0,
            CARD_CUSTOM1_FIELD = 2,
            CARD_CUSTOM2_FIELD = 3,
            CARD_CUSTOM3_FIELD = 4
        }

        private const int NumberOfFields = 4;

        private FieldsOrderValue[] order = new FieldsOrderValue[NumberOfFields];
        /// <summary>
        /// Exposes the internal array, not a copy. Changes made through it reach GetEncoded
        /// directly and skip the repeat check.
        /// </summary>
        public UltralightFieldsOrder.FieldsOrderValue[] OrderValues
        {
            get { return order; }
        }

        public UltralightFieldsOrder(FieldsOrderValue value1, FieldsOrderValue value2, FieldsOrderValue value3, FieldsOrderValue value4)
        {
            this.order[0] = value1;
            this.order[1] = value2;
            this.order[2] = value3;
            this.order[3] = value4;

            // All the values must be different
            for (int i = 0; i < NumberOfFields; ++i)
            {
                for (int j = 0; j < NumberOfFields; ++j)
                {
                    if (i != j)
                    {
                        // Each slot is compared with the other three. For example, CSN, CUSTOM1,
                        // CUSTOM1, CUSTOM3 throws at i=1, j=2.
                        if (this.order[i] == this.order[j])
                            throw new ArgumentException("Values are repeated");
                    }
                }
            }
        }

        public UltralightFieldsOrder(string encoded)
        {
            // Needs at least 4 bytes. Each byte is cast straight to the enum, so 01 or a repeat is
            // taken without error.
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
                // Slot i becomes byte i. For example, CUSTOM3, CSN, CUSTOM1, CUSTOM2 encodes as
                // "04000203".
                builder.Append(((byte)(this.order[i])).ToString("X2"));
            }

            return builder.ToString();
        }
    }
}
