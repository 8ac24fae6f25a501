/*
 * Maps each status byte a DESfire card can return to a named member whose Description attribute
 * holds a readable explanation. A received status can be cast to this enum and its text read
 * through System.ComponentModel. Success and AdditionalFrame are not failures.
 */
using System.ComponentModel;

namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// Status codes returned by a DESfire card (SW2 of the ISO wrapped answer 91xx).
    /// </summary>
    public enum DESfireStatus : byte
    {
        /// <summary>
        /// Member values are the card's own codes; casting an unlisted byte still succeeds but
        /// gives a value with no Description to read.
        /// </summary>
        [Description("Successful operation")]
        Success = 0x00,
        [Description("No changes done to backup files")]
        NoChanges = 0x0C,
        [Description("Insufficient NV-Memory to complete command")]
        OutOfEepromError = 0x0E,
        [Description("Command code not supported")]
        IllegalCommandCode = 0x1C,
        [Description("CRC or MAC does not match data")]
        IntegrityError = 0x1E,
        [Description("Invalid key number specified")]
        NoSuchKey = 0x40,
        [Description("Length of command string invalid")]
        LengthError = 0x7E,
        [Description("Current configuration or status does not allow the requested command")]
        PermissionDenied = 0x9D,
        [Description("Value of the parameter(s) invalid")]
        ParameterError = 0x9E,
        [Description("Requested AID not present on PICC")]
        ApplicationNotFound = 0xA0,
        [Description("Unrecoverable error within application")]
        ApplicationIntegrityError = 0xA1,
        [Description("Current authentication status does not allow the requested command")]
        ErrorAuthenticated = 0xAE,
        /// <summary>
        /// 0xAF is not an error: as its description says, the exchange goes on with another data
        /// frame.
        /// </summary>
        [Description("Additional data frame is expected to be sent")]
        AdditionalFrame = 0xAF,
        [Description("Attempt to read/write data from/to beyond the file's/record's limits")]
        BoundaryError = 0xBE,
        [Description("Unrecoverable error within PICC")]
        PiccIntegrityError = 0xC1,
        [Description("Previous command was not fully completed")]
        CommandAborted = 0xCA,
        [Description("PICC was disabled by an unrecoverable error")]
        PiccDisabledError = 0xCD,
        [Description("Number of applications limited to 28")]
        CountError = 0xCE,
        [Description("Creation of file/application failed because file/application with same number already exists")]
        DuplicateError = 0xDE,
        /// <summary>
        /// Differs from OutOfEepromError (0x0E): this code marks an NV-write cut short by power
        /// loss, not a lack of memory.
        /// </summary>
        [Description("Could not complete NV-write operation due to loss of power")]
        EepromError = 0xEE,
        [Description("Specified file number does not exist")]
        FileNotFound = 0xF0,
        [Description("Unrecoverable error within file")]
        FileIntegrityError = 0xF1
    }
}
