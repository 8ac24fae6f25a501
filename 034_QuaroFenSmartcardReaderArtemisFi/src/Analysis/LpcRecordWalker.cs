/*
 * Reads a list of hex-string firmware records as one continuous stream of tag-length-value
 * records, where a single record may be split across list entries. WalkStart resets state and
 * binds the list, and each WalkNext call returns the next record with the session target address
 * in force. As it goes, the walk tracks the lowest and highest loaded address and the text offset
 * of the current record. GetStats and AddBeforeActivationTag drive the walk, and Insert splices
 * hex text at a text offset. Walk state is held in the instance, so each instance runs one walk at
 * a time.
 */
using System;
using System.Globalization; // NumberStyles
using System.Collections.Generic;
using log4net;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware.Analysis
{
    /// <summary>
    /// LPC Record Walker.
    /// </summary>
    public class LpcRecordWalker
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LpcRecordWalker"/> class.
        /// </summary>
        public LpcRecordWalker()
        {
            // Starts the address bounds and walk buffers in a known state; WalkNext still needs
            // WalkStart first, because only WalkStart sets _firmwareRecords.
            Reset();
        }

        #region LOGGING
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region STRINGS
        /// <summary>
        /// Tag byte values. Only tags 1, 2 and 9 are acted on by the code here.
        /// </summary>
        public const byte LOADER_SET_SESSION_TARGET_ADDRESS_TAG = 1;
        
        public const byte LOADER_LOAD_DATA_TAG = 2;

        public const byte LOADER_ACTIVATE_FIRMWARE_TAG = 9;

        public const byte FIRMWARE_METADATA_INFO_TAG = 254;
        #endregion

        #region VARIABLES
        /// <summary>
        /// Each record starts with 2 hex characters for the tag and 4 for the 16-bit payload
        /// length.
        /// </summary>
        private const int TAG_AND_LEN_STRING_LEN = 6;

        /// <summary>
        /// _minAddress and _maxAddress bound the loaded data; _maxAddress is exclusive. _strOffset
        /// is the offset, in the joined hex text, of the record last returned.
        /// </summary>
        private int _minAddress;
        private int _maxAddress;
        private int _strOffset;

        private int _searchIdx;
        #endregion

        #region WALK VARIABLES
        private List<string> _firmwareRecords;

        /// <summary>
        /// _workingStrBuf holds text appended but not yet consumed, _idx is the next list entry to
        /// append, and _workingStrLen is the length of the last consumed record.
        /// </summary>
        private string _workingStrBuf;
        private int _idx;
        private int _address;
        private int _workingStrLen;
        #endregion


        #region PROPERTIES
        /// <summary>
        /// MinimumAddress stays Int32.MaxValue if no load-data record was seen.
        /// </summary>
        public int MinimumAddress { get { return _minAddress; } }
        public int MaximumAddress { get { return _maxAddress; } }
        public int CurrentStringOffset { get { return _strOffset; } }
        #endregion

        #region METHODS
        /// <summary>
        /// Resets internals.
        /// </summary>
        private void Reset()
        {
            // Starting at Int32.MaxValue lets the first load-data address become the minimum.
            _minAddress = Int32.MaxValue;
            _maxAddress = 0x0000;
            _strOffset = 0;

            _workingStrBuf = "";
            _workingStrLen = 0;
            _idx = 0;
            _address = 0x00000000;
        }

        /// <summary>
        /// Builds the load data record.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public static byte[] BuildDataRecord(Int32 address, byte[] data)
        {
            // Layout is tag 1, length 4, 4-byte address, tag 2, data length, then the data. For
            // example, 16 data bytes give a 26-byte array.
            byte[] recordOutput = new byte[data.Length + 3 + 3 + 4];

            int index = 0;
            recordOutput[index++] = LOADER_SET_SESSION_TARGET_ADDRESS_TAG;
            QuaroFen.Util.SetUInt16(recordOutput, index, 4);
            index += 2;
            QuaroFen.Util.SetUInt32(recordOutput, index, (UInt32)address);
            index += 4;
            recordOutput[index++] = LOADER_LOAD_DATA_TAG;
            QuaroFen.Util.SetUInt16(recordOutput, index, (UInt16)data.Length);
            index += 2;

            Array.Copy(data, 0, recordOutput, index, data.Length);

            return recordOutput;
        }

        /// <summary>
        /// Gets the stats.
        /// </summary>
        /// <param name="firmwareRecords">The firmware records.</param>
        public void GetStats(List<string> firmwareRecords)
        {
            // WalkNext updates the address bounds as a side effect, so the loop body is empty; the
            // walk ends at the list's end or at a terminator record.
            WalkStart(firmwareRecords);
            while (WalkNext() != null)
            {
            }
        }

        public void AddBeforeActivationTag(
                List<string> firmwareRecords, 
                string record
            )
        {
            int strOffset = 0;
            // After the loop, CurrentStringOffset is the start of the activation record, so the
            // new text goes right before it. If the walk ends without tag 9, the method throws.
            WalkStart(firmwareRecords);

            RecordInfo recordInfo;
            do
            {
                recordInfo = WalkNext();
                if (recordInfo == null)
                {
                    throw new Exception("activation tag not found");
                }
            }
            while (recordInfo.Tag != LOADER_ACTIVATE_FIRMWARE_TAG);
            strOffset = CurrentStringOffset;

            Insert(firmwareRecords, record, strOffset);
        }

        /// <summary>
        /// Insert the specified records.
        /// </summary>
        /// <param name="firmwareRecords">The firmware records.</param>
        /// <param name="newRecord">The record.</param>
        /// <param name="strOffset">The string offset.</param>
        public void Insert(List<string> firmwareRecords, string newRecord, int strOffset)
        {
            int strLen = 0;
            int targetRecordIndex = 0;
            int i = 0;
            int ii = 0;
            // Finds the entry that contains strOffset, with strLen as the total length of the
            // entries before it. For example, with entries of 512 characters and offset 1030, the
            // loop stops at index 2 with strLen 1024, so the text is inserted 6 characters into
            // entry 2. An offset past the total text leaves i equal to Count.
            for (i = 0; i < firmwareRecords.Count; i++)
            {
                if ( strOffset >= strLen && strOffset < strLen + firmwareRecords[i].Length)
                {
                    break; // target record index found
                }
                strLen += firmwareRecords[i].Length;
            }
            targetRecordIndex = i;
            int offsetInTargetRecord = strOffset - strLen;

            string targetRecordSubStrHead = firmwareRecords[targetRecordIndex].Substring(0, offsetInTargetRecord);
            string targetRecordSubStrBody = firmwareRecords[targetRecordIndex].Substring(offsetInTargetRecord, firmwareRecords[targetRecordIndex].Length - offsetInTargetRecord);

            // The target entry and every entry after it are joined with the new text, so the tail
            // can be re-chunked.
            string combinedRecord = targetRecordSubStrHead;
            combinedRecord += newRecord;
            combinedRecord += targetRecordSubStrBody;
            for (ii = targetRecordIndex + 1; ii < firmwareRecords.Count; ii++)
            {
                combinedRecord += firmwareRecords[ii];
            }

            //get record length
            int recordLen = firmwareRecords[0].Length;

            // The entry length is read before this removal, because when targetRecordIndex is 0
            // every entry is removed.
            while (firmwareRecords.Count > targetRecordIndex)
            {
                firmwareRecords.RemoveAt(firmwareRecords.Count - 1);
            }

            //add combined rexords to firmwareRecords
            while (combinedRecord.Length > 0)
            {
                if (combinedRecord.Length < recordLen)
                {
                    firmwareRecords.Add(combinedRecord);
                    break;
                }

                string record = combinedRecord.Substring(0, recordLen);
                firmwareRecords.Add(record);
                combinedRecord = combinedRecord.Substring(recordLen, combinedRecord.Length - recordLen);
            }
        }

        /// <summary>
        /// Walks the start.
        /// </summary>
        /// <param name="firmwareRecords">The firmware records.</param>
        public void WalkStart(List<string> firmwareRecords)
        {
            Reset();
            _firmwareRecords = firmwareRecords;
        }

        /// <summary>
        /// Walks the next.
        /// </summary>
        /// <returns></returns>
        public RecordInfo WalkNext()
        {
            // Moves the offset past the record returned by the previous call, so after this call
            // it points at the record being returned.
            _strOffset += _workingStrLen;
            
            // Appends one more entry when the buffer cannot hold a tag and length.
            if (_workingStrBuf.Length < TAG_AND_LEN_STRING_LEN)
            {
                if (_idx < _firmwareRecords.Count)
                {
                    _workingStrBuf += _firmwareRecords[_idx++];
                }
                else
                {
                    return null;
                }
            }

            byte tag = byte.Parse(_workingStrBuf.Substring(0, 2), NumberStyles.HexNumber);
            UInt16 len = UInt16.Parse(_workingStrBuf.Substring(2, 4), NumberStyles.HexNumber);
            // A record of tag 0xFF with length 0xFFFF is treated as the end of the stream.
            if (tag == 0xFF && len == 0xFFFF)
            {
                return null;
            }

            // Keeps appending entries until the whole payload is buffered, and throws if the list
            // runs out first.
            while (_workingStrBuf.Length < ((len * 2) + TAG_AND_LEN_STRING_LEN))
            {
                if (_idx < _firmwareRecords.Count)
                {
                    _workingStrBuf += _firmwareRecords[_idx++];
                    continue;
                }
                throw new Exception(String.Format(
                        "we have tag 0x{0:X2} and len 0x{1:X4} data but no payload at string offset {2}",
                        tag, len, _workingStrLen));
            }

            byte[] payload = QuaroFen.Util.HexStringToByteArray(
                        _workingStrBuf.Substring(TAG_AND_LEN_STRING_LEN, (len * 2)));

            // For example, an address record "010004" followed by 8 hex digits consumes 14
            // characters.
            _workingStrLen = (len * 2) + TAG_AND_LEN_STRING_LEN;
            _workingStrBuf = _workingStrBuf.Substring(_workingStrLen, _workingStrBuf.Length - _workingStrLen);

            switch (tag)
            {
                // The address changes only on a set-session-target-address record; load-data
                // records do not move it.
                case LOADER_SET_SESSION_TARGET_ADDRESS_TAG:
                    _address = (Int32)(QuaroFen.Util.GetUInt32(payload, 0));
                    break;
                case LOADER_LOAD_DATA_TAG:
                    if (_address < _minAddress) { _minAddress = _address; }
                    // The maximum is one past the last byte loaded.
                    if (_address + payload.Length > _maxAddress) { _maxAddress = _address + payload.Length; }
                    break;
            }

            return new RecordInfo(tag, _address, payload);
        }
        #endregion METHODS
    }
}
