/*
 * Configures a base map for MIFARE cards with key A and one sector starting at sector 1, and adds
 * properties over the location, length and key-number bytes.
 */
using System;

namespace QuaroFen.Smartcard.Reader.Artemis.Applications.DataMapper
{
    public enum DataMapMifareKeyType : byte
    {
        KeyA = 0x00,
        KeyB = 0x01
    };

    public class MifareDataMap : BaseDataMap
    {
        public MifareDataMap(DataMapIndex mapIndex, DataMapDataStruct dataStruct)
            : base(mapIndex, dataStruct)
        {
            DataMapCardType = DataMapCardType.MIFARE;

            AppKeyNumber = DataMapMifareKeyType.KeyA;
            StartingSector = 0x01; //WA : Minimum memory IC address that can be read is 1. 0th is manifacturer block
            NumberOfSectorsToRead = 0x01;
        }

        /// <summary>
        /// Uses only the upper two of the four AID bytes, 4–5; bytes 2–3 keep whatever was there.
        /// </summary>
        public UInt16 AID { get { return Util.GetUInt16(_raw, AID_OFFSET + 2); } set { Util.SetUInt16(_raw, AID_OFFSET + 2, value); } }
        public byte StartingSector { get { return CardLocation; } set { CardLocation = value; } }
        public byte NumberOfSectorsToRead { get { return CardLength; } set { CardLength = value; } }
        /// <summary>
        /// Byte 8 holds 0 for key A and 1 for key B.
        /// </summary>
        public DataMapMifareKeyType AppKeyNumber { get { return (DataMapMifareKeyType)_raw[KEY_NUM_OFFSET]; } set { _raw[KEY_NUM_OFFSET] = (byte)value; } }

    }
}
