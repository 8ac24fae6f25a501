using System;
using System.IO;

using org.bn;
using org.bn.types;
using org.bn.coders;

namespace QuaroFen.Asn1
{
    /// <summary>
    /// Class containing methods for decoding <code>nf-format-MU</code> data.
    /// </summary>
    public class Decoder
    {

        #region  Constructor

        /// <summary>
        /// The class holds no state and every method is static, so an instance is never needed to
        /// decode.
        /// </summary>
        public Decoder()
        {

        }
       
        #endregion Constructor

        #region Public methods

        /// <summary>
        /// Decodes the specified ASN.1 BER encoded message
        /// into a <code>nf-format-MU</code> data object.
        /// </summary>
        /// <typeparam name="T">asn.1 class type</typeparam>
        /// <param name="message">A hexadecimal string representing the byte array to decode.</param>
        /// <returns>an object of the given asn.1 sequence type</returns>
        public static T Decode<T>(string message) 
        {
            // The hex text is converted to bytes first and then decoded with the same BER rules as
            // the byte array overload.
            return Decode<T>(Util.HexStringToByteArray(message));
        }

        /// <summary>
        /// Decodes the specified ASN.1 BER encoded message
        /// into a <code>nf-format-MU</code> data object.
        /// 
        /// </summary>
        /// <typeparam name="T">asn.1 class type</typeparam>
        /// <param name="message"> The byte array to decode.</param>
        /// <returns>an object of the given asn.1 sequence type </returns>
        public static T Decode<T>(Byte[] message)
        {
            // Decodes the whole array, from offset zero to its last byte.
            return Decode<T>(message, 0, message.Length);
        }

        /// <summary>
        /// Decodes the specified ASN.1 BER encoded message
        /// into a <code>nf-format-MU</code> data object.
        /// </summary>
        /// <typeparam name="T">asn.1 class type</typeparam>
        /// <param name="message">The byte array to decode.</param>
        /// <param name="offset">The starting offset.</param>
        /// <param name="length">The number of bytes to decode.</param>
        /// <returns>an object of the given asn.1 sequence type</returns>
        public static T Decode<T>(Byte[] message, Int32 offset, Int32 length)
        {
            // A new BER decoder is requested on every call, so no decoder state is shared between
            // calls.
            IDecoder decoder = CoderFactory.getInstance().newDecoder("BER");
            // The stream wraps the given range of the caller's array, so only bytes from offset up
            // to offset plus length are read. An offset or length outside the array makes this
            // constructor throw before anything is decoded.
            MemoryStream inStream = new MemoryStream(message, offset, length);
            try
            {
                T result = decoder.decode<T>(inStream);

                return result;
            }
            finally
            {
                // Closing in the finally block releases the stream whether decoding returns a
                // result or throws.
                inStream.Close();
            }
        }

        /// <summary>
        /// Decodes the specified ASN.1 PER-unaligned encoded message
        /// into a <code>nf-format-MU</code> data object.
        /// </summary>
        /// <typeparam name="T">asn.1 class type</typeparam>
        /// <param name="message">An unencoded hexadecimal string message</param>
        /// <returns>an object of the given asn.1 sequence type</returns>
        public static T DecodeUnalignedPER<T>(string message)
        {
            return DecodeUnalignedPER<T>(Util.HexStringToByteArray(message));
        }
      
        /// <summary>
        /// Decodes the specified ASN.1 PER-unaligned encoded message
        /// into a <code>nf-format-MU</code> data object.
        /// </summary>
        /// <typeparam name="T">asn.1 class type</typeparam>
        /// <param name="message">The byte array message to decode.</param>
        /// <returns>an object of the given asn.1 sequence type</returns>
        public static T DecodeUnalignedPER<T>(Byte[] message)
        {
            return DecodeUnalignedPER<T>(message, 0, message.Length);
        }

        /// <summary>
        /// Decodes the specified ASN.1 PER-unaligned encoded message
        /// into a <code>nf-format-MU</code> data object.
        /// </summary>
        /// <param name="message">The byte array representing the encoded message to decode.</param>
        /// <param name="offset">The starting offset.</param>
        /// <param name="length">The number of bytes to decode.</param>
        /// <returns>Returns an instance of the <code>nf-format-MU</code> class.</returns>
        public static T DecodeUnalignedPER<T>(Byte[] message, Int32 offset, Int32 length)
        {
            // "PER_U" selects unaligned PER, so the input must have been produced by an unaligned
            // PER encoder, not BER.
            IDecoder decoder = CoderFactory.getInstance().newDecoder("PER_U");
            // As with BER, only the requested range of the array is exposed to the decoder.
            MemoryStream inStream = new MemoryStream(message, offset, length);
            try
            {
                T result = decoder.decode<T>(inStream);
                return result;
            }
            finally
            {
                inStream.Close();
            }
        }
		#endregion Public methods
         
    }
}
