using System;
using System.IO;
using System.Text;

using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.types;
using org.bn.utils;

namespace QuaroFen.Asn1
{
    /// <summary>
    /// Class containing methods for encoding <code>nf-format-MU</code> data.
    /// </summary>
    public class Encoder
    {
        #region  Constructor

        /// <summary>
        /// The class holds no state and every method is static, so an instance is never needed to
        /// encode.
        /// </summary>
        public Encoder()
        {

        }

        #endregion Constructor

        #region Public methods

        /// <summary>
        ///  Encodes the supplied unencoded <code>nf-format-MU</code> data
        ///  object into a BER encoded message (returned as a hexadecimal string).
        /// </summary>
        /// <typeparam name="T">asn.1 class type</typeparam>
        /// <param name="t">The unencoded  data object.</param>
        /// <returns>A hexadecimal string representing the ASN.1 BER encoded message</returns>
        public static string Encode<T>(T t) where T : IASN1PreparedElement
        {
            StringBuilder @string = new StringBuilder { };
            // A fresh BER encoder is created for each call.
            IEncoder encoder = CoderFactory.getInstance().newEncoder("BER");
            MemoryStream outStream = new MemoryStream();
            try
            {
                encoder.encode<T>(t, outStream);
                // Resetting the position does not affect the conversion below, which reads the
                // buffer directly by index.
                outStream.Position = 0;
                // GetBuffer returns the stream's internal array, which can be larger than the data
                // written. The explicit length limits the hex text to the encoded bytes, so a 5
                // byte encoding gives 10 hex characters even if the buffer holds 256.
                String resString = Util.ByteArrayToHexString(outStream.GetBuffer(), 0,
                                                    (Int32)outStream.Length);

                // The builder starts empty, so the result is the same as the hex text itself.
                return @string.Append(resString).ToString();
            }
            finally
            {
                outStream.Close();
            }
        }
       
        /// <summary>
        /// Encodes the supplied <code>nf-format-MU</code> data object into a BER encoded message
        /// (returned as a byte array).
        /// </summary>
        /// <typeparam name="T">asn.1 class type</typeparam>
        /// <param name="t">The unencoded readerConfiguration file data object.</param>
        /// <returns>An array of bytes representing the ASN.1 BER encoded message</returns>
        public static Byte[] EncodeAsByteArray<T>(T t) where T : IASN1PreparedElement
        {
            // A fresh BER encoder is created for each call.
            IEncoder encoder = CoderFactory.getInstance().newEncoder("BER");
            MemoryStream outStream = new MemoryStream();
            try
            {
                encoder.encode<T>(t, outStream);
                outStream.Position = 0;
                // ToArray copies exactly Length bytes regardless of position, so the returned
                // array has no trailing buffer padding and stays valid after the stream is closed.
                return outStream.ToArray();
            }
            finally
            {
                // The stream is closed after the array has been copied, whether encoding succeeded
                // or threw.
                outStream.Close();
            }
        }

        /// <summary>
        /// Encodes the supplied unencoded <code>nf-format-MU</code> data object
        /// into a PER-unaligned encoded message (returned as a hexadecimal string).
        /// </summary>
        /// <typeparam name="T">asn.1 class type</typeparam>
        /// <param name="t"> The unencoded data object.</param>
        /// <returns>A hexadecimal string message representing the ASN.1 PER-unaligned encoded message</returns>
        public static string EncodeUnalignedPER<T>(T t) where T : IASN1PreparedElement
        {
            StringBuilder @string = new StringBuilder { };
            // "PER_U" produces unaligned PER, which only the PER decoding methods can read back,
            // not the BER ones.
            IEncoder encoder = CoderFactory.getInstance().newEncoder("PER_U");
            MemoryStream outStream = new MemoryStream();
            try
            {
                encoder.encode<T>(t, outStream);
                outStream.Position = 0;
                // Only the written length of the internal buffer is converted, which excludes
                // unused capacity.
                String resString = Util.ByteArrayToHexString(outStream.GetBuffer(), 0,
                                                    (Int32)outStream.Length);

                return @string.Append(resString).ToString();
            }
            finally
            {
                outStream.Close();
            }
        }

        /// <summary>
        /// Encodes the supplied unencoded <code> nf-format-MU</code> data object into a PER-unaligned message
        /// (returned as a byte array).
        /// </summary>
        /// <typeparam name="T">asn.1 class type</typeparam>
        /// <param name="t">The unencoded data object.</param>
        /// <returns>An array of bytes message representing the ASN.1 PER-unaligned encoded message</returns>
        public static Byte[] EncodeUnalignedPERAsByteArray<T>(T t) where T : IASN1PreparedElement
        {
            IEncoder encoder = CoderFactory.getInstance().newEncoder("PER_U");
            MemoryStream outStream = new MemoryStream();
            try
            {
                encoder.encode<T>(t, outStream);
                outStream.Position = 0;
                // Returns a copy sized to the encoded data, so it stays valid after the stream is
                // closed.
                return outStream.ToArray();
            }
            finally
            {
                outStream.Close();
            }
        }
				#endregion Public methods
    }
}
