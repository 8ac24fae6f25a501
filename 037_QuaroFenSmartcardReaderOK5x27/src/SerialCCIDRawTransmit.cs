/*
 * Carries hex-string CCID messages over a 115200-baud serial port in frames of at most 64 data
 * bytes. Each frame is a control byte, the data and a CRC-16, byte-stuffed between 0x7E flags.
 * Transmit picks each frame's control byte, and SendFrame writes the frame and reads the reply
 * through AddFraming, GetReply and RemoveFraming. The control byte of each reply decides whether
 * an empty ACK frame must be sent to fetch another reply frame. The port stays open from the
 * constructor until Dispose.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Globalization;
using log4net;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
	public class SerialCCIDRawTransmit : IRawTransmit, IDisposable
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(SerialCCIDRawTransmit));

        #region Accessors.
        private int _FrameStartTimeout;
        /// <summary>
        /// Milliseconds to wait for the first byte of a reply; WaitForStart applies it to each
        /// reply, while later bytes use the 50 ms internal timeout.
        /// </summary>
        public int FrameStartTimeout
        {
            get
            {
                return _FrameStartTimeout;
            }
            set
            {
                _FrameStartTimeout = value;
            }
        }
        #endregion

		public SerialCCIDRawTransmit(string comPort)
		{
			log.DebugFormat("SerialCCIDRawTransmit({0})++",comPort);
			this.FrameStartTimeout = 60000;
			serial = new SerialPort(comPort,115200);
			serial.ReadTimeout = FRAME_INTERNAL_TIMEOUT;
			serial.Open();
			// Buffers are discarded after opening so that stale bytes are not read as the start of
			// a frame.
			serial.DiscardInBuffer();
			serial.DiscardOutBuffer();
			log.DebugFormat("SerialCCIDRawTransmit()--");
		}
		
		public string Transmit(string input)
		{
			log.DebugFormat("Transmit({0})++",input);
			string output = "";
			// The loop counts bytes, two hex digits each: for 150 bytes it sends 64, 64 and 22
			// with control bytes 01, 03 and 02, and for an empty input it sends nothing and
			// returns an empty string.
			for (int loop = 0;loop < (input.Length/2);loop += MAX_PACKET_SIZE)
			{
				bool lastPacket = (input.Length/2) <= (MAX_PACKET_SIZE + loop);
				int frameLength;
				if (lastPacket)
				{
					frameLength = (input.Length/2) - loop;
				}
				else
				{
					frameLength = MAX_PACKET_SIZE;
				}
				ControlByte responseStartControlByte =	GetControlByte(input.Length/2,loop,lastPacket);

				bool moreFrames;
				do 
				{
					ControlByte responseControlByte;
					string response = SendFrame(input,loop,frameLength,responseStartControlByte);

					// After the first pass the frame carries no data and the ACK control byte,
					// which asks the reader for its next reply frame.
					frameLength = 0;
					responseStartControlByte = ControlByte.ACK;
					responseControlByte = GetControlByte(response);

					// Non-final frames must be answered with ACK and the final one with a reply,
					// which continues while its control byte is 01 or 03; the control byte is
					// stripped before the payload is appended.
					CheckRxControlByte(responseControlByte,lastPacket);

					output += response.Substring(2);

					moreFrames = ((responseControlByte == ControlByte.STARTS_AND_CONTINUES)
						|| (responseControlByte == ControlByte.CONTINUES_AND_CONTINUES));
				} while (moreFrames);
			}
			log.DebugFormat("Transmit()--");
			return output;
		}

		private static ControlByte GetControlByte(string frameData)
		{
			ControlByte result;
			try
			{
				// The cast accepts any value, so an unknown control byte passes; only an
				// unparsable or too short prefix raises SerialException.
				result = (ControlByte)Int32.Parse(frameData.Substring(0,2),NumberStyles.HexNumber);
			}
			catch 
			{
				throw new SerialException("Invalid control byte received");
			}
			return result;
		}

		private static void CheckRxControlByte(ControlByte controlByte,bool lastPacket)
		{
			if (controlByte == ControlByte.STARTS_AND_ENDS)
			{
				if (!lastPacket)
				{
					throw new SerialException("Received reply before message was fully sent");
				}
			}
			else if (controlByte == ControlByte.NAK)
			{
				throw new SerialException("Frame NAK'ed");
			}
			else if (controlByte == ControlByte.ACK)
			{
				if (lastPacket)
				{
					throw new SerialException("Received ack when expecting message reply");
				}
			}
		}

		private static ControlByte GetControlByte(int fullLength,int pos,bool lastPacket)
		{
			ControlByte result;
			if (pos == 0)
			{
				// A message of exactly 64 bytes still fits in one frame and gets STARTS_AND_ENDS.
				result = (fullLength <= MAX_PACKET_SIZE)? ControlByte.STARTS_AND_ENDS : ControlByte.STARTS_AND_CONTINUES;
			}
			else
			{
				result = (lastPacket)? ControlByte.CONTINUES_AND_ENDS : ControlByte.CONTINUES_AND_CONTINUES;
			}
			return result;
		}

		private string SendFrame(string input,int pos, int frameLen, ControlByte controlByte)
		{
			log.DebugFormat("SendFrame({0},{1},{2},{3})++", input, pos, frameLen, controlByte);
			string result;
			byte[] frame = AddFraming(input.Substring(pos * 2, frameLen * 2), controlByte);
			log.DebugFormat("serial.Write({0},0,{1})++",frame,frame.Length);
			serial.Write(frame,0,frame.Length);
			log.DebugFormat("serial.Write()--");
			byte[] data = GetReply(); 
			result = RemoveFraming(QuaroFen.Util.ByteArrayToHexString(data));
			log.DebugFormat("reply got w/out framing: {0}",result);
			log.DebugFormat("SendFrame()--");
			return result;
		}

		private byte[] GetReply()
		{
			log.DebugFormat("GotReply()++");
			byte[] result = null;

			WaitForStart();

			List<byte> data = new List<byte>();
			// WaitForStart consumed the opening flag, so it is put back here for RemoveFraming; a
			// gap of more than 50 ms inside the frame makes ReadByte throw TimeoutException.
			data.Add(FRAME_START_END);
			int c;
			do
			{
				c = serial.ReadByte();
				data.Add((byte)c);
			} while (c != FRAME_START_END);
			result = data.ToArray();
			log.DebugFormat("{0} =  GetReply()--",result);
			return result;
		}

		public void CheckHeartbeat()
		{
			byte[] data = GetReply();
			string strData = RemoveFraming(QuaroFen.Util.ByteArrayToHexString(data));
			// A heartbeat is a frame with control byte 0x80 (ECHO_REQUEST) and no data; nothing is
			// sent back.
			if (strData != "80")
			{
				throw new SerialException("Unexpected message received when waiting for hearbeat");
			}
		}

		private enum ControlByte
		{
			STARTS_AND_ENDS = 0x00,
			STARTS_AND_CONTINUES = 0x01,
			CONTINUES_AND_ENDS = 0x02,
			CONTINUES_AND_CONTINUES = 0x03,
			ECHO_REQUEST = 0x80,
			ECHO_REPLY = 0x81,
			ACK = 0x82,
			NAK = 0x83
		}

		private byte[] AddFraming(string data,ControlByte controlByte)
		{
			// The CRC covers the control byte and the data and is written high byte first;
			// escaping comes after it, so CRC bytes equal to 7E or 7D are stuffed too.
			string preCrc = ((int)controlByte).ToString("X2") + data;
			string crc = CalculateCrc(preCrc);
			string strResult = FRAME_START_END_STR + EscapeBytes(preCrc + crc) + FRAME_START_END_STR;

			return QuaroFen.Util.HexStringToByteArray(strResult);
		}

		private string EscapeBytes(string input)
		{
			byte[] data = QuaroFen.Util.HexStringToByteArray(input);
			List<byte> result = new List<byte>();
			foreach (byte b in data)
			{
				// 0x7E becomes 7D 5E and 0x7D becomes 7D 5D, so a flag byte never appears between
				// the frame's delimiters.
				if (b == FRAME_START_END)
				{
					result.Add(0x7d);
					result.Add(0x5e);
				}
				else if (b == 0x7d)
				{
					result.Add(0x7d);
					result.Add(0x5d);
				}
				else
				{
					result.Add(b);
				}
			}
			return QuaroFen.Util.ByteArrayToHexString(result.ToArray());
		}

		private string CalculateCrc(string data)
		{
			ushort lCrc = 0xFFFF;

			byte[] bytes = QuaroFen.Util.HexStringToByteArray(data);

			for (int pos = 0;pos < bytes.Length;pos++)
			{
				byte b = bytes[pos];
				lCrc = UpdateCrc(b,lCrc);
			}
			// CRC-16 with reflected polynomial 0x8408, start value 0xFFFF and a final complement,
			// formatted as four hex digits.
			return ((ushort)~lCrc).ToString("X4");
		}

		private ushort UpdateCrc(byte bNext, ushort lCrc)
		{
			lCrc ^= bNext;
		    for (int i = 0; i < 8; i++)
		    {
				if ((lCrc & 1) != 0)
				{
					lCrc = (ushort)((lCrc >> 1) ^ 0x8408);
				}
				else
				{
					lCrc >>= 1;
				}
		    }
		    return lCrc;
		}

		private void WaitForStart()
		{
            // If no byte arrives within FrameStartTimeout, ReadByte throws TimeoutException; a
            // first byte other than 0x7E raises SerialException.
            try
            {
                serial.ReadTimeout = this.FrameStartTimeout;
                int start = serial.ReadByte();
                if (start != FRAME_START_END)
                {
                    throw new SerialException("Unexpected character received instead of start byte");
                }
            }
            finally
            {
                //restore smaller frame internal timeout
                serial.ReadTimeout = FRAME_INTERNAL_TIMEOUT;
            }
		}

		private string RemoveFraming(string input)
		{
			if ((input.Substring(0,2) != FRAME_START_END_STR) || 
				(input.Substring(input.Length - 2,2) != FRAME_START_END_STR))
			{
				throw new SerialException("Serial frame missing start or end byte");
			}
			string preCrc = UnescapeBytes(input);
			// The unescaped string still holds both flags, so dropping two hex digits at the front
			// and eight in total leaves the control byte and data, which the CRC was computed over
			// and which is returned.
			string data = preCrc.Substring(2,preCrc.Length - 8);
			string calculatedCrc = CalculateCrc(data);
			if (calculatedCrc != preCrc.Substring(preCrc.Length - 6,4))
			{
				throw new SerialException("CRC does not match calculated value");
			}
			return preCrc.Substring(2,preCrc.Length - 8);
		}

		private string UnescapeBytes(string input)
		{
			byte[] data = QuaroFen.Util.HexStringToByteArray(input);
			List<byte> unescaped = new List<byte>();
			for (int loop = 0;loop < data.Length;loop++)
			{
				if (data[loop] == 0x7d)
				{
					if ((loop + 1) >= data.Length)
					{
						throw new SerialException("Received escape byte without a following byte");
					}
					else if (data[loop + 1] == 0x5e)
					{
						unescaped.Add(0x7e);
					}
					else if (data[loop + 1] == 0x5d)
					{
						unescaped.Add(0x7d);
					}
					// Skips the escaped byte; after a 7D followed by anything other than 5E or 5D,
					// both bytes are dropped.
					loop++;
				}
				else
				{
					unescaped.Add(data[loop]);
				}
			}
			return QuaroFen.Util.ByteArrayToHexString(unescaped.ToArray());
		}

		private const int FRAME_INTERNAL_TIMEOUT = 50;
		private const int MAX_PACKET_SIZE = 64;

		private const byte FRAME_START_END = 0x7E;
		private const string FRAME_START_END_STR = "7E";

		public virtual void Dispose()
		{
			if (!disposed)
			{
				disposed = true;
				serial.Close();
			}
		}
		~SerialCCIDRawTransmit()
		{
			this.Dispose();
		}
		private SerialPort serial;
		private bool disposed = false;
	}
}
