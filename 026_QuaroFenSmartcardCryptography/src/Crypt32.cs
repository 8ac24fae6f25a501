/*
 * Exposes one native cryptography library to managed code as static methods and picks, on every
 * call, between a 32-bit and a 64-bit build of that library. Each public method tests
 * Environment.Is64BitProcess and forwards its arguments unchanged to the extern declared for that
 * bitness, returning whatever the native side returns. The class has no fields. SetDiversifiedKey
 * and Reset produce no output, and VerifyCardSignature receives only the card's value, so whatever
 * they set or compare against is held inside the native library, not here. Output arrays are
 * filled in place by native code, so callers must allocate them at the size the native routine
 * expects.
 */
using System;
using System.Runtime.InteropServices;

namespace QuaroFen.Smartcard.Cryptography
{
    public class Crypt32
    {
        /// <summary>
        /// These are bare file names, so the loader looks for them in its usual DLL search
        /// locations, such as the application directory. Only the build that matches the process
        /// bitness has to be present, because a DllImport target is bound on the first call to it.
        /// </summary>
        private const String CRYPTOUTILS_DLL_PATH = "CryptoUtils.dll";
        private const String CRYPTOUTILS_X64_DLL_PATH = "CryptoUtils_x64.dll";

        /************* WIN32 API **************/

        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoCrypt32_setDiversifiedKey")]
        private static extern void SetDiversifiedKey_win32(byte[] diversifiedKey);

        /// <summary>
        /// The output argument has no length, so native code writes into it with no bound supplied
        /// from this side, and the caller must allocate it large enough.
        /// </summary>
        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoCrypt32_sign")]
        private static extern void Sign_win32(byte[] data, ushort length, byte[] output);

        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoCrypt32_computeHostSignature")]
        private static extern void ComputeHostSignature_win32(byte[] purse, byte[] output);

        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoCrypt32_verifyCardSignature")]
        private static extern byte VerifyCardSignature_win32(byte[] cardSignature);

        /// <summary>
        /// It takes no arguments, so it can only act on state that is kept inside the native
        /// library.
        /// </summary>
        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoCrypt32_reset")]
        private static extern void Reset_win32();

        /// <summary>
        /// The length is a ushort, so an int length cast to it wraps rather than failing: for
        /// example, 70000 becomes 70000 - 65536 = 4464.
        /// </summary>
        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoCrypt32_picoAlgoSoftInit")]
        private static extern void PicoAlgoSoftInit_win32(byte[] input, ushort length);

        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoCrypt32_picoAlgoSoftAuth")]
        private static extern void PicoAlgoSoftAuth_win32(byte[] input);

        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoCrypt32_picoAlgoSoftSam")]
        private static extern void PicoAlgoSoftSam_win32(byte[] result);

        /// <summary>
        /// masterKey and csn are read and diversifiedKey is written in place. No lengths cross the
        /// boundary, so all three arrays must match the sizes the native routine expects.
        /// </summary>
        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoCrypt32_keygen_computeDiversifiedKey")]
        private static extern void KeyGenComputeDiversifiedKey_win32(byte[] masterKey, byte[] csn, byte[] diversifiedKey);

        /************* WIN64 API **************/

        [DllImport(CRYPTOUTILS_X64_DLL_PATH, EntryPoint = "algoCrypt32_setDiversifiedKey")]
        private static extern void SetDiversifiedKey_x64(byte[] diversifiedKey);

        /// <summary>
        /// These declarations repeat the 32-bit entry points but bind them to the x64 build. The
        /// signatures must stay identical so that each wrapper can pass the same arguments to
        /// either side.
        /// </summary>
        [DllImport(CRYPTOUTILS_X64_DLL_PATH, EntryPoint = "algoCrypt32_sign")]
        private static extern void Sign_x64(byte[] data, ushort length, byte[] output);

        [DllImport(CRYPTOUTILS_X64_DLL_PATH, EntryPoint = "algoCrypt32_computeHostSignature")]
        private static extern void ComputeHostSignature_x64(byte[] purse, byte[] output);

        [DllImport(CRYPTOUTILS_X64_DLL_PATH, EntryPoint = "algoCrypt32_verifyCardSignature")]
        private static extern byte VerifyCardSignature_x64(byte[] cardSignature);

        [DllImport(CRYPTOUTILS_X64_DLL_PATH, EntryPoint = "algoCrypt32_reset")]
        private static extern void Reset_x64();

        [DllImport(CRYPTOUTILS_X64_DLL_PATH, EntryPoint = "algoCrypt32_picoAlgoSoftInit")]
        private static extern void PicoAlgoSoftInit_x64(byte[] input, ushort length);

        [DllImport(CRYPTOUTILS_X64_DLL_PATH, EntryPoint = "algoCrypt32_picoAlgoSoftAuth")]
        private static extern void PicoAlgoSoftAuth_x64(byte[] input);

        [DllImport(CRYPTOUTILS_X64_DLL_PATH, EntryPoint = "algoCrypt32_picoAlgoSoftSam")]
        private static extern void PicoAlgoSoftSam_x64(byte[] result);

        [DllImport(CRYPTOUTILS_X64_DLL_PATH, EntryPoint = "algoCrypt32_keygen_computeDiversifiedKey")]
        private static extern void KeyGenComputeDiversifiedKey_x64(byte[] masterKey, byte[] csn, byte[] diversifiedKey);

        public static void SetDiversifiedKey(byte[] diversifiedKey)
        {
            // The check runs on every call rather than being cached. Its value cannot change
            // within a process, so every call in a given process takes the same branch.
            if (Environment.Is64BitProcess)
            {
                SetDiversifiedKey_x64(diversifiedKey);
            }
            else
            {
                SetDiversifiedKey_win32(diversifiedKey);
            }
        }

        /// <summary>
        /// The length travels apart from data and may describe fewer bytes than data.Length. It
        /// must not exceed data.Length, because the native side gets only the array pointer and
        /// this count.
        /// </summary>
        public static void Sign(byte[] data, ushort length, byte[] output)
        {
            if (Environment.Is64BitProcess)
            {
                Sign_x64(data, length, output);
            }
            else
            {
                Sign_win32(data, length, output);
            }
        }

        public static void ComputeHostSignature(byte[] purse, byte[] output)
        {
            if (Environment.Is64BitProcess)
            {
                ComputeHostSignature_x64(purse, output);
            }
            else
            {
                ComputeHostSignature_win32(purse, output);
            }
        }

        /// <summary>
        /// It returns the raw native byte instead of converting it to bool, so the caller decides
        /// which value means success.
        /// </summary>
        public static Byte VerifyCardSignature(byte[] cardSignature)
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

        public static void Reset()
        {
            if (Environment.Is64BitProcess)
            {
                Reset_x64();
            }
            else
            {
                Reset_win32();
            }
        }

        /// <summary>
        /// PicoAlgoSoftInit, PicoAlgoSoftAuth and PicoAlgoSoftSam share no arguments, so any link
        /// between them is carried by native state. This class does not check the order in which
        /// they are called.
        /// </summary>
        public static void PicoAlgoSoftInit(byte[] input, ushort length)
        {
            if (Environment.Is64BitProcess)
            {
                PicoAlgoSoftInit_x64(input, length);
            }
            else
            {
                PicoAlgoSoftInit_win32(input, length);
            }
        }

        public static void PicoAlgoSoftAuth(byte[] input)
        {
            if (Environment.Is64BitProcess)
            {
                PicoAlgoSoftAuth_x64(input);
            }
            else
            {
                PicoAlgoSoftAuth_win32(input);
            }
        }

        public static void PicoAlgoSoftSam(byte[] result)
        {
            if (Environment.Is64BitProcess)
            {
                PicoAlgoSoftSam_x64(result);
            }
            else
            {
                PicoAlgoSoftSam_win32(result);
            }
        }

        /// <summary>
        /// It computes into the caller's diversifiedKey array and does not call SetDiversifiedKey
        /// itself. A caller that wants the result loaded for later calls must pass it there
        /// separately.
        /// </summary>
        public static void KeyGenComputeDiversifiedKey(byte[] masterKey, byte[] csn, byte[] diversifiedKey)
        {
            if (Environment.Is64BitProcess)
            {
                KeyGenComputeDiversifiedKey_x64(masterKey, csn, diversifiedKey);
            }
            else
            {
                KeyGenComputeDiversifiedKey_win32(masterKey, csn, diversifiedKey);
            }
        }
    }
}
