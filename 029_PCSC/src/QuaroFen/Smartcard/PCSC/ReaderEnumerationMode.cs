using System;

namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// Which readers <see cref="PCSC.GetReaderNameList(ReaderEnumerationMode)"/> lists. The reader
	/// type flags are matched against the data channel type that the reader reports in
	/// <see cref="DeviceAttribute.SCARD_ATTR_CHANNEL_ID"/>; they can be combined. Several names
	/// stand for one value.
	/// </summary>
	[Flags]
	public enum ReaderEnumerationMode : uint
	{
		/// <summary>
		/// Every reader.
		/// </summary>
		AllReaders = 0,
		All = AllReaders,
		ALL = AllReaders,
		/// <summary>
		/// Readers with a vendor defined channel.
		/// </summary>
		SCARD_READERTYPE_VENDOR = 0xF0,
		/// <summary>
		/// Contactless (RF) readers.
		/// </summary>
		SCARD_READERTYPE_RF = 0x100,
		/// <summary>
		/// Only readers that hold a card.
		/// </summary>
		ReadersWithCards = 0x10000
	}
}
