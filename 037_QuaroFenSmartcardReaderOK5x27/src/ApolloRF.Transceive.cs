using System;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
	public partial class ApolloRF
	{
		/** @brief Sends commands to a selected card and transfers received responses.

			The command is TransceiveAPI, a length byte, then the frame flags (1 byte), the bits of
			the last byte (1 byte), the timeout in microseconds (4 bytes, most significant first)
			and the data. The answer's data is the reader's return value (1 byte), the valid bits
			of the last received byte (1 byte) and the received bytes.

			@param rxOffset      : Position in rxData where the received bytes are stored.
		*/
		public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData, int rxOffset, out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime)
		{
			string parameters = ((byte)GetFlagsCode(flags)).ToString("X2")
				+ numRxTxBits.ToString("X2")
				+ timeOut.ToString("X8")
				+ Util.ByteArrayToHexString(txData, 0, numTxBytes);
			// The length byte counts parameter bytes, which is half the hex digits. For example,
			// flags, bits, a four-byte timeout and 3 data bytes give 9, sent as 09. The parameters
			// must stay within 255 bytes for the length to fit two digits.
			string command = TransceiveAPI + (parameters.Length / 2).ToString("X2") + parameters;

			string output;
			StatusWord status = new StatusWord(connector.Transmit(command, out output));
			// The return value and bit count read below need at least four hex digits, so a
			// shorter answer throws.
			if (status.Success == false || output.Length < 4)
				throw new Exception("APDU Escape command failed, cmd: " + command);

			rxStatus = ToRFStatus((ElbetoApolloReturnValue)Convert.ToByte(output.Substring(0, 2), 16));
			numRxBits = Convert.ToByte(output.Substring(2, 2), 16);
			byte[] received = Util.HexStringToByteArray(output.Substring(4));
			// Received bytes beyond the room left after rxOffset are dropped.
			numRxBytes = (ushort)Math.Min(received.Length, rxData.Length - rxOffset);
			Array.Copy(received, 0, rxData, rxOffset, numRxBytes);
			// The answer carries no frame time, so 0 is returned.
			rxFrameTime = 0;
		}
	}
}
