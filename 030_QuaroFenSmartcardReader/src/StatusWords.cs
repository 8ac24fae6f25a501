/*
 * Names the two-byte status words that end a card or reader response, with SW1 in the high byte
 * and SW2 in the low byte, so 0x6A82 is SW1 0x6A and SW2 0x82. Each member carries a
 * DescriptionAttribute text that reflection can read. A ushort built as SW1 << 8 | SW2, which is
 * the form ArtemisReader.Transmit returns, can be cast to this type. A value with no member here
 * stays a plain number after the cast.
 */
using System.ComponentModel;

namespace QuaroFen.Smartcard.Reader
{
    /// <summary>
    /// The status words (ISO/IEC 7816-4) that a reader or card returns at the end of a response.
    /// </summary>
    public enum StatusWords : ushort
    {
        /// <summary>
        /// 0x9000 is the only success code listed; every other member is a warning (SW1 0x62 or
        /// 0x63) or an error.
        /// </summary>
        [Description("Normal processing: no further qualification.")]
        NoError = 0x9000,

        [Description("Warning: part of the returned data may be corrupted.")]
        DataMayBeCorrupted = 0x6281,

        [Description("Warning: end of file or record reached before reading Le bytes.")]
        EndOfFileReached = 0x6282,

        [Description("Warning: the selected file is invalidated.")]
        SelectedFileInvalidated = 0x6283,

        [Description("Warning: the state of non-volatile memory has changed.")]
        MemoryChanged = 0x6300,

        /// <summary>
        /// Matches 0x63C0 exactly. A word such as 0x63C2, where ISO 7816-4 puts a retry counter in
        /// the low nibble, has no member.
        /// </summary>
        [Description("Warning: authentication failed.")]
        AuthenticationFailed = 0x63C0,

        [Description("Error: the state of non-volatile memory is unchanged.")]
        ExecutionError = 0x6400,

        [Description("Error: memory failure.")]
        MemoryFailure = 0x6581,

        [Description("Error: wrong length.")]
        WrongLength = 0x6700,

        [Description("Error: logical channel not supported.")]
        LogicalChannelNotSupported = 0x6881,

        [Description("Error: secure messaging not supported.")]
        SecureMessagingNotSupported = 0x6882,

        [Description("Error: command incompatible with the file structure.")]
        IncompatibleFileStructure = 0x6981,

        [Description("Error: security status not satisfied.")]
        SecurityStatusNotSatisfied = 0x6982,

        [Description("Error: authentication method blocked.")]
        AuthenticationMethodBlocked = 0x6983,

        [Description("Error: referenced data invalidated.")]
        ReferencedDataInvalidated = 0x6984,

        [Description("Error: conditions of use not satisfied.")]
        ConditionsOfUseNotSatisfied = 0x6985,

        [Description("Error: command not allowed, no current EF.")]
        CommandNotAllowed = 0x6986,

        [Description("Error: incorrect parameters in the data field.")]
        IncorrectDataParameters = 0x6A80,

        [Description("Error: function not supported.")]
        FunctionNotSupported = 0x6A81,

        [Description("Error: file or application not found.")]
        FileNotFound = 0x6A82,

        [Description("Error: record not found.")]
        RecordNotFound = 0x6A83,

        [Description("Error: not enough memory space in the file.")]
        NotEnoughMemory = 0x6A84,

        [Description("Error: incorrect parameters P1-P2.")]
        IncorrectP1P2 = 0x6A86,

        [Description("Error: referenced data not found.")]
        ReferencedDataNotFound = 0x6A88,

        /// <summary>
        /// Unlike IncorrectP1P2 (0x6A86), this one is SW1 0x6B with SW2 0x00.
        /// </summary>
        [Description("Error: wrong parameters P1-P2.")]
        WrongP1P2 = 0x6B00,

        [Description("Error: instruction code not supported or invalid.")]
        InstructionNotSupported = 0x6D00,

        [Description("Error: class not supported.")]
        ClassNotSupported = 0x6E00,

        /// <summary>
        /// Catch-all error with SW2 0x00; a 0x6Fxx word with any other SW2 has no member.
        /// </summary>
        [Description("Error: no precise diagnosis.")]
        NoPreciseDiagnosis = 0x6F00,
    }
}
