namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// Direction of the data reported to a <see cref="DataMonitoringEvent"/>.
	/// </summary>
	public enum MonitoredTransmitDataType
	{
		/// <summary>
		/// Data sent to the card.
		/// </summary>
		Command = 0,
		/// <summary>
		/// Data received from the card.
		/// </summary>
		Response = 1
	}
}
