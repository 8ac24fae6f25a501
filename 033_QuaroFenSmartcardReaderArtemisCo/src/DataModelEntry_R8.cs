namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a Frame Protocol Data Model
    /// </summary>
    public class DataModelEntry_R8
        : DataModelEntry
    {
        public DataModelEntry_R8(QuaroFen.Smartcard.Reader.Artemis.DataModels.DataModelType dataModelType, ushort reportHoldingDelay, OperationFlags operationFlags,
            CardType rfCardType, LedColor rfActivityLedColor)
            : base(dataModelType, reportHoldingDelay, operationFlags, rfCardType, rfActivityLedColor)
        { }

        /// <summary>
        /// Returns the encoded structure
        /// </summary>
        public override byte[] Encoded
        {
            get
            {
                // Nine bytes: a 4-byte big-endian type, the 2-byte delay, then flags, card type
                // and LED color.
                List<byte> data = new List<byte>();

                // Data Model Type (4 bytes) Required Yes Identification of Data
                data.Add((byte)((uint)this.Type >> 24)); 
                data.Add((byte)((uint)this.Type >> 16));
                data.Add((byte)((uint)this.Type >> 8));
                // For example, a type of 0x00010203 is written as 00 01 02 03.
                data.Add((byte)((uint)this.Type));

                // Report Holding Delay (2 bytes) Required Yes Dedicated to the report holding maneuvers 
                data.Add((byte)(this.ReportHoldingDelay >> 8));
                data.Add((byte)this.ReportHoldingDelay);

                // Operation Flags (1 byte) Required Yes Dedicated to the features that allow you to parameter the Data Model 
                data.Add((byte)this.OperationFlags);

                // RF Card Type (1 byte) Required Yes Dedicated to the CL-RF sub protocol, allows you to configure the Data Model specifically for CL-RF Type A (Mifare) or CL-RF Type B.
                data.Add((byte)this.CardType);

                // RF Activity LED Color (1 byte) Required Yes to have the best behavior (color changed) when the CL-RF event occurs (contactless card or cell phone) 
                data.Add((byte)this.RfActivityLedColor);
                   
                return data.ToArray();
            }
        }

        /// <summary>
        /// Parses the specified encoded data into a strongly typed Configuration Entry object.
        /// </summary>
        public static new DataModelEntry_R8 Parse(byte[] data)
        {
            // The length must be exactly 9, which matches what Encoded produces.
            if (data.Length != 9)
                throw new Exception("Unexpected number of bytes for a Data Model object given this release.");
            // The four type bytes are rebuilt big-endian in the same order Encoded writes them.
            QuaroFen.Smartcard.Reader.Artemis.DataModels.DataModelType dataModelType = (QuaroFen.Smartcard.Reader.Artemis.DataModels.DataModelType)((data[0]<<24)+(data[1]<<16)+(data[2]<<8)+(data[3]));
            // The delay starts at offset 4, after the 4-byte type.
            ushort reportHoldingDelay = Util.GetUInt16(data, 4);
            OperationFlags operationFlags = (OperationFlags)data[6];
            CardType rfCardType = (CardType)data[7];
            LedColor rfActivityLedColor = (LedColor)data[8];
            return new DataModelEntry_R8(dataModelType, reportHoldingDelay, operationFlags, rfCardType, rfActivityLedColor);
        }
    }
}
