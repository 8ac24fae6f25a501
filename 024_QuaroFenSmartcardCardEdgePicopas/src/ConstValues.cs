/*
 * Keeps the fixed strings of the Picopass card edge: hex reader answers to compare against, error
 * message pieces joined with block numbers and values, and output labels for printing chip
 * details.
 */
namespace QuaroFen.Smartcard.CardEdge.Picopass
{
    /// <summary>
    /// Reader answers and messages of the Picopass card edge. An RF error answer is
    /// <see cref="Picopass_PCSCSend_Error"/> followed by the RF status as two hex digits.
    /// </summary>
    internal static class ConstValues
    {
        /// <summary>
        /// Status words are kept as hex text, so answers are compared as strings; 9000 means
        /// success.
        /// </summary>
        internal const string Picopass_PCSC_OK = "9000";
        /// <summary>
        /// 6402 also starts with 64, so a prefix test for this error matches the framing error too;
        /// telling the two apart takes checking 6402 first.
        /// </summary>
        internal const string Picopass_PCSCSend_Error = "64";
        internal const string Picopass_PCSCSend_Framing_Error = "6402";

        internal const string Picopass_Error_002 = "Unsupported protocol: only ISO 14443-B and ISO 15693 are supported.";
        internal const string Picopass_Error_003 = "Unsupported speed.";
        internal const string Picopass_Error_004 = "The page is not in personalization mode.";
        internal const string Picopass_Error_005 = "The page is in personalization mode.";
        internal const string Picopass_Error_006 = "Read of block ";
        internal const string Picopass_Error_007 = "Read of 4 blocks from block ";
        /// <summary>
        /// The only message here with placeholders; it needs three arguments for string.Format,
        /// while the other messages are joined by concatenation.
        /// </summary>
        internal const string Picopass_Error_008 = "Write of block {0} resulted in {1} ({2}).";
        internal const string Picopass_Error_009 = "Write answered ";
        internal const string Picopass_Error_010 = "Write of block ";
        internal const string Picopass_Error_011 = "Bad CRC in ";
        /// <summary>
        /// These fragments open with a separator so they can be chained, for example
        /// Picopass_Error_011 + name + Picopass_expected + value + Picopass_calculated_0 + value.
        /// </summary>
        internal const string Picopass_resulted_in = " resulted in ";
        internal const string Picopass_expected = ", expected ";
        internal const string Picopass_for_block = " for block ";
        internal const string Picopass_calculated_0 = ", calculated ";
        internal const string Picopass_Contact_Administrator_0 = " failed, contact the administrator: ";
        internal const string Picopass_bad_CRC = "Answer too short to hold a CRC: ";
        internal const string Picopass_wrong_block_content_length = "A block holds 8 bytes.";
        internal const string Picopass_Unexpected_Select_error = "Select of book ";
        internal const string Picopass_activation_error = ", page ";
        internal const string Picopass_Read4block_reading_error = "Read failed at block ";
        internal const string Picopass_Issue_Authentication_badresult_1 = "Read check failed: ";
        internal const string Picopass_Issue_Authentication_badresult_2 = "Check failed: ";

        internal const string Output_ChipSize = "Chip size (kbit): ";
        internal const string Output_SerialNumber = "Serial number: ";
        internal const string Output_EPurse = "E-purse: ";
        internal const string Output_ConfigurationBlock = "Configuration block: ";
    }
}
