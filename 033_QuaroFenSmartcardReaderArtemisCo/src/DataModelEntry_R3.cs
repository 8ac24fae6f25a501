namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    using QuaroFen.Smartcard.Reader.Artemis.DataModels;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a Frame Protocol Data Model
    /// </summary>
    public class DataModelEntry_R3
        : DataModelEntry
    {
        public DataModelEntry_R3(DataModelType dataModelType, ushort reportHoldingDelay, OperationFlags operationFlags,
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
                // Six bytes: type, delay high byte, delay low byte, flags, card type, LED color.
                List<byte> data = new List<byte>();

                // Data Model Type (1 byte) Required Yes Identification of Data
                data.Add((byte)this.Type); 

                // Report Holding Delay (2 bytes) Required Yes Dedicated to the report holding maneuvers 
                data.Add((byte)(this.ReportHoldingDelay >> 8));
                // The delay is written big-endian, so 300 (0x012C) becomes 01 2C.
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
        public static new DataModelEntry_R3 Parse(byte[] data)
        {
            // The layout has a fixed length. Any other size throws here rather than misreading
            // fields.
            if (data.Length != 6)
                throw new Exception("Unexpected number of bytes for a Data Model object given this release.");
            DataModelType dataModelType = (DataModelType)data[0];
            // The delay is read from bytes 1 and 2, which mirrors the order Encoded writes.
            ushort reportHoldingDelay = Util.GetUInt16(data, 1);
            OperationFlags operationFlags = (OperationFlags)data[3];
            CardType rfCardType = (CardType)data[4];
            LedColor rfActivityLedColor = (LedColor)data[5];
            return new DataModelEntry_R3(dataModelType, reportHoldingDelay, operationFlags, rfCardType, rfActivityLedColor);
        }
    }
}
