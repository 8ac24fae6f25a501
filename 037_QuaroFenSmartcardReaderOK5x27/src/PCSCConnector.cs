/*
 * Sends reader commands over PC/SC and always returns the last four hex characters of the response
 * as the status, with any data before them put in output. Commands starting "FF" or "A0DA" go
 * through a control call to the reader, and all others go through plain Transmit.
 */
using System;
using QuaroFen.Smartcard.PCSC;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
	public class PCSCConnector : IOK5x27Connector, IDisposable
	{
		private PCSC.PCSC pcsc;
		private bool disposed = false;

		public PCSCConnector(PCSC.PCSC pcsc)
		{
			this.pcsc = pcsc;
		}

		public string Transmit(string input, out string output)
		{
			// Uppercasing lets lowercase commands match the prefix checks.
			input = input.ToUpper();
			if (input.StartsWith("FF") || input.StartsWith("A0DA"))
			{
				string enc;
				if (input.StartsWith("A0DA"))
					input = "E1" + input;
				enc = this.pcsc.Control(ReaderControlCode.OK5x27App, input);
				// If the response holds no more than the four status characters, output is empty.
				if (enc.Length > 4)
					output = enc.Substring(0, enc.Length - 4);
				else
					output = string.Empty;
				return enc.Substring(enc.Length - 4);
			}
			else
			{
				return this.pcsc.Transmit(input, out output);
			}
		}

		public string Transmit(string input)
		{
			string output;
			return Transmit(input, out output);
		}

		public virtual void Dispose()
		{
			if (!this.disposed)
			{
				// The flag is set first so later calls, including the finalizer, dispose pcsc only
				// once.
				this.disposed = true;
				this.pcsc.Dispose();
			}
		}

		~PCSCConnector()
		{
			this.Dispose();
		}
	}
}
