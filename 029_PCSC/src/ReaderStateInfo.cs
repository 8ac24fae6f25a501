using System;
using System.Runtime.InteropServices;

/// <summary>
/// The reader state structure is used by the SCardGetStatusChange() function to
/// get and set reader information.
/// </summary>
internal struct ReaderStateInfo
{ 
	/// <summary>
	/// The name of the reader being monitored. This is a null-terminated character string.
	/// </summary>
	[MarshalAs(UnmanagedType.LPStr)]
	public string ReaderName;
	/// <summary>
	/// Private data for the calling application. Must be initialized to zero.
	/// </summary>
	public IntPtr UserData;
	/// <summary>
	/// Current state of the reader, as seen by the application. See <see cref="ReaderStateFlags"/>
	/// </summary>
	public ReaderStateFlags CurrentState;
	/// <summary>
	/// The state of the reader, as known by the resource manager. See <see cref="ReaderStateFlags"/>
	/// </summary>
	public ReaderStateFlags EventState;
	/// <summary>
	/// This field is available in Windows XP, otherwise it is reserved.
	/// With the use of this field, the calling application can determine 
	/// when the number of ATR and user data bytes is greater than 32.<br></br>
	/// <i>The value ignored under versions of PC/SC that do not support this field.</i>
	/// </summary>
	public uint AtrLength;
	/// <summary>
	/// <para>The answer to reset (ATR) string for the card
	/// inserted into the reader being monitored.</para>
	/// <para>If a card is inserted into this reader, the first <code>AtrLength</code> bytes of this field
	/// contain ATR data just as returned by a synchronous power on of the card.</para>
	/// <para>If a maximum of 32 bytes of the actual ATR is returned and there is more ATR data available,
	/// the remainder of the ATR string may be obtained by querying the
	/// <see cref="QuaroFen.Smartcard.PCSC.DeviceAttribute.SCARD_ATTR_ATR_STRING" text="SCARD_ATTR_ATR_STRING" /> attribute of the device.</para>
	/// <para> At most, the first 32 bytes of the ATR is returned.</para>
	/// <para>If no card is present, the first 2 bytes of this field are zeroed out.</para>
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=36)]
	public byte[] Atr;
}
