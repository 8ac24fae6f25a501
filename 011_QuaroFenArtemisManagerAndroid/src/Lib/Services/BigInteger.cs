using System.Text;

namespace QuaroFen.ArtemisManager.Android.Lib.Services
{
    /// <summary>
    /// A signed integer read from big-endian two's-complement bytes and written in any radix
    /// from 2 to 36 with lower-case digits and a leading '-' when negative, as Java's BigInteger
    /// does.
    /// </summary>
    internal sealed class BigInteger
    {
        const string Digits = "0123456789abcdefghijklmnopqrstuvwxyz";

        readonly System.Numerics.BigInteger value;

        public BigInteger(byte[] bigEndianTwosComplement)
        {
            var littleEndian = (byte[])bigEndianTwosComplement.Clone();
            System.Array.Reverse(littleEndian);
            value = new System.Numerics.BigInteger(littleEndian);
        }

        public string ToString(int radix)
        {
            if (radix < 2 || radix > 36)
            {
                radix = 10;
            }
            if (value.IsZero)
            {
                return "0";
            }
            var rest = System.Numerics.BigInteger.Abs(value);
            var text = new StringBuilder();
            while (!rest.IsZero)
            {
                text.Insert(0, Digits[(int)(rest % radix)]);
                rest /= radix;
            }
            if (value.Sign < 0)
            {
                text.Insert(0, '-');
            }
            return text.ToString();
        }

        public override string ToString()
        {
            return ToString(10);
        }
    }
}
