using System;

namespace QuaroFen.OSDP
{
	/// <summary>
	/// Reader Data Transfer Format Definition
	/// </summary>
	[OSDPMessageAttribute(OSDPMessageType.Deprecated)]
	public class DataTransferCommand : OSDPMessage
	{
		/// <summary>
		/// Layout: block type at 0, payload length at 1, address at 2-5, payload from 7. Offset 6
		/// stays zero.
		/// </summary>
		public DataTransferCommand(byte[] dataBytes) : base((byte)CommandCode.DATA_TRANSFER)
		{
			data = new byte[7+dataBytes.Length];

			data[1] = (byte)dataBytes.Length;
			System.Buffer.BlockCopy(dataBytes, 0, data, 7, data[1]);
		}
		/// <summary>
		///  Data Block Type - If Data Address = 0, Populate Data Block Type
		/// </summary>
		public DataBlockType DataBlockType
		{
			set
			{
				data[0] = (byte)value;
			}
		}
		/// <summary>
		///  Data Address Dependant on Type of Data Block or Configuration
		/// </summary>
		public System.Int32 DataAddress
		{
			set
			{
				// BitConverter writes the four bytes in machine byte order, which is little-endian
				// on the usual .NET platforms.
				byte[] dataAddress = BitConverter.GetBytes(value);
				
				System.Buffer.BlockCopy(dataAddress, 0, data, 2, dataAddress.Length);
			}
		}
	}
}
