// Stand-in for the public-domain "BigInteger" class of namespace Code (an arbitrary-precision
// integer with radix parsing and printing): the members its callers use, over System.Numerics.
using System;
using System.Text;

namespace Code
{
    public class BigInteger
    {
        private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        private readonly System.Numerics.BigInteger value;

        /// <summary>Parses a number written in the given radix (2 to 36); a leading '-' makes it negative.</summary>
        public BigInteger(string value, int radix)
        {
            if (radix < 2 || radix > 36)
                throw new ArgumentException("Radix must be between 2 and 36.");

            var text = value.ToUpperInvariant();
            int start = 0;
            bool negative = false;
            if (text.Length > 0 && text[0] == '-')
            {
                negative = true;
                start = 1;
            }

            var result = System.Numerics.BigInteger.Zero;
            for (int i = start; i < text.Length; i++)
            {
                int digit = Digits.IndexOf(text[i]);
                if (digit < 0 || digit >= radix)
                    throw new ArithmeticException("Invalid string in constructor.");
                result = result * radix + digit;
            }
            this.value = negative ? -result : result;
        }

        /// <summary>Takes the bytes as one unsigned big-endian number.</summary>
        public BigInteger(byte[] inData)
        {
            var littleEndian = new byte[inData.Length + 1];
            for (int i = 0; i < inData.Length; i++)
                littleEndian[i] = inData[inData.Length - 1 - i];
            this.value = new System.Numerics.BigInteger(littleEndian);
        }

        /// <summary>Writes the number in the given radix (2 to 36), upper-case digits.</summary>
        public string ToString(int radix)
        {
            if (radix < 2 || radix > 36)
                throw new ArgumentException("Radix must be between 2 and 36.");

            if (value.IsZero)
                return "0";

            var rest = System.Numerics.BigInteger.Abs(value);
            var sb = new StringBuilder();
            while (!rest.IsZero)
            {
                int digit = (int)(rest % radix);
                sb.Insert(0, Digits[digit]);
                rest /= radix;
            }
            if (value.Sign < 0)
                sb.Insert(0, '-');
            return sb.ToString();
        }

        public override string ToString()
        {
            return ToString(10);
        }
    }
}
