/*
 * Specialises the base map for DESFire cards. It stores the card type as DESFIRE, maps the
 * application ID, file, read size and key numbers onto the shared offsets, and keeps two option
 * flags in the high bits of the byte that also holds the authentication algorithm.
 */
using System;
using QuaroFen.Smartcard.CardEdge.DESfire;

namespace QuaroFen.Smartcard.Reader.Artemis.Applications.DataMapper
{
    public class DESFireDataMap : BaseDataMap
    {
        const byte CLEAR_TEXT_FLAG = 0x80;
        const byte FILE_FREE_ACCESS_FLAG = 0x40;

        /// <summary>
        /// The base constructor first sets MIFARE; this replaces it.
        /// </summary>
        public DESFireDataMap(DataMapIndex mapIndex, DataMapDataStruct dataStruct)
            : base(mapIndex, dataStruct)
        {
            DataMapCardType = DataMapCardType.DESFIRE;

            FileToRead = DESfireFileId.FileIdFN01;
            SizeToRead = 0x01;
        }

        /// <summary>
        /// Uses all four AID bytes, 2–5.
        /// </summary>
        public UInt32 AID { get { return Util.GetUInt32(_raw, AID_OFFSET); } set { Util.SetUInt32(_raw, AID_OFFSET, value); } }
        public DESfireFileId FileToRead { get { return (DESfireFileId)CardLocation; } set { CardLocation = (byte)value; } }
        /// <summary>
        /// Stored in one byte, so values above 255 are truncated: 300 is kept as 44.
        /// </summary>
        public int SizeToRead { get { return CardLength; } set { CardLength = (byte)value; } }
        public DESfireKeyId KeyForAuthentication { get { return (DESfireKeyId)_raw[KEY_NUM_OFFSET]; } set { _raw[KEY_NUM_OFFSET] = (byte)value; } }
        public DESfireKeyId RandomUIDKey { get { return (DESfireKeyId)_raw[RAND_UID_KEY_NUM_OFFSET]; } set { _raw[RAND_UID_KEY_NUM_OFFSET] = (byte)value; } }
        /// <summary>
        /// Unlike DataMapAuthKeyAlgo, this takes the whole of byte 11 with no masking.
        /// </summary>
        public DataMapAuthKeyAlgo RandomUIDKeyAlgo { get { return (DataMapAuthKeyAlgo)_raw[RAND_UID_KEY_ALGO_OFFSET]; } set { _raw[RAND_UID_KEY_ALGO_OFFSET] = (byte)value; } }
        /// <summary>
        /// Bit 0x80 of byte 10; setting or clearing it leaves the algorithm nibble and the 0x40
        /// flag unchanged.
        /// </summary>
        public bool ClearText
        {
            get { return (_raw[AUTH_KEY_ALGO_OFFSET] & CLEAR_TEXT_FLAG) > 0; }
            set
            {
                if (value)
                {
                    _raw[AUTH_KEY_ALGO_OFFSET] |= CLEAR_TEXT_FLAG;
                }
                else
                {
                    _raw[AUTH_KEY_ALGO_OFFSET] = (byte)(_raw[AUTH_KEY_ALGO_OFFSET] & ~CLEAR_TEXT_FLAG);
                }
            }
        }
        /// <summary>
        /// Bit 0x40 of the same byte, handled the same way.
        /// </summary>
        public bool FileFreeAccess
        {
            get { return (_raw[AUTH_KEY_ALGO_OFFSET] & FILE_FREE_ACCESS_FLAG) > 0; }
            set
            {
                if (value)
                {
                    _raw[AUTH_KEY_ALGO_OFFSET] |= FILE_FREE_ACCESS_FLAG;
                }
                else
                {
                    _raw[AUTH_KEY_ALGO_OFFSET] = (byte)(_raw[AUTH_KEY_ALGO_OFFSET] & ~FILE_FREE_ACCESS_FLAG);
                }
            }
        }
    }
}
