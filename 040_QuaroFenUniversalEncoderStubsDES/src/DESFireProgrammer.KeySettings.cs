using QuaroFen.Smartcard.CardEdge.DESfire;

namespace QuaroFen.UniversalEncoder.Stubs.DESFireProgrammer
{
	public partial class DESFireProgrammer
	{
		/// <summary>
		/// Reads the key settings of the PICC or of the selected application. After the two leading
		/// response bytes come the key settings byte and the byte whose low four bits give the number
		/// of keys and whose two high bits give the key algorithm, as the card answers GetKeySettings.
		/// </summary>
		private DESfireKeySettings GetKeySettings(out byte numKeys, out DESfireKeyAlgorithm keyAlgo)
		{
			_log.Info("Calling " + "SIOuGetKeySettings");

			byte[] parameter = { (byte)DESFireOperation.GetKeySettings };

			var resp = SyncInterpretCommand(parameter);

			numKeys = (byte)(resp[3] & 0x0F);
			keyAlgo = (DESfireKeyAlgorithm)(resp[3] & 0xC0);

			return new DESfireKeySettings(resp[2]);
		}
	}
}
