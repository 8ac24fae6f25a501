using System;

namespace QuaroFen.Smartcard
{
    /// <summary>
    /// Application identifier as defined by ISO/IEC 7816-5: a 5-byte registered application
    /// provider identifier (RID) followed by an optional proprietary extension (PIX) of up to 11
    /// bytes.
    /// </summary>
    [Serializable]
    public class AID
    {
        /// <summary>
        /// Registered application provider identifier of the Artemis applications.
        /// </summary>
        private const string ARTEMIS_RID = "A000000382";

        /// <summary>
        /// The Artemis SAM application.
        /// </summary>
        public static readonly AID ArtemisSAM = new AID(ARTEMIS_RID, "000A01");

        /// <summary>
        /// ATR of an SLE88 SAM module that carries no loader yet.
        /// </summary>
        public const string SLE88_Virgin_ATR = "3B05534C453838";

        /// <summary>
        /// ATR of an ST33 SAM module that carries no loader yet.
        /// </summary>
        public const string ST33_Virgin_ATR = "3B0453543333";

        private string rid;
        private string pix;

        /// <summary>
        /// Builds an AID from its RID and PIX given as hex strings.
        /// </summary>
        public AID(string rid, string pix)
        {
            this.rid = rid;
            this.pix = pix ?? string.Empty;
        }

        /// <summary>
        /// Builds an AID from its RID and PIX bytes.
        /// </summary>
        public AID(byte[] rid, byte[] pix)
            : this(Util.ByteArrayToHexString(rid), Util.ByteArrayToHexString(pix))
        {
        }

        /// <summary>
        /// The whole AID (RID followed by PIX) as hex.
        /// </summary>
        public string Value
        {
            get { return rid + pix; }
        }

        /// <summary>
        /// An AID holds from 5 to 16 bytes.
        /// </summary>
        public static bool IsValid(byte[] aid)
        {
            return aid != null && aid.Length >= 5 && aid.Length <= 16;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
