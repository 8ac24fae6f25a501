/*
 * Holds the Picopass command codes as hex strings, together with the RF protocol, receive speed
 * and antipassback level it was built with. PicoInstructionSetFactory.Create builds it, and only
 * RxSpeed can change after construction.
 */
namespace QuaroFen.Smartcard.CardEdge.Picopass.Instructions
{
    using QuaroFen.Smartcard.Reader;
    using QuaroFen.Smartcard.Discovery;

    /// <summary>
    /// Picopass command codes (hex), the same over ISO 15693 and ISO 14443-B; the REQB, ATTRIB and
    /// HLTB frames serve the ISO 14443-B activation.
    /// </summary>
    internal class PicoInstructionSet : IPicoInsructionSet
    {
        private readonly RF_Protocol m_protocol;
        private readonly AntipassbackLevel m_level;

        public PicoInstructionSet(RF_Protocol protocol, RF_Speed rxSpeed, AntipassbackLevel level)
        {
            m_protocol = protocol;
            RxSpeed = rxSpeed;
            m_level = level;
        }

        public RF_Protocol Protocol { get { return m_protocol; } }
        /// <summary>
        /// Settable, unlike Protocol and Level, so the receive speed can be changed on an existing
        /// instruction set.
        /// </summary>
        public RF_Speed RxSpeed { get; set; }
        public AntipassbackLevel Level { get { return m_level; } }

        public string Detect { get { return "0A"; } }
        public string Halt { get { return "00"; } }
        public string Read { get { return "0C"; } }
        public string Read4 { get { return "06"; } }
        public string Write { get { return "87"; } }
        public string ReadCheckKd { get { return "88"; } }
        public string ReadCheckKc { get { return "18"; } }
        public string Check { get { return "05"; } }
        /// <summary>
        /// Three bytes (six hex digits), unlike the other codes, which are one byte each.
        /// </summary>
        public string Reqb { get { return "050000"; } }
        public string Attrib { get { return "1D"; } }
        public string Hltb { get { return "50"; } }
        public string SelectPage { get { return "84"; } }
    }
}
