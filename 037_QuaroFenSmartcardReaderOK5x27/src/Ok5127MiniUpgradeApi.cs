/*
 * Sends OK5127 Mini firmware upgrade steps as APDUs through the base Transmit, with 09 to 0C
 * selecting the step.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27
{
	public class Ok5127MiniUpgradeApi : UpgradeApi
	{
		public Ok5127MiniUpgradeApi(OK5x27 reader) : base(reader) { }

		public override void UploadFwData(byte[] data)
		{
			// The length byte is hex, e.g. 16 bytes gives "10".
			Transmit("FF680A09" + data.Length.ToString("X2") + Util.ByteArrayToHexString(data));
		}

		public override void UploadSigningData(byte[] data)
		{
			Transmit("FF680A0A" + data.Length.ToString("X2") + Util.ByteArrayToHexString(data));
		}

		public void FinishNordicUpgrade()
		{
			Transmit("FF680A0B");
		}

		public void CheckUpgradeResult()
		{
			if (Transmit("FF680A0C00") != "00")
			{
				throw new OK5x27Exception("Upgrade failed");
			}
		}
	}
}
