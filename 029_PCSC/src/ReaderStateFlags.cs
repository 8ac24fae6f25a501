/// <summary>
/// Reader state.
/// </summary>
internal enum ReaderStateFlags : uint
{
	/// <summary>
	/// The application is unaware. 
	/// </summary>
	SCARD_STATE_UNAWARE = 0,
	/// <summary>
	/// The application requests that this structure be ignored. 
	/// </summary>
	SCARD_STATE_IGNORE = 0x00000001,
	/// <summary>
	/// There has been a change. 
	/// </summary>
	SCARD_STATE_CHANGED = 0x00000002,
	/// <summary>
	/// The reader is unknown. 
	/// </summary>
	SCARD_STATE_UNKNOWN  = 0x00000004,
	/// <summary>
	/// The reader is unavailable. 
	/// </summary>
	SCARD_STATE_UNAVAILABLE = 0x00000008,
	/// <summary>
	/// The reader is empty. 
	/// </summary>
	SCARD_STATE_EMPTY = 0x00000010,
	/// <summary>
	/// A card is present. 
	/// </summary>
	SCARD_STATE_PRESENT = 0x00000020,
	/// <summary>
	/// An ATR was set. 
	/// </summary>
	SCARD_STATE_ATRMATCH = 0x00000040,
	/// <summary>
	/// The card is reserved for exclusive use. 
	/// </summary>
	SCARD_STATE_EXCLUSIVE = 0x00000080,
	/// <summary>
	/// The card is in use but not reserved for exclusive use. 
	/// </summary>
	SCARD_STATE_INUSE = 0x00000100,
	/// <summary>
	/// The card is mute. 
	/// </summary>
	SCARD_STATE_MUTE = 0x00000200,
	/// <summary>
	/// Unpowered card present. <i>Value ignored if OS &lt; WinXP.</i>
	/// </summary>
	SCARD_STATE_UNPOWERED = 0x00000400
}
