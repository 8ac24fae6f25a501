using System;
using QuaroFen;
using QuaroFen.Smartcard.PCSC;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
	/// <summary>
	/// This class implements the ITransmit iterface so that it may be passed to a DesFire (or similar)
	/// wrapper library.
	/// This class sets the T1 parameters itself when powering on the SAM, so it may be used
	/// to communicate with the SAM without additional configuration.
	/// </summary>
    public class SamConnector : IPCSC,ITransmit,IDisposable
    {
		/// <summary>
		/// Creates a new SAM connector object
		/// </summary>
		/// <param name="transmitter">
		///		A IRawTransmit object that is connected to a SAM.
		/// </param>
        public SamConnector(IRawTransmit transmitter)
		{
			this.transmitter = transmitter;
			ccid = new CCID(transmitter);
			slot = 0;
			// Powers the SAM on and sets T1 parameters at once, so Transmit works without a
			// separate setup call; the ATR is discarded here.
			PowerOn();
		}

		private string PowerOn()
		{
			string atr = ccid.PowerOn(slot);
			// T1 parameters must be set after every power-on and before any XfrBlock; ColdReset
			// relies on this by calling PowerOn again. HttpSamTransmit sets the same values.
			CCID.T1Parameters parms = new CCID.T1Parameters();
			parms.FIndexDIndex  = 0x96;
			parms.Tcckst1 = 0x10;
			parms.GuardTime = 0x00;
                                      parms.WaitingInts  = 0x55;
                                      parms.ClockStop = 0x00;                                     
                                      parms.IFSC = 0xFE;
                                      parms.NadValue = 0x00;
			ccid.SetParametersT1(slot,parms);
			return atr;
		}

		/// <summary>
		/// Power cycles the SAM
		/// </summary>
		/// <returns>The ATR of the SAM</returns>
		public string ColdReset()
		{
			ccid.PowerOff(slot);
			return PowerOn();
		}

		/// <summary>
		/// Disposes the SamConnector class
		/// </summary>
		public void Dispose()
		{
			// disposed is set only at the end, so if PowerOff throws, a later Dispose tries again.
			if (disposed) return;
			// Powers off before the transmitter is disposed, because ccid sends through that
			// transmitter.
			ccid.PowerOff(slot);
			if (transmitter is IDisposable)
			{
				((IDisposable)transmitter).Dispose();
			}
			disposed = true;
		}

		/// <summary>
		/// Send the control function using PCSC codes
		/// </summary>
		/// <param name="controlCode">The PCSC control code (i.e. PCSC_CM_IOCTL_ESCAPE)</param>
		/// <param name="input">The input to pass to the control function</param>
		/// <returns>The returned data</returns>
		public string Control(ReaderControlCode controlCode,string input)
		{
			// Only the escape code is supported; any other control code throws OK5x27Exception.
			if (controlCode != ReaderControlCode.CM_IOCTL_ESCAPE)
			{
				throw new OK5x27Exception("Control code " + controlCode + "not supported");
			}
			return ccid.Escape(slot,input);
		}
		
		/// <summary>
		/// Send the control function using PCSC codes
		/// </summary>
		/// <param name="controlCode">The PCSC control code (i.e. PCSC_CM_IOCTL_ESCAPE)</param>
		/// <param name="input">The input to pass to the control function</param>
		/// <returns>
		/// The returned data
		/// </returns>
		public byte[] Control(ReaderControlCode controlCode,byte[] input)
		{
			return QuaroFen.Util.HexStringToByteArray(Control(controlCode,QuaroFen.Util.ByteArrayToHexString(input)));
		}

		/// <summary>
		/// Send an APDU command to the SAM
		/// </summary>
		/// <param name="apdu">The APDU command to send</param>
		/// <returns>The SW result from the APDU</returns>
		public string Transmit(string apdu)
		{
			string output;
			return Transmit(apdu,out output);
		}

		/// <summary>
		/// Send an APDU command to the SAM
		/// </summary>
		/// <param name="apdu">The APDU command to send</param>
		/// <param name="output">The reply data</param>
		/// <returns>The SW result from the APDU</returns>
		public string Transmit(string apdu,out string output)
		{
				string result = ccid.XfrBlock(slot,apdu);
				// The last 4 hex digits are the status word and the rest is reply data: "01029000"
				// gives output "0102" and "9000". A result under 4 characters makes Substring
				// throw.
				if (result.Length > 4) output = result.Substring(0,result.Length-4);
				else output = String.Empty;
				return result.Substring(result.Length-4);
		}
		
		/// <summary>
		/// Send an APDU command to the SAM
		/// </summary>
		/// <param name="apdu">The APDU command to send</param>
		/// <returns>The SW result from the APDU</returns>
		public ushort Transmit(byte[] apdu)
		{
			ushort sw = 0;
			// If the status word is not valid hex, TryParse leaves sw at 0.
			UInt16.TryParse(Transmit(QuaroFen.Util.ByteArrayToHexString(apdu)),System.Globalization.NumberStyles.HexNumber,null,out sw);
			return sw;
		}
		
		/// <summary>
		/// Send an APDU command to the SAM
		/// </summary>
		/// <param name="apdu">The APDU command to send</param>
		/// <param name="answer">The R-APDU from the execution of the command</param>
		/// <returns>The SW result from the APDU</returns>
		public ushort Transmit(byte[] apdu,out byte[] answer)
		{
			string rApdu;
			ushort sw = 0;
			string result = Transmit(QuaroFen.Util.ByteArrayToHexString(apdu),out rApdu); 
			answer = QuaroFen.Util.HexStringToByteArray(rApdu);
			UInt16.TryParse(result,System.Globalization.NumberStyles.HexNumber,null,out sw);
			return sw;
		}
		private CCID ccid;
		private int slot;
		private IRawTransmit transmitter;
		private bool disposed = false;
    }
}
