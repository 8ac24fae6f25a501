/*
 * Models one reader data-map configuration as a fixed 95-byte buffer, _raw, whose first byte is a
 * format version and whose other bytes hold card type, location, key and algorithm settings,
 * output codes and five 13-byte field slots. Scalar properties read and write their bytes straight
 * in _raw. The five DataMapDataField objects live apart and are written into their slots only when
 * Encoded is read. Decode does the reverse: it checks length and version, copies the bytes in and
 * refills the existing field objects. Card-specific subclasses add properties that reinterpret the
 * same shared offsets.
 */
using System;

namespace QuaroFen.Smartcard.Reader.Artemis.Applications.DataMapper
{
    public enum DataMapIndex : byte { Map1 = 0, Map2 = 1 };
    public enum DataMapCardType : byte { MIFARE = 1, DESFIRE = 2, CSN = 3, MagStripe = 4 };
    public enum DataMapAuthKeyAlgo : byte
    {
        [System.ComponentModel.Description ("CSN/NONE")]
        NONE = 0x00,
        [System.ComponentModel.Description ("DES/2K3DES")]
        DES = 0x02,
        [System.ComponentModel.Description ("Mifare")]
        MIFARE = 0x03,
        [System.ComponentModel.Description ("AES")]
        AES = 0x09
    };
    public enum DataMapOutputFormat : byte { WIEGAND = 0x99, ABATRACKII = 0x11, ASCIIDEC = 0x20 };
    public enum DataMapStxEtxCode : ushort { NONE = 0x0000, FIXED0 = 0x0100, FIXED1 = 0x0200, EVEN_PARITY = 0x0300, ODD_PARITY = 0x0400 };
    public enum DataMapAuthKeyDivAlgo : byte
    {
        NONE = 0x00,
        TDES = 0x01,
        AES = 0x01,
        SDES = 0x09
    };

    public enum DataMapDataStruct : ushort { IE = 0x0000, FIELD = 0x0100, GM = 0x0500 };
    public enum DataMapDataType : byte
    {
        RAW = 0x00,
        BINHEX = 0x01,
        INT32 = 0x01,
        BCD_NIBBLE = 0x02, BCD_BYTE = 0x03, ASCIIDEC = 0x04, ABATRACKII_STR = 0x06
    };
    public enum DataMapDataRep : byte
    {
        NONE = 0x00,
        BYTE_REVERSED = 0x01
    }
    public enum DataMapFieldIndex : byte { Field1 = 0, Field2 = 1, Field3 = 2, Field4 = 3, Field5 = 4 };


    /// <summary>
    /// One field slot; its Encoded form is the 13-byte layout that BaseDataMap.Encoded copies into
    /// _raw and that DecodeField reads back.
    /// </summary>
    public class DataMapDataField
    {
        /// <summary>
        /// New fields start as RAW with no byte reversal; the numeric members stay zero.
        /// </summary>
        public DataMapDataField()
        {
            DataMapDataRep = DataMapDataRep.NONE;
            DataMapDataType = DataMapDataType.RAW;
        }
        public ushort StartBit { get; set; }
        public ushort Length { get; set; }
        public DataMapDataRep DataMapDataRep { get; set; }
        public DataMapDataType DataMapDataType { get; set; }
        public uint FixedValue { get; set; }
        public byte OutputLength { get; set; }

        public byte[] Encoded
        {
            get
            {
                // Each get builds a new array, so writing into the returned bytes does not change
                // the field.
                var encoded = new byte[13];

                // Bytes 0 and 1 are left zero, and DecodeField skips them, so nothing stored there
                // survives a Decode.
                int index = 2;   //For bitmap

                Util.SetUInt16(encoded, index, StartBit);
                index += 2;
                Util.SetUInt16(encoded, index, Length);
                index += 2;
                encoded[index++] = (byte)DataMapDataRep;
                encoded[index++] = (byte)DataMapDataType;
                Util.SetUInt32(encoded, index, FixedValue);
                index += 4;
                // Offsets run 2, 4, 6, 7, 8 and end with OutputLength at 12, which fills the array
                // exactly: 2+2+2+1+1+4+1 = 13.
                encoded[index++] = OutputLength;

                return encoded;
            }
        }

    }
    public abstract class BaseDataMap
    {
        /// <summary>
        /// Byte offsets into _raw, where byte 0 holds the format version. Multi-byte values span
        /// several offsets: AID 2–5, data search 13–16, data structure 17–18, STX 22–23 and ETX
        /// 26–27. Bytes 20–21, 24–25 and 28–29 are not mapped by any property here.
        /// </summary>
        protected const int CARD_TYPE_OFFSET = 1;
        protected const int AID_OFFSET = 2;
        protected const int CARD_LOC_OFFSET = 6;
        protected const int CARD_LEN_OFFSET = 7;
        protected const int KEY_NUM_OFFSET = 8;
        protected const int KEY_DIV_ALGO_OFFSET = 9;
        protected const int AUTH_KEY_ALGO_OFFSET = 10;
        protected const int RAND_UID_KEY_ALGO_OFFSET = 11;
        protected const int RAND_UID_KEY_NUM_OFFSET = 12;
        protected const int DATA_SEARCH_OFFSET = 13;
        protected const int DATA_STRUCTURE_OFFSET = 17;

        protected const int OUTPUT_FORMAT_OFFSET = 19;
        protected const int STX_CODE_OFFSET = 22;
        protected const int ETX_CODE_OFFSET = 26;
        /// <summary>
        /// Field slot n (0-based) starts at 30 + 13·n, so the fifth starts at 82 and ends at 94,
        /// the last byte of the 95-byte buffer.
        /// </summary>
        protected const int DATA_FIELDS_OFFSET = 30;
        protected const int SIZEOF_DATA_FIELD_SET = 13;

        /// <summary>
        /// Decode rejects any input whose length differs from this.
        /// </summary>
        protected const int SIZEOF_CONFIG = 95;

        /// <summary>
        /// Field objects are held by reference outside _raw; their bytes reach _raw only through
        /// Encoded.
        /// </summary>
        private DataMapDataField _field1;
        private DataMapDataField _field2;
        private DataMapDataField _field3;
        private DataMapDataField _field4;
        private DataMapDataField _field5;
        /// <summary>
        /// Optional overrides for KeyOID and RandomUIDKeyOID; null or empty means the per-map
        /// default is used.
        /// </summary>
        private string _keyOID;
        private string _randomKeyOID;

        /// <summary>
        /// Written to _raw[0] by the constructor and required at config[0] by Decode.
        /// </summary>
        protected byte FORMAT_VERSION = 1;
        /// <summary>
        /// The encoded configuration; subclasses read and write their own properties directly at
        /// the offsets above.
        /// </summary>
        protected byte[] _raw;


        protected BaseDataMap(DataMapIndex mapIndex, DataMapDataStruct dataStruct)
        {

            // _raw must exist before the property setters below run, since they write into it;
            // every byte not set here stays zero.
            _raw = new byte[SIZEOF_CONFIG];
            _raw[0] = FORMAT_VERSION;

            _field1 = new DataMapDataField();
            _field2 = new DataMapDataField();
            _field3 = new DataMapDataField();
            _field4 = new DataMapDataField();
            _field5 = new DataMapDataField();

            MapIndex = mapIndex;
            StartingPositionOfInputData = 0;
            DataMapDataStruct = dataStruct;
            // Subclass constructors run after this and overwrite the card type.
            DataMapCardType = DataMapCardType.MIFARE;
            DataMapStxCode = DataMapStxEtxCode.NONE;
            DataMapEtxCode = DataMapStxEtxCode.NONE;
            DataMapAuthKeyDivAlgo = DataMapAuthKeyDivAlgo.NONE;
            DataMapAuthKeyAlgo = DataMapAuthKeyAlgo.NONE;
            DataMapOutputFormat = DataMapOutputFormat.WIEGAND;


        }

        public byte CardLocation
        {
            get { return _raw[CARD_LOC_OFFSET]; }
            set { _raw[CARD_LOC_OFFSET] = value; }
        }

        public byte CardLength { get { return _raw[CARD_LEN_OFFSET]; } set { _raw[CARD_LEN_OFFSET] = value; } }

        /// <summary>
        /// Byte 10 is shared: the low nibble holds the algorithm, and the setter keeps the high
        /// nibble, where DESFireDataMap stores flags. For example, a byte of 0xC0 set to AES (0x09)
        /// becomes 0xC9, and the getter masks it back to 0x09.
        /// </summary>
        public DataMapAuthKeyAlgo DataMapAuthKeyAlgo
        {
            get { return (DataMapAuthKeyAlgo)(_raw[AUTH_KEY_ALGO_OFFSET] & 0x0f); }
            set { _raw[AUTH_KEY_ALGO_OFFSET] = (byte)((_raw[AUTH_KEY_ALGO_OFFSET] & 0xF0) + (((byte)value) & 0x0F)); }
        }

        public DataMapAuthKeyDivAlgo DataMapAuthKeyDivAlgo
        {
            get { return (DataMapAuthKeyDivAlgo)_raw[KEY_DIV_ALGO_OFFSET]; }
            set { _raw[KEY_DIV_ALGO_OFFSET] = (byte)value; }
        }

        /// <summary>
        /// Read and written as a 16-bit value at bytes 17–18 through Util.
        /// </summary>
        public DataMapDataStruct DataMapDataStruct
        {
            get
            {
                return (DataMapDataStruct)Util.GetUInt16(_raw, DATA_STRUCTURE_OFFSET);
            }
            set { Util.SetUInt16(_raw, DATA_STRUCTURE_OFFSET, (UInt16)value); }
        }

        /// <summary>
        /// Kept only in memory, not in _raw, so Encoded and Decode do not carry it.
        /// </summary>
        public DataMapDataRep DataMapDataRep { get; set; }

        /// <summary>
        /// 32-bit value at bytes 13–16.
        /// </summary>
        public uint StartingPositionOfInputData { get { return Util.GetUInt32(_raw, DATA_SEARCH_OFFSET); } set { Util.SetUInt32(_raw, DATA_SEARCH_OFFSET, value); } }

        public DataMapCardType DataMapCardType
        {
            get
            {
                return (DataMapCardType)_raw[CARD_TYPE_OFFSET];
            }
            set { _raw[CARD_TYPE_OFFSET] = (byte)value; }
        }

        /// <summary>
        /// STX and ETX codes are 16-bit values at bytes 22–23 and 26–27.
        /// </summary>
        public DataMapStxEtxCode DataMapStxCode { get { return (DataMapStxEtxCode)Util.GetUInt16(_raw, STX_CODE_OFFSET); } set { Util.SetUInt16(_raw, STX_CODE_OFFSET, (UInt16)value); } }
        public DataMapStxEtxCode DataMapEtxCode { get { return (DataMapStxEtxCode)Util.GetUInt16(_raw, ETX_CODE_OFFSET); } set { Util.SetUInt16(_raw, ETX_CODE_OFFSET, (UInt16)value); } }
        public DataMapOutputFormat DataMapOutputFormat
        {
            get { return (DataMapOutputFormat)_raw[OUTPUT_FORMAT_OFFSET]; }
            set { _raw[OUTPUT_FORMAT_OFFSET] = (byte)value; }
        }
        /// <summary>
        /// The getter returns the live field object, so changing its properties alters what the
        /// next Encoded writes into this slot.
        /// </summary>
        public DataMapDataField DataField1
        {
            get
            {
                return _field1;
            }
            set
            {
                _field1 = value;
                Array.Copy(_raw, DATA_FIELDS_OFFSET, _field1.Encoded, 0, _field1.Encoded.Length);
            }
        }
        public DataMapDataField DataField2
        {
            get
            {
                return _field2;
            }
            set
            {
                _field2 = value;
                Array.Copy(_raw, DATA_FIELDS_OFFSET + SIZEOF_DATA_FIELD_SET, _field2.Encoded, 0, _field2.Encoded.Length);
            }
        }
        public DataMapDataField DataField3
        {
            get
            {
                return _field3;
            }
            set
            {
                _field3 = value;
                Array.Copy(_raw, DATA_FIELDS_OFFSET + SIZEOF_DATA_FIELD_SET * 2, _field3.Encoded, 0, _field3.Encoded.Length);
            }
        }
        public DataMapDataField DataField4
        {
            get
            {
                return _field4;
            }
            set
            {
                _field4 = value;
                Array.Copy(_raw, DATA_FIELDS_OFFSET + SIZEOF_DATA_FIELD_SET * 3, _field4.Encoded, 0, _field4.Encoded.Length);
            }
        }
        public DataMapDataField DataField5
        {
            get
            {
                return _field5;
            }
            set
            {
                _field5 = value;
                Array.Copy(_raw, DATA_FIELDS_OFFSET + SIZEOF_DATA_FIELD_SET * 4, _field5.Encoded, 0, _field5.Encoded.Length);
            }
        }

        /// <summary>
        /// Not stored in _raw; it only selects which OID strings the properties below return.
        /// </summary>
        public DataMapIndex MapIndex { get; set; }

        /// <summary>
        /// Map1 picks the first string; any other index picks the second.
        /// </summary>
        public string MapOID { get { return MapIndex == DataMapIndex.Map1 ? "030107070101" : "030107070201"; } }

        public string KeyRefOID { get { return MapIndex == DataMapIndex.Map1 ? "0160" : "0161"; } }

        public string RandomKeyRefOID { get { return MapIndex == DataMapIndex.Map1 ? "0162" : "0163"; } }

        /// <summary>
        /// A non-empty override set through the setter wins; otherwise the default for the map
        /// index is returned.
        /// </summary>
        public string KeyOID { get { return string.IsNullOrEmpty(_keyOID) ? (MapIndex == DataMapIndex.Map1 ? "030107070102" : "030107070202") : _keyOID; } set { _keyOID = value; } }

        public string RandomUIDKeyOID { get { return string.IsNullOrEmpty(_randomKeyOID) ? (MapIndex == DataMapIndex.Map1 ? "030107070103" : "030107070203") : _randomKeyOID; } set { _randomKeyOID = value; } }

        /// <summary>
        /// Reading Encoded here also refreshes the field slots in _raw.
        /// </summary>
        public override string ToString()
        {
            return Util.ByteArrayToHexString(Encoded);
        }

        /// <summary>
        /// Serialises the five field objects into their slots in order and returns _raw itself, not
        /// a copy, so a caller that changes the returned bytes changes this map. Bytes outside the
        /// slots are already current, because the scalar properties write straight to _raw.
        /// </summary>
        public virtual byte[] Encoded
        {
            get
            {

                Array.Copy(DataField1.Encoded, 0, _raw, DATA_FIELDS_OFFSET, DataField1.Encoded.Length);
                Array.Copy(DataField2.Encoded, 0, _raw, DATA_FIELDS_OFFSET + SIZEOF_DATA_FIELD_SET, DataField2.Encoded.Length);
                Array.Copy(DataField3.Encoded, 0, _raw, DATA_FIELDS_OFFSET + SIZEOF_DATA_FIELD_SET * 2, DataField3.Encoded.Length);
                Array.Copy(DataField4.Encoded, 0, _raw, DATA_FIELDS_OFFSET + SIZEOF_DATA_FIELD_SET * 3, DataField4.Encoded.Length);
                Array.Copy(DataField5.Encoded, 0, _raw, DATA_FIELDS_OFFSET + SIZEOF_DATA_FIELD_SET * 4, DataField5.Encoded.Length);

                return _raw;
            }
        }
        /// <summary>
        /// Replaces the whole configuration from a 95-byte buffer. A null config throws
        /// NullReferenceException at the length check. A wrong length, or a first byte other than
        /// FORMAT_VERSION, throws before anything changes. The existing field objects are updated
        /// in place, so references taken earlier from DataField1..5 see the new values.
        /// </summary>
        public void Decode(byte[] config)
        {
            if (config.Length != _raw.Length)
            {
                throw new Exception("invalid length");
            }
            if (config[0] != FORMAT_VERSION)
            {
                throw new Exception("invalid version");
            }
            Array.Copy(config, _raw, _raw.Length);
            DecodeField(_raw, DATA_FIELDS_OFFSET, _field1);
            DecodeField(_raw, DATA_FIELDS_OFFSET + SIZEOF_DATA_FIELD_SET, _field2);
            DecodeField(_raw, DATA_FIELDS_OFFSET + SIZEOF_DATA_FIELD_SET * 2, _field3);
            DecodeField(_raw, DATA_FIELDS_OFFSET + SIZEOF_DATA_FIELD_SET * 3, _field4);
            DecodeField(_raw, DATA_FIELDS_OFFSET + SIZEOF_DATA_FIELD_SET * 4, _field5);
        }

        /// <summary>
        /// Reads the slot at offset with the same layout as DataMapDataField.Encoded, skipping the
        /// two leading bytes; enum values are cast without range checks.
        /// </summary>
        private static void DecodeField(byte[] raw, int offset, DataMapDataField field)
        {
            field.StartBit = Util.GetUInt16(raw, offset + 2);
            field.Length = Util.GetUInt16(raw, offset + 4);
            field.DataMapDataRep = (DataMapDataRep)raw[offset + 6];
            field.DataMapDataType = (DataMapDataType)raw[offset + 7];
            field.FixedValue = Util.GetUInt32(raw, offset + 8);
            field.OutputLength = raw[offset + 12];
        }

    }
}
