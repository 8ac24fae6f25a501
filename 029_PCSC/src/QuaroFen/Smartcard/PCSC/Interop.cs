/*
 * Declares the winscard entry points that PCSC calls. Every function returns ErrorType, so callers
 * check the result by comparing it with SCARD_S_SUCCESS. Strings are marshalled as ANSI.
 */
using System;
using System.Runtime.InteropServices;

namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// The PC/SC API (winscard). The entry points are the ones pcsc-lite offers too; the ANSI
	/// names are found with or without their "A" suffix.
	/// </summary>
	internal static class Interop
	{
		/// <summary>
		/// Given without extension, so the runtime adds the platform's library suffix when it looks
		/// for the library.
		/// </summary>
		private const string WinSCard = "winscard";

		[DllImport(WinSCard, CharSet = CharSet.Ansi)]
		internal static extern ErrorType SCardEstablishContext(uint dwScope, IntPtr pvReserved1, IntPtr pvReserved2, ref IntPtr phContext);

		[DllImport(WinSCard, CharSet = CharSet.Ansi)]
		internal static extern ErrorType SCardReleaseContext(IntPtr hContext);

		[DllImport(WinSCard, CharSet = CharSet.Ansi)]
		internal static extern ErrorType SCardCancel(IntPtr hContext);

		/// <summary>
		/// ListReaders calls this twice: first with a null buffer to learn the size, then with a
		/// buffer of that size.
		/// </summary>
		[DllImport(WinSCard, CharSet = CharSet.Ansi)]
		internal static extern ErrorType SCardListReaders(IntPtr hContext, string mszGroups, byte[] mszReaders, ref uint pcchReaders);

		/// <summary>
		/// [In, Out] copies EventState and the ATR back into the caller's array; ReadersWithCard
		/// reads SCARD_STATE_PRESENT from them.
		/// </summary>
		[DllImport(WinSCard, CharSet = CharSet.Ansi)]
		internal static extern ErrorType SCardGetStatusChange(IntPtr hContext, uint dwTimeout, [In, Out] ReaderStateInfo[] rgReaderStates, uint cReaders);

		[DllImport(WinSCard, CharSet = CharSet.Ansi)]
		internal static extern ErrorType SCardConnect(IntPtr hContext, string szReader, ShareMode dwShareMode, ProtocolType dwPreferredProtocols, out IntPtr phCard, out ProtocolType pdwActiveProtocol);

		[DllImport(WinSCard, CharSet = CharSet.Ansi)]
		internal static extern ErrorType SCardReconnect(IntPtr hCard, ShareMode dwShareMode, ProtocolType dwPreferredProtocols, CardDispositionMode dwInitialization, out ProtocolType pdwActiveProtocol);

		[DllImport(WinSCard, CharSet = CharSet.Ansi)]
		internal static extern ErrorType SCardDisconnect(IntPtr hCard, CardDispositionMode dwDisposition);

		[DllImport(WinSCard, CharSet = CharSet.Ansi)]
		internal static extern ErrorType SCardBeginTransaction(IntPtr hCard);

		[DllImport(WinSCard, CharSet = CharSet.Ansi)]
		internal static extern ErrorType SCardEndTransaction(IntPtr hCard, CardDispositionMode dwDisposition);

		/// <summary>
		/// PCSC.ATR passes a null name buffer with length 0, and 36 bytes for the ATR.
		/// </summary>
		[DllImport(WinSCard, CharSet = CharSet.Ansi)]
		internal static extern ErrorType SCardStatus(IntPtr hCard, byte[] szReaderName, ref uint pcchReaderLen, out uint pdwState, out uint pdwProtocol, byte[] pbAtr, ref uint pcbAtrLen);

		/// <summary>
		/// pcbRecvLength goes in as the buffer's capacity and comes back as the answer's length;
		/// Transmit passes IntPtr.Zero for pioRecvPci.
		/// </summary>
		[DllImport(WinSCard, CharSet = CharSet.Ansi)]
		internal static extern ErrorType SCardTransmit(IntPtr hCard, ref IoRequest pioSendPci, byte[] pbSendBuffer, uint cbSendLength, IntPtr pioRecvPci, byte[] pbRecvBuffer, ref uint pcbRecvLength);

		/// <summary>
		/// dwControlCode is the value after NativeControlCode has converted it to the platform's
		/// form.
		/// </summary>
		[DllImport(WinSCard, CharSet = CharSet.Ansi)]
		internal static extern ErrorType SCardControl(IntPtr hCard, uint dwControlCode, byte[] lpInBuffer, uint nInBufferSize, byte[] lpOutBuffer, uint nOutBufferSize, out uint lpBytesReturned);

		[DllImport(WinSCard, CharSet = CharSet.Ansi)]
		internal static extern ErrorType SCardGetAttrib(IntPtr hCard, DeviceAttribute dwAttrId, byte[] pbAttr, ref uint pcbAttrLen);
	}
}
