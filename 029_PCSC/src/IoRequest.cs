/// <summary>
/// Protocol control information header that precedes data sent to or received from a card.
/// </summary>
internal struct IoRequest
{
	/// <summary>
	/// The protocol in use.
	/// </summary>
	public QuaroFen.Smartcard.PCSC.ProtocolType Protocol;
	/// <summary>
	/// The length, in bytes, of the protocol control information.
	/// </summary>
	public uint PciLength;
}
