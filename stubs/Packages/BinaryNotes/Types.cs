// Stand-in for the BinaryNotes ASN.1 runtime (org.bn): the NULL and BIT STRING value types.
namespace org.bn.types
{
    /// <summary>The value of a NULL element.</summary>
    public class NullObject
    {
    }

    /// <summary>A BIT STRING: its bytes and the number of unused bits in the last byte.</summary>
    public class BitString
    {
        public BitString()
        {
            Value = new byte[0];
        }

        public BitString(byte[] value, int trailBitsCnt)
        {
            Value = value;
            TrailBitsCnt = trailBitsCnt;
        }

        public byte[] Value { get; set; }

        public int TrailBitsCnt { get; set; }
    }
}
