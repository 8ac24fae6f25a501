namespace QuaroFen.Smartcard.Reader.OK5x27
{
	/// <summary>
	/// The upload, upgrade and signing commands of an OK5x27 reader, used by <see cref="Upgrader"/>.
	/// Each command is FF680A, a command byte, then a length byte and the data.
	/// </summary>
	public class UpgradeApi
	{
		private const string UpgradeAPI = "FF680A";

		/// <summary>
		/// Largest chunk the reader returns per read of signed data.
		/// </summary>
		private const int SignedDataChunk = 255;

		private OK5x27 reader;

		public UpgradeApi(OK5x27 reader)
		{
			this.reader = reader;
		}

		/// <summary>
		/// Sends a command and returns the answer's data; a failed status throws an
		/// <see cref="OK5x27Exception"/>.
		/// </summary>
		protected string Transmit(string command)
		{
			return reader.Escape(command);
		}

		private string Command(byte code, byte[] data)
		{
			return UpgradeAPI + code.ToString("X2") + data.Length.ToString("X2") + Util.ByteArrayToHexString(data);
		}

		/// <summary>
		/// Clears the reader's upload buffer.
		/// </summary>
		public virtual void StartUpload()
		{
			Transmit(UpgradeAPI + "00");
		}

		/// <summary>
		/// Appends a configuration, layout or release notes chunk to the upload buffer.
		/// </summary>
		public virtual void UploadData(byte[] data)
		{
			Transmit(Command(0x01, data));
		}

		/// <summary>
		/// Appends a firmware image chunk to the upload buffer.
		/// </summary>
		public virtual void UploadFwData(byte[] data)
		{
			Transmit(Command(0x02, data));
		}

		/// <summary>
		/// Appends a chunk of data to be signed to the upload buffer.
		/// </summary>
		public virtual void UploadSigningData(byte[] data)
		{
			Transmit(Command(0x03, data));
		}

		public virtual void FinishFirmwareUpgrade()
		{
			Transmit(UpgradeAPI + "04");
		}

		public virtual void FinishConfigUpload()
		{
			Transmit(UpgradeAPI + "05");
		}

		public virtual void FinishLayoutUpload()
		{
			Transmit(UpgradeAPI + "06");
		}

		public virtual void FinishSDRUpgrade()
		{
			Transmit(UpgradeAPI + "07");
		}

		/// <summary>
		/// Signs the firmware image in the upload buffer.
		/// </summary>
		public virtual void SignFirmware()
		{
			Transmit(UpgradeAPI + "08" + "01" + "00");
		}

		/// <summary>
		/// Signs the configuration last loaded.
		/// </summary>
		public virtual void SignConfig()
		{
			Transmit(UpgradeAPI + "08" + "01" + "01");
		}

		/// <summary>
		/// Reads the next chunk of signed data; a chunk shorter than 255 bytes is the last. Throws
		/// an <see cref="OK5x27Exception"/> while the signature is not ready.
		/// </summary>
		public virtual byte[] DownloadSignedData()
		{
			return Util.HexStringToByteArray(Transmit(UpgradeAPI + "0D" + "01" + SignedDataChunk.ToString("X2")));
		}
	}
}
