// Stand-in for the BinaryNotes ASN.1 runtime (org.bn): the coder factory and the coder
// interfaces. "BER" gives the reflection based BER coder; other encoding names are refused.
using System;
using System.IO;
using org.bn.coders;
using org.bn.coders.ber;
using org.bn.metadata;

namespace org.bn
{
    public interface IEncoder
    {
        void encode<T>(T obj, Stream stream);
    }

    public interface IDecoder
    {
        T decode<T>(Stream stream);
    }

    public class CoderFactory
    {
        private static readonly CoderFactory instance = new CoderFactory();

        public static CoderFactory getInstance()
        {
            return instance;
        }

        public IEncoder newEncoder(string encodingSchema)
        {
            if (encodingSchema == "BER")
            {
                return new BEREncoder();
            }
            // Encoding names other than "BER" throw here, whereas the BinaryNotes factory also
            // builds DER and PER coders.
            throw new NotSupportedException("ASN.1 encoding '" + encodingSchema + "' is not available");
        }

        public IDecoder newDecoder(string encodingSchema)
        {
            if (encodingSchema == "BER")
            {
                return new BERDecoder();
            }
            throw new NotSupportedException("ASN.1 encoding '" + encodingSchema + "' is not available");
        }

        public IASN1PreparedElementData newPreparedElementData(Type objectClass)
        {
            return ASN1PreparedElementData.For(objectClass);
        }
    }
}

namespace org.bn.coders
{
    public interface IASN1PreparedElementData
    {
    }

    public interface IASN1PreparedElement
    {
        void initWithDefaults();

        IASN1PreparedElementData PreparedData { get; }
    }

    /// <summary>Universal tag numbers of the types the coder handles.</summary>
    public static class UniversalTags
    {
        public const int Boolean = 1;
        public const int Integer = 2;
        public const int BitString = 3;
        public const int OctetString = 4;
        public const int Null = 5;
        public const int Enumerated = 10;
        public const int UTF8String = 12;
        public const int Sequence = 16;
        public const int Set = 17;
    }
}
