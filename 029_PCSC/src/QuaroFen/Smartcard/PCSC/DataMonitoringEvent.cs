namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// Called with data exchanged with a reader.
	/// </summary>
	public delegate void DataMonitoringEvent(string reader, MonitoredTransmitDataType dataType, string data, string timeInfo);
}
