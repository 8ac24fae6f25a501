using System;
using System.Text;
using System.Security.Cryptography;
using QuaroFen.ArtemisManager.Portable.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(QuaroFen.ArtemisManager.Android.Lib.Services.GuidUtilityService))]

namespace QuaroFen.ArtemisManager.Android.Lib.Services
{
    /// <summary>
    /// Builds name-based GUIDs and base-36 text IDs for readers, and parses serial numbers from
    /// advertisement data.
    /// </summary>
    public class GuidUtilityService : IGuidUtilityService
    {
        public const string BASE_DOMAN = "com.quarofen.reader";
        public const string DEFAULT_ALGORITHM = "rpsv1";
        public const byte ADVERTISEMENT_DATA_TAG = 0x01;
        public const byte SERIAL_NUMBER_TAG = 0x02;
        public const int BASE36_UUID_LENGTH = 25;
        public static readonly Guid UrlNamespace = new Guid("6ba7b811-9dad-11d1-80b4-00c04fd430c8");
        public static readonly Guid IsoOidNamespace = new Guid("6ba7b812-9dad-11d1-80b4-00c04fd430c8");
        /// <summary>
        /// Uses version 5 (SHA-1). The same namespace and name always give the same GUID.
        /// </summary>
        public Guid Create(Guid namespaceId, string name)
        {
            return Create(namespaceId, name, 5);
        }
        public static Guid Create(Guid namespaceId, string name, int version)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            if (version != 3 && version != 5)
                throw new ArgumentOutOfRangeException("version", "version must be either 3 or 5.");

            // convert the name to a sequence of octets (as defined by the standard or conventions of its namespace) (step 3)
            // ASSUME: UTF-8 encoding is always appropriate
            byte[] nameBytes = Encoding.UTF8.GetBytes(name);

            // convert the namespace UUID to network order (step 3)
            byte[] namespaceBytes = namespaceId.ToByteArray();
            SwapByteOrder(namespaceBytes);

            // comput the hash of the name space ID concatenated with the name (step 4)
            HashAlgorithm algorithm = version == 3 ? (HashAlgorithm)MD5.Create() : SHA1.Create();

            byte[] hash;
            using (HashAlgorithm algo = algorithm)
            {
                // The namespace goes in before the name; swapping them changes every result.
                algo.TransformBlock(namespaceBytes, 0, namespaceBytes.Length, null, 0);
                algo.TransformFinalBlock(nameBytes, 0, nameBytes.Length);
                hash = algo.Hash;
            }

            // most bytes from the hash are copied straight to the bytes of the new GUID (steps 5-7, 9, 11-12)
            byte[] newGuid = new byte[16];
            // Only the first 16 hash bytes are kept: SHA-1 yields 20 and MD5 exactly 16.
            Array.Copy(hash, 0, newGuid, 0, 16);

            // set the four most significant bits (bits 12 through 15) of the time_hi_and_version field to the appropriate 4-bit version number from Section 4.1.3 (step 8)
            newGuid[6] = (byte)((newGuid[6] & 0x0F) | (version << 4));

            // set the two most significant bits (bits 6 and 7) of the clock_seq_hi_and_reserved to zero and one, respectively (step 10)
            newGuid[8] = (byte)((newGuid[8] & 0x3F) | 0x80);

            // convert the resulting UUID to local byte order (step 13)
            SwapByteOrder(newGuid);
            return new Guid(newGuid);
        }
        public Guid DnsNamespace => new Guid("6ba7b810-9dad-11d1-80b4-00c04fd430c8");

        /// <summary>
        /// The following method swaps the byte order of a guid, it's a workaround for:
        /// a. The difference in guid byte order between .NET API Guid.ToByteArray and String version,
        ///    in other words, new Guid(myGuid.ToString).ToByteArray() is different from myGuid.ToByteArray()
        ///
        /// b. The GUID generation algorithm specified in http://www.ietf.org/rfc/rfc4122.txt, section 4.3 works in network byte order.
        ///
        /// The fix is to convert a GUID to network byte order between calls to MD5/SHA1 computeHash method and GUID/byte[] constructor,
        /// since the Microsoft Guid implmentation is little-endian.
        /// </summary>
        internal static void SwapByteOrder(byte[] guid)
        {
            // Reverses the first three fields (4, 2 and 2 bytes); the last 8 bytes keep their
            // order. Applying it twice restores the input.
            SwapBytes(guid, 0, 3);
            SwapBytes(guid, 1, 2);
            SwapBytes(guid, 4, 5);
            SwapBytes(guid, 6, 7);
        }

        /// <summary>
        /// The following method swaps 2 elements in a byte array.
        /// </summary>
        private static void SwapBytes(byte[] guid, int left, int right)
        {
            byte temp = guid[left];
            guid[left] = guid[right];
            guid[right] = temp;
        }

        /// <summary>
        /// Gives "com.quarofen.reader.&lt;algorithm&gt;.&lt;serial&gt;", e.g. empty algorithm and
        /// serial "0A1B" give "com.quarofen.reader.rpsv1.0A1B". A null serial adds nothing after
        /// the last dot.
        /// </summary>
        public string CreateDomainNameForGuid(string Algorithm, string Serialnumber)
        {
            try
            {
                StringBuilder sb_guid = new StringBuilder();
                sb_guid.Append(BASE_DOMAN);
                sb_guid.Append(".");

                if (string.IsNullOrEmpty(Algorithm))
                {
                    Algorithm = DEFAULT_ALGORITHM;
                }
                sb_guid.Append(Algorithm);
                sb_guid.Append(".");

                sb_guid.Append(Serialnumber);

                return sb_guid.ToString();
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Each field starts with a header byte holding the tag in the high nibble and the length
        /// in the low nibble. A tag 1 field must come first, then the tag 2 serial, e.g. 12 AA BB
        /// 22 01 02 yields bytes 01 02 as hex text. Any mismatch gives null.
        /// </summary>
        public string ParseSerialNumber(byte[] data)
        {
            try
            {
                if (data == null || data.Length == 0)
                {
                    return null;
                }
                int currentIndex = 0;
                byte Tagdata = (byte)((data[currentIndex] & 0xF0) >> 4);
                if (Tagdata != ADVERTISEMENT_DATA_TAG)
                {
                    return null;
                }
                int Length = (data[currentIndex] & 0x0F);
                // Makes sure a byte exists after the first field to hold the second header.
                if (data.Length <= (Length + 1))
                {
                    return null;
                }
                currentIndex = currentIndex + Length;
                currentIndex++;//skip the current position in current byte array
                Tagdata = (byte)((data[currentIndex] & 0xF0) >> 4);
                if (Tagdata != SERIAL_NUMBER_TAG)
                {
                    return null;
                }
                Length = (data[currentIndex] & 0x0F);
                currentIndex++; //skip the current position in current byte array
                byte[] serialno = new byte[Length];
                // A serial length running past the end of the data throws, and the catch turns
                // that into null.
                Buffer.BlockCopy(data, currentIndex, serialno, 0, Length);
                return Util.ByteArrayToHexString(serialno);
            }
            catch (Exception)
            {
            }
            return null;
        }

        public string ToBase36Encoding(Guid guid)
        {
            try
            {
                string guidHex = guid.ToString().Replace("-", "");
                // The 16 GUID bytes are read as one big number and written in base 36.
                string base36 = new BigInteger(Util.HexStringToByteArray(guidHex)).ToString(36);

                // BigInteger toString doesn't play by the rules.
                base36 = base36.ToUpper();

                // Inserts at 5, 11, 17 and 23 split 25 characters into five groups of five joined
                // by dashes. Output under 20 characters makes Insert throw, which returns an empty
                // string.
                for (int i = 5; i < BASE36_UUID_LENGTH; i += 6)
                {
                    base36 = base36.Insert(i, "-");
                }

                return base36;
            }
            catch (Exception)
            {
            }
            return "";
        }

    }
}
