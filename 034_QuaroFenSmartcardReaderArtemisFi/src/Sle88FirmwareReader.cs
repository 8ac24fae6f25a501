using System;
using System.Diagnostics;
using System.IO;
using QuaroFen.FileReaders;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware {
    public class Sle88FirmwareReader : BaseBinFileReader {
        /// <summary>
        /// Each record is a type byte, a two-byte big-endian length, then that many data bytes.
        /// Type 0x02 spends its first data byte on an extension type.
        /// </summary>
        protected override void BuildRecords() {
            Guard.Against<InvalidOperationException>(string.IsNullOrEmpty(fileContents),
                "Cannot build file records util the file contents have been loaded.");
            Records.Clear();
            var allLines = Util.HexStringToByteArray(fileContents);
            byte type;
            byte extType;
            // Use a MemoryStream to read it all in one gulp -- ReadByte() returns 
            // -1 when it's read the last one.
            using (MemoryStream mStream = new MemoryStream(allLines)) {
                int nextByte;
                uint lastOffset = 0;

                while ((nextByte = mStream.ReadByte()) != -1) {
                    {
                        type = (byte) nextByte;
                        extType = 0x00;
                        // length read as two bytes (big-endian, as the firmware and SM files are)
                        int length = (mStream.ReadByte() << 8) + mStream.ReadByte();
                        if (length > mStream.Length - mStream.Position) {
                            throw new MalformedTlvException("Defined length is greater than remaining data.");
                        }
                        if (type == 0x02) {
                            // extended record
                            // the next byte is the extension type
                            extType = (byte) mStream.ReadByte();
                            // remove it from the length
                            length--;
                        }
                        byte[] data = new byte[length];
                        mStream.Read(data, 0, length);

                        uint address;

                        // For type 0x01, the first four data bytes give the address. A record
                        // repeating the last address is dropped, with no command produced for it.
                        if (type == 0x01) {
                            // usual type:
                            // this can be used to determine the address _only_ for a non-extended type
                            address = Util.GetUInt32(data, 0);
                            // skip a record whose address equals the last offset:
                            if (address == lastOffset) {
                                // do nothing else and continue 
                                continue;
                            }

                            lastOffset = address;
                        }
                        else if (type == 0x02) {
                            // Extended records carry no address, so the offset advances by the
                            // data length plus the extension byte. For example, 10 data bytes move
                            // it by 11.
                            lastOffset += (uint) (1 + length);
                        }
                        else {
                            // Any other type resets the offset, so the next type 0x01 record at
                            // address 0 is skipped.
                            lastOffset = 0;
                        }

                        // A command carries at most 255 data bytes, so larger records are not
                        // expected here.
                        Trace.Assert(data.Length <= 0xff);

                        CommandAPDU download =
                            new CommandAPDU(0xa0, 0xda, type, extType, data);

                        Records.Add(download.ToHexString());
                    }
                }
            }
        }
    }
}
