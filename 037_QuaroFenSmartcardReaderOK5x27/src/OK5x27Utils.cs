namespace QuaroFen.Smartcard.Reader.OK5x27
{
	/// <summary>
	/// Reader commands used around direct access to the smart card slot.
	/// </summary>
	public static class OK5x27Utils
	{
		/// <summary>
		/// Opens or closes the contact slot for the host: parameter 01 opens, 00 closes, 02
		/// closes and powers the card down.
		/// </summary>
		private const string SetSCSlotAPI = "FF680B01";

		/// <summary>
		/// Gives the host direct access to the contact (SAM) slot.
		/// </summary>
		public static void OpenSCSlot(OK5x27 reader)
		{
			reader.Escape(SetSCSlotAPI + "01" + "01");
		}

		/// <summary>
		/// Hands the contact slot back to the reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="powerDown">Whether the card in the slot is powered down as well.</param>
		public static void CloseSCSlot(OK5x27 reader, bool powerDown)
		{
			reader.Escape(SetSCSlotAPI + "01" + (powerDown ? "02" : "00"));
		}
	}
}
