/*
 * Wraps a second group of native routines from the same 32-bit and 64-bit library pair and chooses
 * the build on each call from Environment.Is64BitProcess. ComputeHostSignature takes the key, uid
 * and both random values and fills hostSignature. VerifyCardSignature then receives only the
 * card's value, so anything carried over from the first call lives in native memory. Encrypt and
 * Decrypt pass an explicit input length together with a ref output length that the native side can
 * rewrite. This class keeps no state of its own.
 */
using System;
using System.Runtime.InteropServices;

namespace QuaroFen.Smartcard.Cryptography
{
    public class Crypto1
    {
        /// <summary>
        /// These are separate constants with the same file names the other wrappers use. Because
        /// the loader matches modules by name within a process, all the wrappers end up calling
        /// into the same loaded library.
        /// </summary>
        private const String CRYPTOUTILS_DLL_PATH = "CryptoUtils.dll";
        private const String CRYPTOUTILS_64_DLL_PATH = "CryptoUtils_x64.dll";

        /************* WIN32 API **************/

        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoCrypto1_computeHostSignature")]
        private static extern Byte ComputeHostSignature_win32(byte[] key, byte[] uid, byte[] cardRandom, byte[] readerRandom, byte[] hostSignature);

        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoCrypto1_verifyCardSignature")]
        private static extern Byte VerifyCardSignature_win32(byte[] cardSignature);

        /// <summary>
        /// outputLength is a ref ushort, marshalled as a pointer, so a value written by native code
        /// is visible to the caller after the call. C# requires it to be assigned before the call,
        /// and the native side can read that value as well as overwrite it.
        /// </summary>
        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoCrypto1_encrypt")]
        private static extern void Encrypt_win32(byte[] clearData, ushort inputLength, byte[] encryptedData, ref ushort outputLength);

        /// <summary>
        /// Unlike Encrypt, this entry point returns a byte, so decryption can report a status
        /// through its return value while encryption cannot.
        /// </summary>
        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoCrypto1_decrypt")]
        private static extern Byte Decrypt_win32(byte[] encryptedData, ushort inputLength, byte[] clearData, ref ushort outputLength);

        /************* WIN64 API **************/

        [DllImport(CRYPTOUTILS_64_DLL_PATH, EntryPoint = "algoCrypto1_computeHostSignature")]
        private static extern Byte ComputeHostSignature_x64(byte[] key, byte[] uid, byte[] cardRandom, byte[] readerRandom, byte[] hostSignature);

        [DllImport(CRYPTOUTILS_64_DLL_PATH, EntryPoint = "algoCrypto1_verifyCardSignature")]
        private static extern Byte VerifyCardSignature_x64(byte[] cardSignature);

        [DllImport(CRYPTOUTILS_64_DLL_PATH, EntryPoint = "algoCrypto1_encrypt")]
        private static extern void Encrypt_x64(byte[] clearData, ushort inputLength, byte[] encryptedData, ref ushort outputLength);

        [DllImport(CRYPTOUTILS_64_DLL_PATH, EntryPoint = "algoCrypto1_decrypt")]
        private static extern Byte Decrypt_x64(byte[] encryptedData, ushort inputLength, byte[] clearData, ref ushort outputLength);

        /// <summary>
        /// The native byte is returned as-is. The wrapper adds no checks on array sizes or
        /// contents, so any failure shows only in this value or in what the arrays hold afterwards.
        /// </summary>
        public static byte ComputeHostSignature(byte[] key, byte[] uid, byte[] cardRandom, byte[] readerRandom, byte[] hostSignature)
        {
            if (Environment.Is64BitProcess)
            {
                return ComputeHostSignature_x64(key, uid, cardRandom, readerRandom, hostSignature);
            }
            else
            {
                return ComputeHostSignature_win32(key, uid, cardRandom, readerRandom, hostSignature);
            }
        }

        public static byte VerifyCardSignature(byte[] cardSignature)
        {
            if (Environment.Is64BitProcess)
            {
                return VerifyCardSignature_x64(cardSignature);
            }
            else
            {
                return VerifyCardSignature_win32(cardSignature);
            }
        }

        /// <summary>
        /// encryptedData has no capacity argument, so it must already be large enough for the
        /// result. After the call, read outputLength to get whatever count the native side wrote
        /// there.
        /// </summary>
        public static void Encrypt(byte[] clearData, ushort inputLength, byte[] encryptedData, ref ushort outputLength)
        {
            if (Environment.Is64BitProcess)
            {
                Encrypt_x64(clearData, inputLength, encryptedData, ref outputLength);
            }
            else
            {
                Encrypt_win32(clearData, inputLength, encryptedData, ref outputLength);
            }
        }

        public static byte Decrypt(byte[] encryptedData, ushort inputLength, byte[] clearData, ref ushort outputLength)
        {
            if (Environment.Is64BitProcess)
            {
                return Decrypt_x64(encryptedData, inputLength, clearData, ref outputLength);
            }
            else
            {
                return Decrypt_win32(encryptedData, inputLength, clearData, ref outputLength);
            }
        }
    }
}
