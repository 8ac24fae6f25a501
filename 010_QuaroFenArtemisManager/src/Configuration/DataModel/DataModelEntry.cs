using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaroFen.ArtemisManager.Configuration.DataModel
{
    /// <summary>
    /// Represent the various elements of a particular data model
    /// </summary>
    public class DataModelEntry : IEquatable<DataModelEntry>
    {
		/// <summary>
		/// Unique identifier used to discriminate between the various types of data model supported.
		/// </summary>
		public uint hivecode;

		/// <summary>
		/// Additional data,
        /// </summary>
        public byte[] extraInfo;

		/// <summary>
		/// Delay, in miliseconds, to discriminate between read using this data model
		/// </summary>
		public uint delay = 0;

		/// <summary>
		/// Type of card supported by this data model for DESFire
		/// </summary>
		public uint cardType = 7;

		/// <summary>
		/// Target Operation Flag
		/// </summary>
		public uint OperationFlag = 7;

		/// <summary>
		/// Color to apply to the LED, if supported
		/// </summary>
		public uint LedColor = 8;

		/// <summary>
		/// Constructor for a data model entry
		/// </summary>
		public DataModelEntry(uint hivecode, uint delay = 0, uint operationflag = 7, uint cardType = 7, uint ledColor = 8)
        {            
            this.hivecode = hivecode;
            this.delay = delay;
            this.OperationFlag = operationflag;
            this.cardType = cardType;
			this.LedColor = ledColor;
        }

        /// <summary>
        /// Parses a datamodel entry in a byte array
        /// </summary>
        public static DataModelEntry Parse(byte[] data)
        {
			if (data.Length != 9)
            {
                throw new Exception("Invalid Configuration data. Expected 9 bytes total.");
            }

			// The hive code is read big-endian from bytes 0 to 3. The int sum can go negative when
			// byte 0 is 0x80 or higher, but the cast to uint keeps the same bit pattern.
			int hivecode = (data[0] << 24) + (data[1] << 16) + (data[2] << 8) + (data[3]);
			// The delay is read big-endian from bytes 4 and 5, so it ranges from 0 to 65535 ms.
			uint delay = (uint)((data[4] << 8) + (data[5]));

			// Bytes 6, 7 and 8 map to the operation flag, card type and LED color. This is the
			// same order that Encoded writes them in.
			return new DataModelEntry((uint)hivecode, delay, data[6], data[7], data[8]);
        }

        /// <summary>
        /// This produces the 9-byte wire form, which is the inverse of Parse. Only the low 16 bits
        /// of delay and the low byte of each of the last three fields survive the encoding.
        /// </summary>
        public byte[] Encoded
        {
            get
            {
                var encodedList = new List<byte>();

                encodedList.Add((byte)(hivecode >> 24));
                encodedList.Add((byte)(hivecode >> 16));
                encodedList.Add((byte)(hivecode >> 8));
                encodedList.Add((byte)hivecode);

                encodedList.Add((byte)(delay >> 8));
                encodedList.Add((byte)(delay));

                encodedList.Add((byte)OperationFlag);
                encodedList.Add((byte)cardType);
                encodedList.Add((byte)LedColor);

                return encodedList.ToArray();
            }
        }

		/// <summary>
		/// Two entries are equal when their hive code and card type match. Delay, operation flag
		/// and LED color are ignored, which lets List.Remove find entries by identity key.
		/// </summary>
		public bool Equals(DataModelEntry other)
		{
			return other.hivecode == this.hivecode && other.cardType == this.cardType;
		}
	}
}
