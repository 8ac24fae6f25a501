/*
 * Forwards a key-derivation routine and its setup routine to the native library build that matches
 * the process bitness. Init takes no arguments while Process carries every input explicitly, so
 * any effect of Init is kept inside the native library. This class does not enforce calling Init
 * first.
 */
using System;
using System.Runtime.InteropServices;

namespace QuaroFen.Smartcard.Cryptography
{
    public class KDFNist
    {
        private const String CRYPTOUTILS_DLL_PATH = "CryptoUtils.dll";
        private const String CRYPTOUTILS_X64_DLL_PATH = "CryptoUtils_x64.dll";

        /************* WIN32 API **************/

        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoKDFNist_process")]
        private static extern void algoKDFNist_process_win32(byte[] masterKey, ushort masterKeyLength, byte[] input, ushort inputLength, byte[] output, ushort requestedOutputLength, byte derivationConstant, byte prfType);

        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoKDFNist_init")]
        private static extern void algoKDFNist_init_win32();

        /************* WIN64 API **************/

        [DllImport(CRYPTOUTILS_X64_DLL_PATH, EntryPoint = "algoKDFNist_process")]
        private static extern void algoKDFNist_process_x64(byte[] masterKey, ushort masterKeyLength, byte[] input, ushort inputLength, byte[] output, ushort requestedOutputLength, byte derivationConstant, byte prfType);

        [DllImport(CRYPTOUTILS_X64_DLL_PATH, EntryPoint = "algoKDFNist_init")]
        private static extern void algoKDFNist_init_x64();

        /// <summary>
        /// masterKeyLength, inputLength and requestedOutputLength are ushorts passed apart from
        /// their arrays, so each is capped at 65535 and must not exceed its array's size. The
        /// output array must hold at least requestedOutputLength bytes. derivationConstant and
        /// prfType are passed through without any check.
        /// </summary>
        public static void Process(byte[] masterKey, ushort masterKeyLength, byte[] input, ushort inputLength, byte[] output, ushort requestedOutputLength, byte derivationConstant, byte prfType)
        {
            if (Environment.Is64BitProcess)
            {
                algoKDFNist_process_x64(masterKey, masterKeyLength, input, inputLength, output, requestedOutputLength, derivationConstant, prfType);
            }
            else
            {
                algoKDFNist_process_win32(masterKey, masterKeyLength, input, inputLength, output, requestedOutputLength, derivationConstant, prfType);
            }
        }

        public static void Init()
        {
            if (Environment.Is64BitProcess)
            {
                algoKDFNist_init_x64();
            }
            else
            {
                algoKDFNist_init_win32();
            }
        }
    }
}
