/*
 * Lists the PC/SC return codes by name, each with the text of a Description attribute. The enum is
 * backed by uint because codes such as 0x80100001 are above int's range, and Interop's functions
 * return it directly. PCSC compares each result with SCARD_S_SUCCESS and throws a PCSCException
 * for any other value. Per the PC/SC naming, F_ marks internal faults, E_ errors and W_ warnings
 * about the card.
 */
using System.ComponentModel;

namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// Return codes of the PC/SC functions.
	/// </summary>
	public enum ErrorType : uint
	{
		/// <summary>
		/// The only value that the PCSC wrappers treat as success; every other code leads to a
		/// PCSCException there.
		/// </summary>
		[Description("No error was encountered.")]
		SCARD_S_SUCCESS = 0,
		[Description("An internal consistency check failed.")]
		SCARD_F_INTERNAL_ERROR = 0x80100001,
		[Description("The action was cancelled by an SCardCancel request.")]
		SCARD_E_CANCELLED = 0x80100002,
		[Description("The supplied handle was invalid.")]
		SCARD_E_INVALID_HANDLE = 0x80100003,
		[Description("One or more of the supplied parameters could not be properly interpreted.")]
		SCARD_E_INVALID_PARAMETER = 0x80100004,
		[Description("Registry startup information is missing or invalid.")]
		SCARD_E_INVALID_TARGET = 0x80100005,
		[Description("Not enough memory available to complete this command.")]
		SCARD_E_NO_MEMORY = 0x80100006,
		[Description("An internal consistency timer has expired.")]
		SCARD_F_WAITED_TOO_LONG = 0x80100007,
		[Description("The data buffer to receive returned data is too small for the returned data.")]
		SCARD_E_INSUFFICIENT_BUFFER = 0x80100008,
		[Description("The specified reader name is not recognized.")]
		SCARD_E_UNKNOWN_READER = 0x80100009,
		[Description("The user-specified timeout value has expired.")]
		SCARD_E_TIMEOUT = 0x8010000A,
		[Description("The smart card cannot be accessed because of other connections outstanding.")]
		SCARD_E_SHARING_VIOLATION = 0x8010000B,
		[Description("The operation requires a smart card, but no smart card is currently in the device.")]
		SCARD_E_NO_SMARTCARD = 0x8010000C,
		[Description("The specified smart card name is not recognized.")]
		SCARD_E_UNKNOWN_CARD = 0x8010000D,
		[Description("The system could not dispose of the media in the requested manner.")]
		SCARD_E_CANT_DISPOSE = 0x8010000E,
		[Description("The requested protocols are incompatible with the protocol currently in use with the smart card.")]
		SCARD_E_PROTO_MISMATCH = 0x8010000F,
		[Description("The reader or smart card is not ready to accept commands.")]
		SCARD_E_NOT_READY = 0x80100010,
		[Description("One or more of the supplied parameters values could not be properly interpreted.")]
		SCARD_E_INVALID_VALUE = 0x80100011,
		[Description("The action was cancelled by the system, presumably to log off or shut down.")]
		SCARD_E_SYSTEM_CANCELLED = 0x80100012,
		[Description("An internal communications error has been detected.")]
		SCARD_F_COMM_ERROR = 0x80100013,
		[Description("An internal error has been detected, but the source is unknown.")]
		SCARD_F_UNKNOWN_ERROR = 0x80100014,
		[Description("An ATR obtained from the registry is not a valid ATR string.")]
		SCARD_E_INVALID_ATR = 0x80100015,
		[Description("An attempt was made to end a non-existent transaction.")]
		SCARD_E_NOT_TRANSACTED = 0x80100016,
		/// <summary>
		/// The values are not contiguous: 0x80100018 comes between this one and the next, so no
		/// code should be reached by counting up from a neighbour.
		/// </summary>
		[Description("The specified reader is not currently available for use.")]
		SCARD_E_READER_UNAVAILABLE = 0x80100017,
		[Description("The PCI Receive buffer was too small.")]
		SCARD_E_PCI_TOO_SMALL = 0x80100019,
		[Description("The reader driver does not meet minimal requirements for support.")]
		SCARD_E_READER_UNSUPPORTED = 0x8010001A,
		[Description("The reader driver did not produce a unique reader name.")]
		SCARD_E_DUPLICATE_READER = 0x8010001B,
		[Description("The smart card does not meet minimal requirements for support.")]
		SCARD_E_CARD_UNSUPPORTED = 0x8010001C,
		[Description("The Smart card resource manager is not running.")]
		SCARD_E_NO_SERVICE = 0x8010001D,
		[Description("The Smart card resource manager has shut down.")]
		SCARD_E_SERVICE_STOPPED = 0x8010001E,
		/// <summary>
		/// Next come 0x80100022 and then 0x8010002E, so here too the values skip.
		/// </summary>
		[Description("An unexpected card error has occurred.")]
		SCARD_E_UNEXPECTED = 0x8010001F,
		[Description("This smart card does not support the requested feature.")]
		SCARD_E_UNSUPPORTED_FEATURE = 0x80100022,
		/// <summary>
		/// ListReaders does not throw on this code; it returns an empty list, so a system without
		/// readers lists no names.
		/// </summary>
		[Description("Cannot find a smart card reader.")]
		SCARD_E_NO_READERS_AVAILABLE = 0x8010002E,
		/// <summary>
		/// The warning codes start here, at 0x80100065, well apart from the error range.
		/// </summary>
		[Description("The reader cannot communicate with the smart card, due to ATR configuration conflicts.")]
		SCARD_W_UNSUPPORTED_CARD = 0x80100065,
		[Description("The smart card is not responding to a reset.")]
		SCARD_W_UNRESPONSIVE_CARD = 0x80100066,
		[Description("Power has been removed from the smart card, so that further communication is not possible.")]
		SCARD_W_UNPOWERED_CARD = 0x80100067,
		[Description("The smart card has been reset, so any shared state information is invalid.")]
		SCARD_W_RESET_CARD = 0x80100068,
		/// <summary>
		/// The last value; a code outside the listed ones still converts to ErrorType, but it has
		/// no name or Description.
		/// </summary>
		[Description("The smart card has been removed, so that further communication is not possible.")]
		SCARD_W_REMOVED_CARD = 0x80100069
	}
}
