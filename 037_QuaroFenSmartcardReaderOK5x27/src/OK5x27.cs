using System;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
	/// <summary>
	/// An OK5x27 reader reached through a connector (HTTP, serial or PC/SC). Reader commands are
	/// escape APDUs: a prefix, a length byte, then the parameter bytes, all as hex text.
	/// </summary>
	/// <example>
	/// <code>
	/// using (OK5x27 reader = new OK5x27(new HTTPConnector("http://192.168.47.99/")))
	/// {
	///     reader.TurnPolling(false);
	/// }
	/// </code>
	/// </example>
	public class OK5x27 : IDisposable
	{
		/// <summary>
		/// Switches the reader's own card polling: parameter 01 on, 00 off.
		/// </summary>
		private const string SetPollingAPI = "FF680B00";

		private IOK5x27Connector connector;
		private bool disposed = false;

		/// <summary>
		/// Creates the reader over a connector; the reader owns the connector from then on.
		/// </summary>
		public OK5x27(IOK5x27Connector connector)
		{
			this.connector = connector;
		}

		/// <summary>
		/// Sends a command to the reader.
		/// </summary>
		/// <param name="input">The command as hex.</param>
		/// <param name="output">The answer's data as hex.</param>
		/// <returns>The status word as hex.</returns>
		public string Transmit(string input, out string output)
		{
			return connector.Transmit(input, out output);
		}

		/// <summary>
		/// Sends a reader command and returns the answer's data; any status other than success
		/// throws an <see cref="OK5x27Exception"/>.
		/// </summary>
		public string Escape(string command)
		{
			string output;
			StatusWord status = new StatusWord(Transmit(command, out output));
			if (!status.Success)
				throw new OK5x27Exception("Reader command " + command + " failed: " + status.Value);
			return output;
		}

		/// <summary>
		/// Turns the reader's own card polling on or off. With polling off the reader leaves the
		/// card slots to the host.
		/// </summary>
		public void TurnPolling(bool on)
		{
			Escape(SetPollingAPI + "01" + (on ? "01" : "00"));
		}

		/// <summary>
		/// Releases the connector.
		/// </summary>
		public void Dispose()
		{
			if (!disposed)
			{
				disposed = true;
				IDisposable disposable = connector as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
		}
	}
}
