/*
 * Sends each command to one slot as a CCID escape over the framed serial transport, splitting the
 * last four hex digits of the reply off as the status word and returning the rest through output.
 */
using System;
using log4net;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
	public class SerialConnectorException : Exception
	{
		public SerialConnectorException()
		{
		}

		public SerialConnectorException(string msg) : base(msg)
		{
		}
	}

	public class SerialConnector : IOK5x27Connector, IDisposable
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(SerialConnector));

		public SerialCCIDRawTransmit serial;
		private CCID ccid;
		private int slot;
		private bool disposed = false;

		/// <summary>
		/// Opens the serial port at once; the slot, which defaults to 0, is used for every escape.
		/// </summary>
		public SerialConnector(string comPort,int slot = 0)
		{
			log.DebugFormat("SerialConnector({0},{1})++",comPort,slot);
			serial = new SerialCCIDRawTransmit(comPort);
			ccid = new CCID(serial);
			this.slot = slot;
			log.DebugFormat("SerialConnector({0},{1})--",comPort,slot);
		}

		public string Transmit(string input,out string output)
		{
			log.DebugFormat("Transmit({0},out output)++",input);
			string reply = ccid.Escape(slot, input);
			// A reply shorter than four hex digits holds no status word, so it raises
			// SerialConnectorException.
			if (reply.Length < 4)
			{
				throw new SerialConnectorException("Reply from reader too short to contain SW bytes");
			}
			output = reply.Substring(0,reply.Length - 4);
			reply = reply.Substring(reply.Length - 4,4);

			log.DebugFormat("Transmit(,out output)--");
			return reply;
		}

		public string Transmit(string input)
		{
			string result = string.Empty;
			log.DebugFormat("Transmit({0})++",input);
			string output;
			result = Transmit(input,out output);
			log.DebugFormat("Transmit()--");
			return result;
		}

		public virtual void Dispose()
		{
			if (!disposed)
			{
				disposed = true;
				if (serial != null)
				{
					serial.Dispose();
				}
			}
		}

		/// <summary>
		/// The finalizer disposes the serial transport if Dispose was never called.
		/// </summary>
		~SerialConnector()
		{
			this.Dispose();
		}
	}
}
