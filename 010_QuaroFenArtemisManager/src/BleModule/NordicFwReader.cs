/*
 * Splits a firmware image into a header and fixed-size blocks for transfer; the image comes either
 * from a stream reader or from an in-memory byte array. ReadHeader must run first. It reads the
 * length-prefixed header, takes the block size from header offsets 12 and 13, and keeps a copy of
 * the header. ReadData then returns that header copy once, followed by successive blocks until the
 * data runs out, and _bytesRead tracks the position. SignoReadData is a separate in-memory path:
 * it hands out 1024-byte chunks from the current position and never returns the header on its own.
 */
using System;
using Plugin.Logging.Abstractions;
using System.IO;

namespace QuaroFen.ArtemisManager.BleModule
{
    public class NordicFwReader
    {
        /// <summary>
        /// A header whose length byte is not greater than this is rejected, so an accepted header
        /// always reaches offsets 12 and 13, where the block size is stored.
        /// </summary>
        const int MIN_HEADER_SIZE = 14;
        /// <summary>
        /// _headerSize is the header length byte, and that length counts the byte itself.
        /// _bytesRead is the number of bytes consumed so far, header included, and it is also the
        /// offset where the in-memory paths read next.
        /// </summary>
        byte _headerSize;
        int _bytesRead;
        int _blockSize;
        const string LOG_SENDER = nameof(NordicFwReader);
        private readonly ILogService log;

        /// <summary>
        /// Each constructor sets only one of these two fields, and every method branches on
        /// whichever is non-null.
        /// </summary>
        private BinaryReader mFileReader;
        private byte[] mFileData;

        public int BytesRead { get => _bytesRead;}
        public int BlockSize { get => _blockSize; }
        public int HeaderSize { get => _headerSize;}

        /// <summary>
        /// Nordic updater with files on disk support constructor 
        /// </summary>
        /// <param name="bReader"></param>
        public NordicFwReader(BinaryReader bReader, ILogService log)
        {
            mFileReader = bReader;
            this.log = log;
        }
        /// <summary>
        /// Nordic updater with files in memory support constructor 
        /// </summary>
        /// <param name="fileData"></param>
        public NordicFwReader(byte[] fileData, ILogService log)
        {
            this.mFileData = fileData;
            this.log = log;
        }

        /// <summary>
        /// Copy of the full header, filled by ReadHeader. ReadData returns it on its first call and
        /// then clears it, so the header is handed out exactly once.
        /// </summary>
        byte[] fileHeader;
        public bool ReadHeader()
        {
            bool retVal = false;
            byte[] data = null;
            // Stream path: the first byte gives the header length, and the remaining length minus
            // one bytes follow it in the stream.
            if (mFileReader != null)
            {
                log?.Print(" NordicFwReader ", $"ReadHeader mFileReader {mFileReader}");
                data = mFileReader.ReadBytes(1);
                log?.PrintByte("NordicFwReader //read size of header data", data);
                if (data == null || data.Length != 1)
                    return false;

                _headerSize = data[0];
                log?.Print("NordicFwReader ", $"ReadHeader _headerSize {_headerSize}");
                if (log != null) log.Debug(LOG_SENDER, "Header size = {0}", _headerSize);

                _bytesRead = 1; // Header size included
                if (_headerSize > MIN_HEADER_SIZE)
                {
                    log?.Print("NordicFwReader ", $"ReadHeader _headerSize> MIN_HEADER_SIZE if {_headerSize}");
                    data = mFileReader.ReadBytes(_headerSize - 1);
                    log?.PrintByte("NordicFwReader mFileReader.ReadBytes (_headerSize - 1) data", data);
                    if (data == null || data.Length != _headerSize - 1)
                        return false;

                    _bytesRead += data.Length;
                    log?.Print("NordicFwReader ", $"ReadHeader _bytesRead {_bytesRead}");
                    log?.PrintByte("NordicFwReader data [12 - 1] ", data[12 - 1]);
                    log?.PrintByte("NordicFwReader data [13 - 1] ", data[13 - 1]);

                    // The data array starts at header offset 1, so indexes 11 and 12 are header
                    // offsets 12 and 13. For example, bytes 0x04 and 0x00 give 0x0400 = 1024.
                    _blockSize = data[12 - 1] << 8 | data[13 - 1]; // Byte 13 ==> MSB, byte 14 ==> LSB (Big endian expected)
                    if (log != null) log.Debug(LOG_SENDER, "Block size = {0}", _blockSize);
                    if (_blockSize == 0)
                        return false;

                    // Rebuilds the header with its length byte at position 0, so the copy matches
                    // the bytes as they were read from the stream.
                    fileHeader = new byte[_headerSize]; fileHeader[0] = _headerSize;
                    Array.Copy(data, 0, fileHeader, 1, data.Length);
                    retVal = true;
                }

            }
            else if (mFileData != null)
            {
                // In-memory path: the array must hold at least MIN_HEADER_SIZE bytes, and more
                // than the header length, so that some payload follows the header.
                if (mFileData.Length < MIN_HEADER_SIZE) return false;
                else
                    _headerSize = mFileData[0];

                if (log != null) log.Debug(LOG_SENDER, "Header size = {0}", _headerSize);

                if (_headerSize > MIN_HEADER_SIZE && mFileData.Length > _headerSize)
                {
                    _blockSize = mFileData[12] << 8 | mFileData[13]; // Byte 13 ==> MSB, byte 14 ==> LSB (Big endian expected)
                    _blockSize = 1024;
                    if (log != null) log.Debug(LOG_SENDER, "Block size = {0}", _blockSize);
                    if (_blockSize == 0)
                        return false;
                    fileHeader = new byte[_headerSize];
                    Array.Copy(mFileData, fileHeader, _headerSize);
                    // Moves the position past the header, so block reads start at the payload; the
                    // header itself is returned from fileHeader.
                    _bytesRead = _headerSize; //Need to copy the Header bytes
                    retVal = true;
                }

            }
            else
            {
                return false;
            }

            return retVal;
        }

        public byte[] ReadData()
        {
            byte[]retVal = null;
            // This branch runs only on the first call after a successful ReadHeader.
            if (fileHeader != null)
            {
                //Copy  Bytes related to header mandatory.
                retVal = new byte[_headerSize];
                Array.Copy(fileHeader, retVal, _headerSize);
                fileHeader = null;
                return retVal;
            }

            int count = 0;
            byte[] data = null;
            if (mFileReader != null)
            {
                byte[] ldata = null;
                try
                {
                    
                    // BinaryReader.ReadBytes returns fewer bytes near the end of the stream and an
                    // empty array once the stream is exhausted; the empty case is reported as
                    // null.
                    ldata = mFileReader.ReadBytes(_blockSize);
                }catch(Exception e)
                {
                    if (log != null) log.Exception(LOG_SENDER, e);
                    throw e;
                }
                if (ldata == null || ldata.Length == 0)
                    return null;

                count = ldata.Length;
                data = new byte[count];
                Array.Copy(ldata, data, count);
            }
            else if(mFileData!= null)
            {
                if ((mFileData.Length - _bytesRead) <= 0)
                    return null;
                else
                    count = ((0 <= mFileData.Length - _bytesRead - _blockSize) ? _blockSize : mFileData.Length - _bytesRead);
                data = new byte[count];
                Array.Copy(mFileData, _bytesRead, data, 0, count);
            }
            else
            {
                return null;
            }
            _bytesRead += count;

            return data;
        }

        /// <summary>
        /// Reading starts at _bytesRead, which is still 0 if ReadHeader was never called; in that
        /// case the header bytes come back inside the first chunk. A reader built on a stream
        /// always gets null here.
        /// </summary>
        public byte[] SignoReadData()
        {
            int count = 0;
            byte[] data = null;
            _blockSize = 1024;

            if (mFileData != null)
            {
                if ((mFileData.Length - _bytesRead) <= 0)
                    return null;
                else
                    count = ((0 <= mFileData.Length - _bytesRead - _blockSize) ? _blockSize : mFileData.Length - _bytesRead);
                data = new byte[count];
                Array.Copy(mFileData, _bytesRead, data, 0, count);

            }
            else
            {
                return null;
            }
            _bytesRead += count;

            return data;
        }
    }
}
