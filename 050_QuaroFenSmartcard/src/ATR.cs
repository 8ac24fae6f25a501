using System;
using System.Text;

namespace QuaroFen.Smartcard
{
    /// <summary>
    /// Answer to reset of a contact card as defined by ISO/IEC 7816-3: TS, T0, the interface
    /// bytes TA(i)/TB(i)/TC(i)/TD(i), the historical bytes and the check byte TCK.
    /// </summary>
    public class ATR
    {
        private readonly byte[] bytes;
        private readonly bool valid;
        private readonly string interfaceBytes = string.Empty;
        private readonly string historicalBytes = string.Empty;
        private readonly string ta1 = string.Empty;
        private readonly string ta3 = string.Empty;
        private readonly bool hasTck;

        /// <summary>
        /// Parses an ATR given as a hex string. A null or empty string gives an invalid ATR.
        /// </summary>
        public ATR(string atr)
            : this(string.IsNullOrEmpty(atr) ? new byte[0] : Util.HexStringToByteArray(atr))
        {
        }

        /// <summary>
        /// Parses an ATR. Bytes that do not form a whole ATR give an invalid one whose parts are
        /// empty.
        /// </summary>
        public ATR(byte[] atr)
        {
            bytes = atr ?? new byte[0];

            // TS must announce direct (3B) or inverse (3F) convention and T0 must follow.
            if (bytes.Length < 2 || (bytes[0] != 0x3B && bytes[0] != 0x3F))
                return;

            int historicalCount = bytes[1] & 0x0F;
            int indicator = bytes[1] >> 4;
            int index = 2;
            int level = 1;
            bool tckPresent = false;
            string ta1Value = string.Empty;
            string ta3Value = string.Empty;

            // Each TD(i) announces the interface bytes of level i+1 in its high nibble and a
            // protocol in its low nibble; any protocol other than T=0 makes TCK present.
            while (true)
            {
                if ((indicator & 0x01) != 0)
                {
                    if (index >= bytes.Length) return;
                    if (level == 1) ta1Value = bytes[index].ToString("X2");
                    if (level == 3) ta3Value = bytes[index].ToString("X2");
                    index++;
                }
                if ((indicator & 0x02) != 0) index++;
                if ((indicator & 0x04) != 0) index++;
                if ((indicator & 0x08) == 0) break;
                if (index >= bytes.Length) return;

                byte td = bytes[index++];
                if ((td & 0x0F) != 0) tckPresent = true;
                indicator = td >> 4;
                level++;
            }

            int expected = index + historicalCount + (tckPresent ? 1 : 0);
            if (bytes.Length != expected)
                return;

            if (tckPresent)
            {
                // XOR of T0 up to and including TCK is zero for a correct check byte.
                byte check = 0;
                for (int i = 1; i < bytes.Length; i++)
                    check ^= bytes[i];
                if (check != 0)
                    return;
            }

            interfaceBytes = Util.ByteArrayToHexString(bytes, 2, index - 2);
            historicalBytes = Util.ByteArrayToHexString(bytes, index, historicalCount);
            ta1 = ta1Value;
            ta3 = ta3Value;
            hasTck = tckPresent;
            valid = true;
        }

        /// <summary>
        /// True when the bytes form a complete ATR with a correct TCK where one is required.
        /// </summary>
        public bool Valid
        {
            get { return valid; }
        }

        /// <summary>
        /// The interface bytes between T0 and the historical bytes, as hex.
        /// </summary>
        public string InterfaceBytes
        {
            get { return interfaceBytes; }
        }

        /// <summary>
        /// The historical bytes, as hex.
        /// </summary>
        public string HistoricalBytes
        {
            get { return historicalBytes; }
        }

        /// <summary>
        /// True when the ATR carries a check byte.
        /// </summary>
        public bool HasTck
        {
            get { return hasTck; }
        }

        /// <summary>
        /// TA1 (clock rate conversion and baud rate adjustment factors) as hex; empty when absent.
        /// </summary>
        public string TA1
        {
            get { return ta1; }
        }

        /// <summary>
        /// TA3 (IFSC for T=1) as hex; empty when absent.
        /// </summary>
        public string TA3
        {
            get { return ta3; }
        }

        /// <summary>
        /// The whole ATR as hex.
        /// </summary>
        public override string ToString()
        {
            return Util.ByteArrayToHexString(bytes);
        }
    }
}
