/*
 * Holds CEPAS purse data taken from a read-purse response. SetData copies the version byte, plus
 * the 8-byte CAN and CSN from fixed offsets, into public fields. Later calls overwrite the same
 * arrays in place.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class CepasMediaCard : ISO14443BL4MediaCard
    {
        public const int READ_PURSE_RESP_VERSION_OFFSET = 0;
        /// <summary>
        /// CAN fills bytes 8–15 and CSN fills bytes 16–23, each matching the 8-byte arrays below.
        /// </summary>
        public const int READ_PURSE_RESP_CAN_OFFSET = 8;
        public const int READ_PURSE_RESP_CSN_OFFSET = 16;

        public byte Version;
        public byte[] CSN = new byte[8];
        public byte[] CAN = new byte[8];

        public CepasMediaCard(PICCInfo picc) : base(picc)
        {
        }

        public CepasMediaCard(PICCInfo picc, FrontEnd frontEnd) : base(picc, frontEnd)
        {
        }

        /// <summary>
        /// The response needs at least 24 bytes, because CSN ends at offset 23. A shorter or null
        /// response throws before all fields are set.
        /// </summary>
        public void SetData(byte[] readPurseResp)
        {
            Version = readPurseResp[READ_PURSE_RESP_VERSION_OFFSET];
            System.Array.Copy(readPurseResp, READ_PURSE_RESP_CSN_OFFSET, CSN, 0, CSN.Length);
            System.Array.Copy(readPurseResp, READ_PURSE_RESP_CAN_OFFSET, CAN, 0, CAN.Length);
        }

        public override string ToString()
        {
            // Only Version is formatted, into a format string looked up from the string table.
            return string.Format(global::StringTable.i(-1472742081), Version);
        }
    }
}
