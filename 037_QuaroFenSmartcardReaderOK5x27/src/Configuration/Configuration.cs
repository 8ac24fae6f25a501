/*
 * Each class holds one group of reader output settings and converts it to and from an uppercase
 * hex string with one byte per setting. A constructor that takes a string turns the hex into a
 * byte array and reads fixed positions, handing fixed-width slices to nested classes. GetEncoded
 * writes the same fields in the same order, so the two must keep identical layouts. Flags are
 * written as "01" or "00", and any nonzero byte reads back as true. The field-order classes hold a
 * fixed array of enum bytes and reject repeated values only when built from enum arguments.
 */
using QuaroFen.Smartcard.PCSC;
using QuaroFen.Smartcard.Reader.OK5x27.Configuration;
using System;
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    /// <summary>
    /// Represents the PIV Custom CHUID configuration.
    /// </summary>
    public class PIVCustomCHUIDConfiguration
    {
        /// <summary>
        /// These three flags become the first three bytes of the encoding, in this order.
        /// </summary>
        private bool enableCHUID;
        private bool enableCHUIDParityReverse;
        private bool enableCHUIDBCDReverse;
        /// <summary>
        /// The nine slots are written and read in numeric order, so the digit in each name is the
        /// slot's position in the encoding.
        /// </summary>
        private PIVCustomCHUIDDataConfiguration customCHUIDDataConfiguration1;
        private PIVCustomCHUIDDataConfiguration customCHUIDDataConfiguration2;
        private PIVCustomCHUIDDataConfiguration customCHUIDDataConfiguration3;
        private PIVCustomCHUIDDataConfiguration customCHUIDDataConfiguration4;
        private PIVCustomCHUIDDataConfiguration customCHUIDDataConfiguration5;
        private PIVCustomCHUIDDataConfiguration customCHUIDDataConfiguration6;
        private PIVCustomCHUIDDataConfiguration customCHUIDDataConfiguration7;
        private PIVCustomCHUIDDataConfiguration customCHUIDDataConfiguration8;
        private PIVCustomCHUIDDataConfiguration customCHUIDDataConfiguration9;

        /// <summary>
        /// Enable or disable the CHUID output format.
        /// </summary>
        public bool EnableCHUID
        {
            get { return enableCHUID; }
            set { enableCHUID = value; }
        }

        /// <summary>
        /// Whether to reverse the order of each bit in a byte.
        /// </summary>
        public bool ShouldReverseParity
        {
            get { return enableCHUIDParityReverse; }
            set { enableCHUIDParityReverse = value; }
        }

        /// <summary>
        /// Whether to reverse the order of each CHUID byte (BCD).
        /// </summary>
        public bool ShouldReverseBCD
        {
            get { return enableCHUIDBCDReverse; }
            set { enableCHUIDBCDReverse = value; }
        }

        // Custom CHUID configurations
        public PIVCustomCHUIDDataConfiguration CustomCHUID1
        {
            get { return customCHUIDDataConfiguration1; }
            set { customCHUIDDataConfiguration1 = value; }
        }
        public PIVCustomCHUIDDataConfiguration CustomCHUID2
        {
            get { return customCHUIDDataConfiguration2; }
            set { customCHUIDDataConfiguration2 = value; }
        }
        public PIVCustomCHUIDDataConfiguration CustomCHUID3
        {
            get { return customCHUIDDataConfiguration3; }
            set { customCHUIDDataConfiguration3 = value; }
        }
        public PIVCustomCHUIDDataConfiguration CustomCHUID4
        {
            get { return customCHUIDDataConfiguration4; }
            set { customCHUIDDataConfiguration4 = value; }
        }
        public PIVCustomCHUIDDataConfiguration CustomCHUID5
        {
            get { return customCHUIDDataConfiguration5; }
            set { customCHUIDDataConfiguration5 = value; }
        }
        public PIVCustomCHUIDDataConfiguration CustomCHUID6
        {
            get { return customCHUIDDataConfiguration6; }
            set { customCHUIDDataConfiguration6 = value; }
        }
        public PIVCustomCHUIDDataConfiguration CustomCHUID7
        {
            get { return customCHUIDDataConfiguration7; }
            set { customCHUIDDataConfiguration7 = value; }
        }
        public PIVCustomCHUIDDataConfiguration CustomCHUID8
        {
            get { return customCHUIDDataConfiguration8; }
            set { customCHUIDDataConfiguration8 = value; }
        }
        public PIVCustomCHUIDDataConfiguration CustomCHUID9
        {
            get { return customCHUIDDataConfiguration9; }
            set { customCHUIDDataConfiguration9 = value; }
        }

        /// <summary>
        /// Generates the encoded format for PIV Custom CHUID
        /// </summary>
        /// <returns>Encoded configuration</returns>
        internal string GetEncoded()
        {
            // The result is 3 flag bytes plus nine 2-byte slots, 21 bytes or 42 hex characters in
            // all.
            StringBuilder sb = new StringBuilder();
            // Index 0 holds the enable flag, index 1 the parity flag and index 2 the BCD flag, and
            // the string constructor reads them back from those positions.
            sb.Append(EnableCHUID ? "01" : "00");
            sb.Append(ShouldReverseParity ? "01" : "00");
            sb.Append(ShouldReverseBCD ? "01" : "00");
            // Each slot adds its offset byte and then its length byte, so slot n begins at byte 3
            // + 2·(n−1). The string constructor uses the same offsets, 3 through 19. For example,
            // enable on, parity off, BCD on and slot 1 set to offset 0x10 and length 0x08 begin
            // "010001" "1008".
            sb.Append(CustomCHUID1.GetEncoded());
            sb.Append(CustomCHUID2.GetEncoded());
            sb.Append(CustomCHUID3.GetEncoded());
            sb.Append(CustomCHUID4.GetEncoded());
            sb.Append(CustomCHUID5.GetEncoded());
            sb.Append(CustomCHUID6.GetEncoded());
            sb.Append(CustomCHUID7.GetEncoded());
            sb.Append(CustomCHUID8.GetEncoded());
            sb.Append(CustomCHUID9.GetEncoded());

            return sb.ToString();
        }

        /// <summary>
        /// After this constructor all three flags are false and every slot has offset and length 0,
        /// so GetEncoded returns 42 zero characters.
        /// </summary>
        public PIVCustomCHUIDConfiguration()
        {
            this.CustomCHUID1 = new PIVCustomCHUIDDataConfiguration();
            this.CustomCHUID2 = new PIVCustomCHUIDDataConfiguration();
            this.CustomCHUID3 = new PIVCustomCHUIDDataConfiguration();
            this.CustomCHUID4 = new PIVCustomCHUIDDataConfiguration();
            this.CustomCHUID5 = new PIVCustomCHUIDDataConfiguration();
            this.CustomCHUID6 = new PIVCustomCHUIDDataConfiguration();
            this.CustomCHUID7 = new PIVCustomCHUIDDataConfiguration();
            this.CustomCHUID8 = new PIVCustomCHUIDDataConfiguration();
            this.CustomCHUID9 = new PIVCustomCHUIDDataConfiguration();
        }

        /// <summary>
        /// Represents a PIV Custom CHUID Configuration based on a encoded string
        /// </summary>
        /// <param name="encoded">Encoded string</param>
        public PIVCustomCHUIDConfiguration(string encoded)
        {
            // The decoder indexes the bytes directly, so an input shorter than 21 bytes throws
            // when a missing index is read. Bytes after index 20 are never read.
            byte[] encodedDataArray = Util.HexStringToByteArray(encoded);

            // Any nonzero byte counts as true. A stored 0xFF therefore decodes to true and is
            // written back as "01", so a decode and re-encode does not always return the same
            // string.
            this.EnableCHUID = encodedDataArray[0] != 0 ? true : false;
            this.ShouldReverseParity = encodedDataArray[1] != 0 ? true : false;
            this.ShouldReverseBCD = encodedDataArray[2] != 0 ? true : false;
            // Each slot gets the two bytes starting at 3 + 2·(n−1). Slot 9 reads indexes 19 and
            // 20, the last bytes of the layout.
            this.CustomCHUID1 = new PIVCustomCHUIDDataConfiguration(Util.ByteArrayToHexString(encodedDataArray, 3, 2));
            this.CustomCHUID2 = new PIVCustomCHUIDDataConfiguration(Util.ByteArrayToHexString(encodedDataArray, 5, 2));
            this.CustomCHUID3 = new PIVCustomCHUIDDataConfiguration(Util.ByteArrayToHexString(encodedDataArray, 7, 2));
            this.CustomCHUID4 = new PIVCustomCHUIDDataConfiguration(Util.ByteArrayToHexString(encodedDataArray, 9, 2));
            this.CustomCHUID5 = new PIVCustomCHUIDDataConfiguration(Util.ByteArrayToHexString(encodedDataArray, 11, 2));
            this.CustomCHUID6 = new PIVCustomCHUIDDataConfiguration(Util.ByteArrayToHexString(encodedDataArray, 13, 2));
            this.CustomCHUID7 = new PIVCustomCHUIDDataConfiguration(Util.ByteArrayToHexString(encodedDataArray, 15, 2));
            this.CustomCHUID8 = new PIVCustomCHUIDDataConfiguration(Util.ByteArrayToHexString(encodedDataArray, 17, 2));
            this.CustomCHUID9 = new PIVCustomCHUIDDataConfiguration(Util.ByteArrayToHexString(encodedDataArray, 19, 2));
        }
    }

    /// <summary>
    /// One offset and length pair, encoded as exactly two bytes, offset first.
    /// </summary>
    public class PIVCustomCHUIDDataConfiguration
    {
        /// <summary>
        /// Raw single-byte values, so each is limited to 0–255.
        /// </summary>
        private byte offset;
        private byte length;

        public byte Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        public byte Length
        {
            get { return length; }
            set { length = value; }
        }

        internal string GetEncoded()
        {
            StringBuilder sb = new StringBuilder();
            // X2 writes two uppercase hex digits with a leading zero. Offset 5 gives "05" and 200
            // gives "C8", so the pair always takes four characters.
            sb.Append(Offset.ToString("X2"));
            sb.Append(Length.ToString("X2"));
            return sb.ToString();
        }

        /// <summary>
        /// Offset and length stay 0, so this pair encodes as "0000".
        /// </summary>
        public PIVCustomCHUIDDataConfiguration()
        {
            // Do nothing.
        }

        public PIVCustomCHUIDDataConfiguration(string encoded)
        {
            // Only indexes 0 and 1 are read. Extra bytes are ignored, and fewer than two bytes
            // throws on indexing.
            byte[] encodedDataArray = Util.HexStringToByteArray(encoded);

            this.Offset = encodedDataArray[0];
            this.Length = encodedDataArray[1];
        }
    }

    /// <summary>
    /// Represents the PIV Custom CHUID manipualtion format.
    /// </summary>
    public class PIVCustomCHUIDManipulationFormat
    {
        /// <summary>
        /// Nine DataManipulationField slots, one for each custom CHUID slot number. Each is written
        /// and read in numeric order.
        /// </summary>
        private DataManipulationField customCHUIDManipulationField1;
        private DataManipulationField customCHUIDManipulationField2;
        private DataManipulationField customCHUIDManipulationField3;
        private DataManipulationField customCHUIDManipulationField4;
        private DataManipulationField customCHUIDManipulationField5;
        private DataManipulationField customCHUIDManipulationField6;
        private DataManipulationField customCHUIDManipulationField7;
        private DataManipulationField customCHUIDManipulationField8;
        private DataManipulationField customCHUIDManipulationField9;

        public DataManipulationField CHUID1
        {
            get { return customCHUIDManipulationField1; }
            set { customCHUIDManipulationField1 = value; }
        }

        public DataManipulationField CHUID2
        {
            get { return customCHUIDManipulationField2; }
            set { customCHUIDManipulationField2 = value; }
        }

        public DataManipulationField CHUID3
        {
            get { return customCHUIDManipulationField3; }
            set { customCHUIDManipulationField3 = value; }
        }

        public DataManipulationField CHUID4
        {
            get { return customCHUIDManipulationField4; }
            set { customCHUIDManipulationField4 = value; }
        }

        public DataManipulationField CHUID5
        {
            get { return customCHUIDManipulationField5; }
            set { customCHUIDManipulationField5 = value; }
        }

        public DataManipulationField CHUID6
        {
            get { return customCHUIDManipulationField6; }
            set { customCHUIDManipulationField6 = value; }
        }

        public DataManipulationField CHUID7
        {
            get { return customCHUIDManipulationField7; }
            set { customCHUIDManipulationField7 = value; }
        }

        public DataManipulationField CHUID8
        {
            get { return customCHUIDManipulationField8; }
            set { customCHUIDManipulationField8 = value; }
        }

        public DataManipulationField CHUID9
        {
            get { return customCHUIDManipulationField9; }
            set { customCHUIDManipulationField9 = value; }
        }

        /// <summary>
        /// Every slot starts as a default DataManipulationField, so GetEncoded can call into all
        /// nine.
        /// </summary>
        public PIVCustomCHUIDManipulationFormat()
        {
            this.CHUID1 = new DataManipulationField();
            this.CHUID2 = new DataManipulationField();
            this.CHUID3 = new DataManipulationField();
            this.CHUID4 = new DataManipulationField();
            this.CHUID5 = new DataManipulationField();
            this.CHUID6 = new DataManipulationField();
            this.CHUID7 = new DataManipulationField();
            this.CHUID8 = new DataManipulationField();
            this.CHUID9 = new DataManipulationField();
        }

        public PIVCustomCHUIDManipulationFormat(string encoded)
        {
            // The decoder treats each DataManipulationField as nine bytes, so the full layout is
            // 81 bytes.
            byte[] encodedDataArray = Util.HexStringToByteArray(encoded);

            // Slot n takes the nine bytes starting at 9·(n−1), which gives offsets 0, 9, …, 72.
            // These must stay in step with the order used in GetEncoded.
            this.CHUID1 = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 0, 9));
            this.CHUID2 = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 9, 9));
            this.CHUID3 = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 18, 9));
            this.CHUID4 = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 27, 9));
            this.CHUID5 = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 36, 9));
            this.CHUID6 = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 45, 9));
            this.CHUID7 = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 54, 9));
            this.CHUID8 = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 63, 9));
            this.CHUID9 = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 72, 9));
        }

        internal string GetEncoded()
        {
            StringBuilder sb = new StringBuilder();

            // Slots are appended 1 through 9, which is the order the string constructor slices
            // them back.
            sb.Append(CHUID1.GetEncoded());
            sb.Append(CHUID2.GetEncoded());
            sb.Append(CHUID3.GetEncoded());
            sb.Append(CHUID4.GetEncoded());
            sb.Append(CHUID5.GetEncoded());
            sb.Append(CHUID6.GetEncoded());
            sb.Append(CHUID7.GetEncoded());
            sb.Append(CHUID8.GetEncoded());
            sb.Append(CHUID9.GetEncoded());

            return sb.ToString();
        }
    }

    /// <summary>
    /// Represents the PIV Data Manipulation Format.
    /// </summary>
    public class PIVDataManipulationFormat
    {
        /// <summary>
        /// The four fields are encoded in the order CSN, CHUID, GUID, GSA75bit, and the string
        /// constructor depends on that order.
        /// </summary>
        private DataManipulationField customCharacterNumber;
        private DataManipulationField customChuid;
        private DataManipulationField customGuid;
        private DataManipulationField customGsa75Bit;

        public DataManipulationField CSN
        {
            get { return customCharacterNumber; }
            set { customCharacterNumber = value; }
        }
        public DataManipulationField CHUID
        {
            get { return customChuid; }
            set { customChuid = value; }
        }
        public DataManipulationField GUID
        {
            get { return customGuid; }
            set { customGuid = value; }
        }
        public DataManipulationField GSA75bit
        {
            get { return customGsa75Bit; }
            set { customGsa75Bit = value; }
        }

        /// <summary>
        /// Every field starts as a default DataManipulationField, so GetEncoded can call into all
        /// four.
        /// </summary>
        public PIVDataManipulationFormat()
        {
            this.CSN = new DataManipulationField();
            this.CHUID = new DataManipulationField();
            this.GUID = new DataManipulationField();
            this.GSA75bit = new DataManipulationField();
        }

        public PIVDataManipulationFormat(string encoded)
        {
            // The decoder expects four 9-byte fields, 36 bytes in all.
            byte[] encodedDataArray = Util.HexStringToByteArray(encoded);

            // The fields start at offsets 0, 9, 18 and 27, matching the append order in
            // GetEncoded.
            this.CSN = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 0, 9));
            this.CHUID = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 9, 9));
            this.GUID = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 18, 9));
            this.GSA75bit = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 27, 9));
        }

        internal string GetEncoded()
        {
            StringBuilder sb = new StringBuilder();

            // Each field must be non-null here, because its GetEncoded is called directly.
            sb.Append(CSN.GetEncoded());
            sb.Append(CHUID.GetEncoded());
            sb.Append(GUID.GetEncoded());
            sb.Append(GSA75bit.GetEncoded());

            return sb.ToString();
        }
    }

    /// <summary>
    /// Represents the PIV Multiple fields order.
    /// </summary>
    public class PIVFieldsOrder
    {
        /// <summary>
        /// This count sets the array size and the bounds of every loop, so the encoding is always
        /// four bytes.
        /// </summary>
        private const int NumberOfFields = 4;

        /// <summary>
        /// A new enum array holds the value 0 in each element, which matches none of the named
        /// members below.
        /// </summary>
        private FieldsOrderValue[] order = new FieldsOrderValue[NumberOfFields];

        /// <summary>
        /// The property returns the array itself, so writing to an element changes what GetEncoded
        /// emits without going through the duplicate check.
        /// </summary>
        public FieldsOrderValue[] OrderValues
        {
            get { return order; }
        }

        /// <summary>
        /// These byte values are exactly what GetEncoded writes, one byte per position.
        /// </summary>
        public enum FieldsOrderValue : byte
        {
            CSN_FIELD = 0x01,
            CHUID_FIELD = 0x02,                        
            GUID = 0x03,
            GSA75bit = 0x04,
        };

        /// <summary>
        /// Argument order becomes output order. For example, (CHUID_FIELD, CSN_FIELD, GUID,
        /// GSA75bit) encodes as "02010304".
        /// </summary>
        public PIVFieldsOrder(FieldsOrderValue value1, FieldsOrderValue value2, FieldsOrderValue value3, FieldsOrderValue value4)
        {
            order[0] = value1;
            order[1] = value2;
            order[2] = value3;
            order[3] = value4;

            // Every ordered pair of different positions is compared, so each pair is checked
            // twice. Any repeat throws ArgumentException, for example passing CSN_FIELD in
            // positions 0 and 2.
            for (int i = 0; i < NumberOfFields; i++)
            {
                for (int j = 0; j < NumberOfFields; j++)
                {
                    if (j != i)
                    {
                        if (order[i] == order[j])
                        {
                            throw new System.ArgumentException("Values are repeated");
                        }
                    }
                }
            }
        }

        public PIVFieldsOrder(String encoded)
        {
            // Only the first four bytes are read, and fewer than four throws on indexing.
            byte[] encodedDataArray = Util.HexStringToByteArray(encoded);

            for (int i = 0; i < NumberOfFields; i++)
            {
                // Each byte is cast to the enum as it stands, so the array holds whatever values
                // the string carried.
                order[i] = (FieldsOrderValue)encodedDataArray[i];
            }
        }

        internal string GetEncoded()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < NumberOfFields; i++)
            {
                // Each position becomes two uppercase hex digits, giving eight characters for four
                // fields.
                sb.Append(((byte)order[i]).ToString("X2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Represents a proximity output format.
    /// </summary>
    public class ProxConfiguration
    {
        /// <summary>
        /// The two flags come first, followed by the three custom slots in numeric order.
        /// </summary>
        private bool enable;
        private bool enablePacs;
        private ProxCustomDataConfiguration customDataConfig1;
        private ProxCustomDataConfiguration customDataConfig2;
        private ProxCustomDataConfiguration customDataConfig3;

        /// <summary>
        /// Enable or disable Proximity Output Format.
        /// </summary>
        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }

        /// <summary>
        /// Enable the PIV Authentication Certificate output as the 
        /// 26 bit Wiegand parity format.
        /// </summary>
        public bool EnablePACS
        {
            get { return enablePacs; }
            set { enablePacs = value; }
        }

        /// <summary>
        /// First custom proximity output format option describing
        /// the Facility Code and Card Number portions of the
        /// PIV Authentication Certificate.
        /// </summary>
        public ProxCustomDataConfiguration Custom1
        {
            get { return customDataConfig1; }
            set { customDataConfig1 = value; }
        }

        /// <summary>
        /// Second custom proximity output format option describing
        /// the Facility Code and Card Number portions of the
        /// PIV Authentication Certificate.
        /// </summary>
        public ProxCustomDataConfiguration Custom2
        {
            get { return customDataConfig2; }
            set { customDataConfig2 = value; }
        }

        /// <summary>
        /// Third custom proximity output format option describing
        /// the Facility Code and Card Number portions of the
        /// PIV Authentication Certificate.
        /// </summary>
        public ProxCustomDataConfiguration Custom3
        {
            get { return customDataConfig3; }
            set { customDataConfig3 = value; }
        }

        /// <summary>
        /// Generates the encoded format for proximity
        /// </summary>
        /// <returns>Encoded configuration</returns>
        internal string GetEncoded()
        {
            StringBuilder sb = new StringBuilder();
            // The layout is 2 flag bytes plus three 3-byte custom slots, 11 bytes or 22 hex
            // characters.
            sb.Append(Enable ? "01" : "00");
            sb.Append(EnablePACS ? "01" : "00");
            // Custom slot n begins at byte 2 + 3·(n−1). The string constructor reads from offsets
            // 2, 5 and 8.
            sb.Append(Custom1.GetEncoded());
            sb.Append(Custom2.GetEncoded());
            sb.Append(Custom3.GetEncoded());

            return sb.ToString();
        }

        /// <summary>
        /// The flags stay false and each slot is a disabled zero pair, so the default encodes as 22
        /// zeros.
        /// </summary>
        public ProxConfiguration()
        {
            this.Custom1 = new ProxCustomDataConfiguration();
            this.Custom2 = new ProxCustomDataConfiguration();
            this.Custom3 = new ProxCustomDataConfiguration();
        }

        /// <summary>
        /// Represents a Proxmity Configuration based on a encoded string
        /// </summary>
        /// <param name="encoded">Encoded string</param>
        public ProxConfiguration(string encoded)
        {
            // The input must hold at least 11 bytes. The flags are read by direct index, and the
            // slots are cut into 3-byte slices.
            byte[] encodedDataArray = Util.HexStringToByteArray(encoded);

            // Nonzero means true, so values other than 0 and 1 are written back as "01".
            this.Enable = encodedDataArray[0] != 0 ? true : false;
            this.EnablePACS = encodedDataArray[1] != 0 ? true : false;
            // Each slice is the enable byte, offset byte and length byte of one custom slot.
            this.Custom1 = new ProxCustomDataConfiguration(Util.ByteArrayToHexString(encodedDataArray, 2, 3));
            this.Custom2 = new ProxCustomDataConfiguration(Util.ByteArrayToHexString(encodedDataArray, 5, 3));
            this.Custom3 = new ProxCustomDataConfiguration(Util.ByteArrayToHexString(encodedDataArray, 8, 3));
        }
    }

    /// <summary>
    /// Represents a proximity custom data output configuration.
    /// </summary>
    public class ProxCustomDataConfiguration
    {
        /// <summary>
        /// The enable flag, offset and length encode as three bytes, in that order.
        /// </summary>
        private bool enable;
        private byte offset;
        private byte length;

        /// <summary>
        /// Enable or disable the custom output configuration.
        /// </summary>
        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }

        /// <summary>
        /// Binary offset referring to the beginning needed to
        /// capture the data essential for this attribute.
        /// </summary>
        public byte Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        /// <summary>
        /// Binary length of data to be captured or summed from
        /// the Offset needed to full capture the data essential 
        /// for this attribute.
        /// </summary>
        public byte Length
        {
            get { return length; }
            set { length = value; }
        }

        /// <summary>
        /// Generates the encoded format for proximity data element.
        /// </summary>
        /// <returns>Encoded configuration</returns>
        internal string GetEncoded()
        {
            StringBuilder sb = new StringBuilder();
            // An enabled slot with offset 3 and length 16 encodes as "010310".
            sb.Append(Enable ? "01" : "00");
            sb.Append(Offset.ToString("X2"));
            sb.Append(Length.ToString("X2"));

            return sb.ToString();
        }

        /// <summary>
        /// All values stay 0 or false, so this encodes as "000000".
        /// </summary>
        public ProxCustomDataConfiguration()
        {
            // Do nothing.
        }

        /// <summary>
        /// Represents a Proximity Custom Data Element
        /// </summary>
        /// <param name="encoded">Encoded string</param>
        public ProxCustomDataConfiguration(string encoded)
        {
            // Only the first three bytes are read, and a shorter input throws on indexing.
            byte[] encodedDataArray = Util.HexStringToByteArray(encoded);

            // Any nonzero first byte enables the slot.
            this.Enable = encodedDataArray[0] != 0 ? true : false;
            this.Offset = encodedDataArray[1];
            this.Length = encodedDataArray[2];
        }
    }

    /// <summary>
    /// Represents a custom proximity PACS configuration.
    /// </summary>
    public class CustomPACSConfiguration
    {
        /// <summary>
        /// Represents a Proximity Custom PACS Data Element
        /// </summary>
        public class CustomPACSField
        {
            /// <summary>
            /// The offset and length of one PACS field, encoded as two bytes, offset first.
            /// </summary>
            private byte offset;
            private byte length;

            public byte Offset
            {
                get { return offset; }
                set { offset = value; }
            }

            public byte Length
            {
                get { return length; }
                set { length = value; }
            }

            internal string GetEncoded()
            {
                StringBuilder sb = new StringBuilder();
                // Offset 0x0A with length 0x1A gives "0A1A".
                sb.Append(Offset.ToString("X2"));
                sb.Append(Length.ToString("X2"));

                return sb.ToString();
            }

            /// <summary>
            /// Both bytes stay 0, so this encodes as "0000".
            /// </summary>
            public CustomPACSField()
            {
                // Do nothing.
            }

            /// <summary>
            /// Represents a Proximity Custom PACS Field
            /// </summary>
            /// <param name="encoded">Encoded string</param>
            public CustomPACSField(string encoded)
            {
                // Only indexes 0 and 1 are read.
                byte[] encodedDataArray = Util.HexStringToByteArray(encoded);

                this.Offset = encodedDataArray[0];
                this.Length = encodedDataArray[1];
            }
        }

        /// <summary>
        /// The enable flag comes first, followed by four 2-byte PACS fields.
        /// </summary>
        private bool enable;
        private CustomPACSField pacs1;
        private CustomPACSField pacs2;
        private CustomPACSField pacs3;
        private CustomPACSField pacs4;

        /// <summary>
        /// Enable or disable the custom PACS Support.
        /// </summary>
        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }

        /// <summary>
        /// First custom proximity PACS output format option.
        /// </summary>
        public CustomPACSField PACS1
        {
            get { return pacs1; }
            set { pacs1 = value; }
        }

        /// <summary>
        /// Second custom proximity PACS output format option.
        /// </summary>
        public CustomPACSField PACS2
        {
            get { return pacs2; }
            set { pacs2 = value; }
        }

        /// <summary>
        /// Third custom proximity PACS output format option.
        /// </summary>
        public CustomPACSField PACS3
        {
            get { return pacs3; }
            set { pacs3 = value; }
        }

        /// <summary>
        /// Fourth custom proximity PACS output format option.
        /// </summary>
        public CustomPACSField PACS4
        {
            get { return pacs4; }
            set { pacs4 = value; }
        }

        /// <summary>
        /// Generates the encoded format for proximity data element.
        /// </summary>
        /// <returns>Encoded configuration</returns>
        internal string GetEncoded()
        {
            StringBuilder sb = new StringBuilder();
            // The layout is 1 flag byte plus four 2-byte fields, 9 bytes or 18 hex characters.
            sb.Append(Enable ? "01" : "00");
            // Field n begins at byte 1 + 2·(n−1), matching the slices at 1, 3, 5 and 7 in the
            // string constructor.
            sb.Append(PACS1.GetEncoded());
            sb.Append(PACS2.GetEncoded());
            sb.Append(PACS3.GetEncoded());
            sb.Append(PACS4.GetEncoded());

            return sb.ToString();
        }

        /// <summary>
        /// The flag stays false and all four fields are zero pairs, so the default encodes as 18
        /// zeros.
        /// </summary>
        public CustomPACSConfiguration()
        {
            this.PACS1 = new CustomPACSField();
            this.PACS2 = new CustomPACSField();
            this.PACS3 = new CustomPACSField();
            this.PACS4 = new CustomPACSField();
        }

        /// <summary>
        /// Represents a Proxmity PACS Configuration based on a encoded string
        /// </summary>
        /// <param name="encoded">Encoded string</param>
        public CustomPACSConfiguration(string encoded)
        {
            // At least 9 bytes are needed. The flag is at index 0 and the last field ends at index
            // 8.
            byte[] encodedDataArray = Util.HexStringToByteArray(encoded);

            this.Enable = encodedDataArray[0] != 0 ? true : false;
            // Each 2-byte slice is parsed again as hex by CustomPACSField.
            this.PACS1 = new CustomPACSField(Util.ByteArrayToHexString(encodedDataArray, 1, 2));
            this.PACS2 = new CustomPACSField(Util.ByteArrayToHexString(encodedDataArray,3, 2));
            this.PACS3 = new CustomPACSField(Util.ByteArrayToHexString(encodedDataArray,5, 2));
            this.PACS4 = new CustomPACSField(Util.ByteArrayToHexString(encodedDataArray,7, 2));
        }
    }

    /// <summary>
    /// Represents the PIV Custom PACS manipualtion format.
    /// </summary>
    public class CustomPACSManipulationFormat
    {
        /// <summary>
        /// Four DataManipulationField slots, one for each custom PACS field. Each is written and
        /// read in numeric order.
        /// </summary>
        private DataManipulationField customPACSManipulationField1;
        private DataManipulationField customPACSManipulationField2;
        private DataManipulationField customPACSManipulationField3;
        private DataManipulationField customPACSManipulationField4;

        public DataManipulationField CustomPACS1
        {
            get { return customPACSManipulationField1; }
            set { customPACSManipulationField1 = value; }
        }

        public DataManipulationField CustomPACS2
        {
            get { return customPACSManipulationField2; }
            set { customPACSManipulationField2 = value; }
        }

        public DataManipulationField CustomPACS3
        {
            get { return customPACSManipulationField3; }
            set { customPACSManipulationField3 = value; }
        }

        public DataManipulationField CustomPACS4
        {
            get { return customPACSManipulationField4; }
            set { customPACSManipulationField4 = value; }
        }

        /// <summary>
        /// Every slot starts as a default DataManipulationField so that GetEncoded can call into
        /// all four.
        /// </summary>
        public CustomPACSManipulationFormat()
        {
            this.CustomPACS1 = new DataManipulationField();
            this.CustomPACS2 = new DataManipulationField();
            this.CustomPACS3 = new DataManipulationField();
            this.CustomPACS4 = new DataManipulationField();
        }

        public CustomPACSManipulationFormat(string encoded)
        {
            // Like the PIV manipulation format, this assumes 9 bytes per field, 36 bytes in all.
            byte[] encodedDataArray = Util.HexStringToByteArray(encoded);

            // Field n starts at 9·(n−1), matching the append order in GetEncoded.
            this.CustomPACS1 = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 0, 9));
            this.CustomPACS2 = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 9, 9));
            this.CustomPACS3 = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 18, 9));
            this.CustomPACS4 = new DataManipulationField(Util.ByteArrayToHexString(encodedDataArray, 27, 9));
        }

        internal string GetEncoded()
        {
            StringBuilder sb = new StringBuilder();

            // The order 1 through 4 must match the slice offsets in the string constructor.
            sb.Append(CustomPACS1.GetEncoded());
            sb.Append(CustomPACS2.GetEncoded());
            sb.Append(CustomPACS3.GetEncoded());
            sb.Append(CustomPACS4.GetEncoded());

            return sb.ToString();
        }
    }

    /// <summary>
    /// Represents the proximity multiple fields order.
    /// </summary>
    public class ProxFieldsOrder
    {
        /// <summary>
        /// This count sets the array size and the loop bounds, so the encoding is always three
        /// bytes.
        /// </summary>
        private const int NumberOfFields = 3;

        /// <summary>
        /// Elements start at 0, which is none of the named values below.
        /// </summary>
        private ProxFieldsOrderValue[] order = new ProxFieldsOrderValue[NumberOfFields];

        /// <summary>
        /// The property returns the array itself, so element writes bypass the duplicate check in
        /// the constructor.
        /// </summary>
        public ProxFieldsOrderValue[] ProxOrderValues
        {
            get { return order; }
        }

        /// <summary>
        /// These byte values are what GetEncoded writes for each position.
        /// </summary>
        public enum ProxFieldsOrderValue : byte
        {
            CARD_PACS_FIELD = 0x01,
            CARD_CUSTOM1_FIELD = 0x02,
            CARD_CUSTOM2_FIELD = 0x03,
        };

        /// <summary>
        /// Argument order becomes output order. For example, (CARD_CUSTOM1_FIELD, CARD_PACS_FIELD,
        /// CARD_CUSTOM2_FIELD) encodes as "020103".
        /// </summary>
        public ProxFieldsOrder(ProxFieldsOrderValue value1, ProxFieldsOrderValue value2, ProxFieldsOrderValue value3)
        {
            order[0] = value1;
            order[1] = value2;
            order[2] = value3;

            // Every pair of different positions is compared, and a repeated value throws
            // ArgumentException before the constructor returns.
            for (int i = 0; i < NumberOfFields; i++)
            {
                for (int j = 0; j < NumberOfFields; j++)
                {
                    if (j != i)
                    {
                        if (order[i] == order[j])
                        {
                            throw new System.ArgumentException("Values are repeated");
                        }
                    }
                }
            }
        }

        public ProxFieldsOrder(String encoded)
        {
            // Only the first three bytes are read, and a shorter input throws on indexing.
            byte[] encodedDataArray = Util.HexStringToByteArray(encoded);

            for (int i = 0; i < NumberOfFields; i++)
            {
                // Each byte is cast as it stands, so no range or repeat check applies on this
                // path.
                order[i] = (ProxFieldsOrderValue)encodedDataArray[i];
            }
        }

        internal string GetEncoded()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < NumberOfFields; i++)
            {
                // Each position becomes two uppercase hex digits, giving six characters in total.
                sb.Append(((byte)order[i]).ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
