namespace QuaroFen.Smartcard.CardEdge.Artemis
{
    /// <summary>
    /// Constants for reaching a SAM through a reader.
    /// </summary>
    public static class PCSCConstants
    {
        /// <summary>
        /// Reader message header (hex) that hands an APDU straight to the SAM: from the host (2)
        /// to the SAM processor node (40), reply to the host, unencrypted. The APDU follows as an
        /// OCTET STRING; the reply carries the response APDU the same way.
        /// </summary>
        public const string READER_DIRECT_TRANSMIT_COMMAND = "022802000000";
    }
}
