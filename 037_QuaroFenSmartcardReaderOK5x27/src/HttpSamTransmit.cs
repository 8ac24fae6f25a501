using System;
using QuaroFen;
using QuaroFen.Smartcard.PCSC;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
	/// <summary>
	/// This class implements the T1 protocol to communicate with a SAM using ITransmit and
	/// the Nova Ethernet 5127 does not support PC/SC smartcart prorotocol escapes well.
	/// </summary>
    public class HttpSamTransmit : ITransmit, IDisposable
    {
		/// <summary>
		/// Always 0, because the constructor sets slot to 0 and nothing changes it.
		/// </summary>
		public int Slot
		{
			get
			{
				return this.slot;
			}
		}

        public HttpSamTransmit(HTTPConnector httpConnector)
		{
            //the SAM will appear on the normal readers T0 connector, so this class
            //uses its own CCID object to reset and control the SAM.   We also use
            //the OK5x27 server object to reset the reader to put it in polling off
            //mode.
            samSlot = new HTTPConnector(httpConnector.BaseUrl, HTTPConnector.Target.SLOT0 );
            // Polling is turned off and the smart card slot opened before the SAM is powered;
            // Dispose undoes these in reverse order and turns polling back on.
            ok5x27 = new OK5x27(httpConnector);
            ok5x27.TurnPolling(false);
			OK5x27Utils.OpenSCSlot(ok5x27);

			try
			{
			// This CCID object only powers the SAM and sets T1 parameters; APDUs go through
			// samSlot.
			ccid = new CCID(new HTTPCCIDRawTransmit(httpConnector.BaseUrl));
			slot = 0;
			ccid.PowerOn(slot);

			//we need to set some T1 transmit parameters
			CCID.T1Parameters parms = new CCID.T1Parameters();
			parms.FIndexDIndex  = 0x96;
			parms.Tcckst1 = 0x10;
			parms.GuardTime = 0x00;
                                      parms.WaitingInts  = 0x55;
                                      parms.ClockStop = 0x00;                                     
                                      parms.IFSC = 0xFE;
                                      parms.NadValue = 0x00;
			ccid.SetParametersT1(slot,parms);	
			}
			catch
			{
				// No object is returned to Dispose, so close the slot and turn polling back on here.
				try
				{
					OK5x27Utils.CloseSCSlot(ok5x27,true);
				}
				finally
				{
					ok5x27.TurnPolling(true);
				}
				throw;
			}
		}
		
		/// <summary>
		/// Call this function to release the reader so it may be polled again
		/// </summary>
		public void Dispose()
		{
			// Dispose must run to turn polling back on. disposed is set last, so if a step fails,
			// the next call runs it again.
			if (disposed) return;
			ccid.PowerOff(slot);
			OK5x27Utils.CloseSCSlot(ok5x27,true);
			ok5x27.TurnPolling(true);
			disposed = true;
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
            // samSlot splits the reply into data and status word.
            return samSlot.Transmit(apdu, out output);
		}

		private OK5x27 ok5x27;
        private HTTPConnector samSlot;
        private CCID ccid;
        private int slot;
        private bool disposed=false;
    }
}
