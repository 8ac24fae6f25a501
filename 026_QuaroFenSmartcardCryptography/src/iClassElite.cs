using System;
using System.Linq;
using System.Runtime.InteropServices;


namespace QuaroFen.Smartcard.Cryptography
{
    /// <summary>
    /// Static wrappers over the native Elite key functions, selecting the 32-bit or 64-bit library
    /// by process bitness.
    /// </summary>
    public class iClassElite
    {
        private const String CRYPTOUTILS_DLL_PATH = "CryptoUtils.dll";
        private const String CRYPTOUTILS_X64_DLL_PATH = "CryptoUtils_x64.dll";

        /************* WIN32 API **************/

        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoElite_keygen_isEliteKey")]
        private static extern Byte algoElite_keygen_isEliteKey_win32(byte[] keyOid, ushort length);

        [DllImport(CRYPTOUTILS_DLL_PATH, EntryPoint = "algoElite_keygen_computeEliteKey")]
        private static extern void algoElite_keygen_computeEliteKey_win32(byte[] masterKey, byte[] csn, byte[] eliteKey);

        /************* WIN64 API **************/

        [DllImport(CRYPTOUTILS_X64_DLL_PATH, EntryPoint = "algoElite_keygen_isEliteKey")]
        private static extern Byte algoElite_keygen_isEliteKey_x64(byte[] keyOid, ushort length);

        [DllImport(CRYPTOUTILS_X64_DLL_PATH, EntryPoint = "algoElite_keygen_computeEliteKey")]
        private static extern void algoElite_keygen_computeEliteKey_x64(byte[] masterKey, byte[] csn, byte[] eliteKey);

        /// <summary>
        /// Indicates if the KeyOID contains an Elite diversifier inside.
        /// </summary>
        /// <param name="keyOid">Input KeyOID.</param>
        /// <returns>true if the diversifier is Elite.</returns>
        public static bool IsEliteKey(byte[] keyOid)
        {
            // A null keyOid throws NullReferenceException here before native code runs. Length is
            // cast to ushort, so an array longer than 65535 bytes wraps, e.g. 65537 becomes 1.
            if (Environment.Is64BitProcess)
            {
                // Only a native result of exactly 0x01 counts as true; any other value, including
                // other nonzero ones, gives false.
                return (algoElite_keygen_isEliteKey_x64(keyOid, (ushort)keyOid.Length) == 0x01);
            }
            else
            {
                return (algoElite_keygen_isEliteKey_win32(keyOid, (ushort)keyOid.Length) == 0x01);
            }
        }

        /// <summary>
        /// Compute the Elite Key from the MK and the UID.
        /// </summary>
        /// <param name="masterKey">Input MK.</param>
        /// <param name="csn">Input UID.</param>
        /// <param name="eliteKey">Output key.</param>
        public static void ComputeEliteKey(byte[] masterKey, byte[] csn, byte[] eliteKey)
        {
            // eliteKey is written in place and must be allocated by the caller to the size the
            // native code fills.
            if (Environment.Is64BitProcess)
            {
                algoElite_keygen_computeEliteKey_x64(masterKey, csn, eliteKey);
            }
            else
            {
                algoElite_keygen_computeEliteKey_win32(masterKey, csn, eliteKey);
            }
        }
    }
}
