using System;
using System.Xml;
using QuaroFen.Smartcard.Cryptography;
using log4net;

namespace QuaroFen.OSDP
{
    /// <summary>
    /// Holds the header fields, the code, the data and an optional security block, and builds plain
    /// or secured frames from them.
    /// </summary>
    public class OSDPMessage : IMessage
    {
        public const byte SOM = 0x53; // SOM
        private byte address = 0x00;  // set for specific PDs or MULTI_CAST_ADDRESS for all PDs.
        private byte ctrl = 0x04;  // 0(MSB) Reserved=0, RSQN<1:0>, SCB, CKSUM/CRC(LSB)
        private byte code; // command or reply code
        //This will be whatever the caller wants to encode
        protected byte[] data;
        private byte scbLen;
        private SecurityBlockType scbType = SecurityBlockType.None;
        private byte[] scbData;
        public const byte MULTI_CAST_ADDRESS = 0x7f;  // cannot address PD at this address
        public const byte SQN_MAX = 3;  // Max Sequence Value
        public const byte SQN_MIN = 1;  // Min Sequence Value (actual, still allow user to set SQN_RESET)
        public const byte SQN_RESET = 0;  // force client and PD to reset SQN values
        private IOSDPCryptoProvider cryptoProvider = null;
        static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// CRC is on and the security block off by default. data stays null unless a subclass or
        /// caller sets it, and both GetMessage overloads read data.Length.
        /// </summary>
        public OSDPMessage(byte code)
        {
            this.code = code;

            this.UseCRC = true;
            this.SecurityBlockPresent = false;
            this.scbType = SecurityBlockType.None;
        }

        /// <summary>
        /// Cycles 1, 2, 3, 1. SQN_RESET (0) advances to 1, so counting restarts at 1 after a reset.
        /// </summary>
        public static byte GetNextSqn(byte seq)
        {
            return (byte)((seq >= SQN_MAX) ? SQN_MIN : seq + SQN_MIN);
        }

        /// <summary>
        /// Inverse of GetNextSqn over 1..3: 1 goes to 3, 3 goes to 2.
        /// </summary>
        public static byte GetPrevSqn(byte seq)
        {
            return (byte)((seq == SQN_MIN) ? SQN_MAX : seq - SQN_MIN);
        }

        public IOSDPCryptoProvider CryptoProvider
        {
            get
            {
                return cryptoProvider;
            }

            set
            {
                cryptoProvider = value;
            }
        }

        public CommandCode CommandCode
        {
            get
            {
                return (CommandCode)code;
            }
        }

        public ReplyCode ReplyCode
        {
            get
            {
                return (ReplyCode)code;
            }
        }

        public byte Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }

        public byte SQN
        {
            get
            {
                return (byte)(ctrl & OSDPConstants.SQN_MASK);
            }
            // The value is ORed in without masking, so it must be 0..3 or it sets other CTRL bits.
            set
            {
                ctrl &= unchecked((byte)~OSDPConstants.SQN_MASK);
                ctrl |= value;
            }
        }

        public bool IsCRC
        {
            get
            {
                return ((ctrl & OSDPConstants.CRC16_MASK) == OSDPConstants.CRC16_MASK);
            }
        }

        /// <summary>
        /// Write-only; read the bit back through IsCRC.
        /// </summary>
        public bool UseCRC
        {
            set
            {
                if (value)
                {
                    ctrl |= OSDPConstants.CRC16_MASK;
                }
                else
                {
                    ctrl &= unchecked((byte)~OSDPConstants.CRC16_MASK);
                }
            }
        }

        /// <summary>
        /// Replaces the SQN, CRC and SCB bits at once; the decoder copies the received CTRL through
        /// here.
        /// </summary>
        public byte CTRL
        {
            get
            {
                return ctrl;
            }
            set
            {
                ctrl = value;
            }
        }

        public byte[] Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        public void SetSecurityBlock(SecurityBlockType blockType)
        {
            SetSecurityBlock(blockType, new byte[0] { });
        }

        /// <summary>
        /// scbLen counts the length and type bytes as well as the data, so one data byte gives 3.
        /// This also sets the SCB bit in CTRL.
        /// </summary>
        public void SetSecurityBlock(SecurityBlockType blockType, byte[] scbData)
        {
            this.SecurityBlockPresent = true;
            this.scbType = blockType;
            this.scbData = scbData;
            this.scbLen = (byte)(this.scbData.Length + 2);
        }

        public bool SecurityBlockPresent
        {
            get
            {
                return ((ctrl & OSDPConstants.SCB_PRESENT_MASK) == OSDPConstants.SCB_PRESENT_MASK);
            }
            set
            {
                if (value)
                {
                    ctrl |= OSDPConstants.SCB_PRESENT_MASK;
                }
                else
                {
                    ctrl &= unchecked((byte)~OSDPConstants.SCB_PRESENT_MASK);
                }
            }
        }

        public SecurityBlockType ScbType
        {
            get
            {
                return scbType;
            }
        }

        private byte[] Pad(byte prependValue, byte[] data, int offset, int length)
        {
            byte[] padded = new byte[Util.RoundUpN(16, length + 1 + 1)];
            padded[0] = prependValue;
            Array.Copy(data, offset, padded, 1, length);
            padded[length + 1] = 0x80;

            return padded;
        }

        /// <summary>
        /// The array size comes from Util.RoundUpN(16, length + 1), leaving room for the 0x80
        /// marker after the data; the remaining bytes are zero.
        /// </summary>
        private byte[] Pad(byte[] data, int offset, int length)
        {
            byte[] padded = new byte[Util.RoundUpN(16, length + 1)];
            Array.Copy(data, offset, padded, 0, length);
            padded[length] = 0x80;

            return padded;
        }

        /// <summary>
        /// One zero byte of block data, so scbLen becomes 3.
        /// </summary>
        public void AddSecurity(SecurityBlockType type)
        {
            this.SecurityBlockPresent = true;
            this.SetSecurityBlock(type, new byte[] { 0x00 });
        }

        /// <summary>
        /// Always writes the security block, so SetSecurityBlock must have set scbData, and data
        /// must not be null. The layout is header, block, code, data or ciphertext, 4-byte MAC,
        /// then trailer.
        /// </summary>
        public byte[] GetMessage(IOSDPCryptoProvider cryptoProvider, bool reverseCrcEnabled = false)
        {
            /* define request structure
             * byte 00: SOM (start of message)
             * byte 01: PD address
             * byte 02-03: length
             * byte 04: ctrl byte
             * byte 05: Security Control Block Length (optional)
             * byte 06: Security Control Block Type (optional)
             * byte 07+: Security Control Block Data (optional)
             * byte 08: command code
             * byte 09+: command data (if any)
             * Last byte: Checksum or Crc16
             *
             * Assuming 04,08 are set and byte00 assumes some value
             *
             * 0xFF OSDPConstants.SOM len1  len2  0xXX cmd    0xXX
             * 0xFF OSDPConstants.SOM 0x0e  0x00  0xXX cmd    0xXX  0x00  0x00  0xXX
             *
            */
            log.Info("OSDPConstants.MSG_GetMessage: secured message.");

            int length = OSDPConstants.HEADER_SIZE;

            //Add extra two for scb header and one for command
            length += 2 + this.scbData.Length + 1;

            byte[] paddedDataPayload = null;

            //Check if required payload encryption
            if (this.scbType == SecurityBlockType.SCS_17)
            {
                // SCS_17 data is padded before encryption, and the frame length is fixed from the
                // padded size, so Encrypt must return exactly that many bytes.
                paddedDataPayload = this.Pad(this.data, 0, this.data.Length);

                length += paddedDataPayload.Length;
            }
            else
            {
                length += this.data.Length;
            }

            length += 4; //MAC at end of payload

            //Add in crc or checksum lsb/msb
            length += this.IsCRC ? 2 : 1;

            byte[] reqBytes = new byte[length];
            reqBytes[OSDPConstants.MSG_INDEX_SOM] = SOM;
            reqBytes[OSDPConstants.MSG_INDEX_ADDR] = this.Address;
            // The length field covers the whole frame including the trailer, stored little-endian.
            LittleEndian.SetUInt16(reqBytes, OSDPConstants.MSG_INDEX_LEN1, (ushort)length);
            // CTRL is written as is; SetSecurityBlock has already set its SCB bit.
            reqBytes[OSDPConstants.MSG_INDEX_CTRL] = this.ctrl;
            reqBytes[OSDPConstants.MSG_INDEX_SCBLEN] = this.scbLen;
            reqBytes[OSDPConstants.MSG_INDEX_SCBTYPE] = (byte)this.scbType;
            int idxPayload = OSDPConstants.MSG_INDEX_SCBDATA;
            Array.Copy(this.scbData, 0, reqBytes, idxPayload, this.scbData.Length);
            idxPayload += this.scbData.Length;
            reqBytes[idxPayload++] = this.code;

            byte[] cipherText;

            //encrypt if necessary
            if (this.scbType == SecurityBlockType.SCS_17)
            {
                cipherText = cryptoProvider.Encrypt(paddedDataPayload);

                Array.Copy(cipherText, 0, reqBytes, idxPayload, cipherText.Length);
                idxPayload += cipherText.Length;
            }
            else
            {
                Array.Copy(this.data, 0, reqBytes, idxPayload, this.data.Length);
                idxPayload += this.data.Length;
            }

            //Payload section to here...add MAC to end - message should also end 4 spaces from end for padding
            //How far we have to step in to not include crc/cksum
            int offsetToCksum = this.IsCRC ? 6 : 5;
            // The MAC covers every byte before it and fills the 4 bytes ahead of the trailer. In
            // the 18-byte CRC example it covers bytes 0..11 and goes at 12..15.
            byte[] paddedPayload = this.Pad(reqBytes, 0, reqBytes.Length - offsetToCksum);
            byte[] computedMac = cryptoProvider.ComputeMAC(paddedPayload);
            Array.Copy(computedMac, 0, reqBytes, reqBytes.Length - offsetToCksum, 4);

            // The trailer is computed after the MAC is placed, so it covers the MAC too.
            if (this.IsCRC)
            {
                // crc process plaintext of the payload minus trailing cksum/crc16 lsb/msb.
                ushort crc = Crc16CCITT.Compute(0x1D0F, reqBytes, 0, reqBytes.Length - 2);

                if (reverseCrcEnabled)
                {
                    crc = Util.Swap2(crc);
                }

                LittleEndian.SetUInt16(reqBytes, reqBytes.Length - 2, crc);
                idxPayload += 2;
            }
            else
            {
                byte cksum = CheckSum.Compute(reqBytes, 0, reqBytes.Length - 1);
                reqBytes[reqBytes.Length - 1] = cksum;
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Encoded 'secured' message = {0}", Util.ByteArrayToHexString(reqBytes));
            }

            return reqBytes;
        }

        /// <summary>
        /// The security block is written only when its CTRL bit is set, and data must not be null.
        /// For example, a frame with no data and CRC is 5+1+0+2 = 8 bytes.
        /// </summary>
        public byte[] GetMessage(bool reverseCrcEnabled = false)
        {

            /* define REQUEST message structure
             * byte 00: SOM (start of message)
             * byte 01: PD address
             * byte 02-03: length
             * byte 04: ctrl byte
             * byte 05: Security Control Block (optional)
             * byte 06: command code
             * byte 07+: command data (if any)
             * Last byte one: CRC1
             * Last byte two: CRC2
             *
             * Assuming 04,08 are set and byte00 assumes some value
             *
             * 0xFF OSDPConstants.SOM len1  len2  0xXX cmd    0xXX crc  crc
             * 0xFF OSDPConstants.SOM 0x0e  0x00  0xXX cmd    0xXX  0x00  0x00  0xXX crc crc
             *
            */
            log.Info("OSDPConstants.MSG_GetMessage: plain message.");

            int length = OSDPConstants.HEADER_SIZE;

            //Add in extra space if we have a SCB
            if (this.SecurityBlockPresent)
            {
                length += 2 + this.scbData.Length;
            }

            //Add in extra space for meat of command
            length += 1 + this.data.Length;

            //Add in crc or checksum lsb/msb
            length += this.IsCRC ? 2 : 1;

            byte[] reqBytes = new byte[length];
            reqBytes[OSDPConstants.MSG_INDEX_SOM] = SOM;
            reqBytes[OSDPConstants.MSG_INDEX_ADDR] = this.Address;
            LittleEndian.SetUInt16(reqBytes, OSDPConstants.MSG_INDEX_LEN1, (ushort)length);
            reqBytes[OSDPConstants.MSG_INDEX_CTRL] = this.ctrl;

            int dataIdx = OSDPConstants.HEADER_SIZE;

            //Add in scb if present
            if (this.SecurityBlockPresent)
            {
                reqBytes[dataIdx++] = this.scbLen;
                reqBytes[dataIdx++] = (byte)this.scbType;
                Array.Copy(this.scbData, 0, reqBytes, dataIdx, this.scbData.Length);
                dataIdx += this.scbData.Length;
            }

            //Copy command code then data
            reqBytes[dataIdx++] = this.code;
            Array.Copy(this.data, 0, reqBytes, dataIdx, this.data.Length);
            dataIdx += this.data.Length;

            if (this.IsCRC)
            {
                // crc process plaintext of the payload minus trailing cksum/crc16 lsb/msb.
                ushort crc = Crc16CCITT.Compute(0x1D0F, reqBytes, 0, reqBytes.Length - 2);

                if (reverseCrcEnabled)
                {
                    crc = Util.Swap2(crc);
                }

                // At this point dataIdx equals length-2, so the CRC ends the frame.
                LittleEndian.SetUInt16(reqBytes, dataIdx, crc);
                dataIdx += 2;
            }
            else
            {
                byte cksum = CheckSum.Compute(reqBytes, 0, reqBytes.Length - 1);
                reqBytes[reqBytes.Length - 1] = cksum;
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Encoded 'plain' message = {0}", Util.ByteArrayToHexString(reqBytes));
            }

            return reqBytes;
        }

        /// <summary>
        /// Uses the secured layout whenever CryptoProvider is set; CRC byte order is never reversed
        /// here.
        /// </summary>
        public string Encode()
        {
            if (this.CryptoProvider != null)
            {
                return Util.ByteArrayToHexString(this.GetMessage(this.CryptoProvider));
            }
            else
            {
                return Util.ByteArrayToHexString(this.GetMessage());
            }
        }

        public override string ToString()
        {
            return CamelCaseSplit.SplitToName(this.GetType().Name);
        }

        /// <summary>
        /// DecodeByte parses decimal while DecodeUInt16 parses hex. A missing child element fails
        /// with a null reference.
        /// </summary>
        internal static byte DecodeByte(XmlNode parentNode, string childName)
        {
            string xmlValue = parentNode[childName].InnerText.Trim();

            return System.Convert.ToByte(xmlValue, 10);
        }

        internal static ushort DecodeUInt16(XmlNode parentNode, string childName)
        {
            string xmlValue = parentNode[childName].InnerText.Trim();

            return System.Convert.ToUInt16(xmlValue, 16);
        }

        /// <summary>
        /// The names the FromXml factories use: the byte readers parse decimal like DecodeByte,
        /// the UInt16 reader parses hex like DecodeUInt16.
        /// </summary>
        internal static byte ReadXmlElementAsByte(XmlNode parentNode, string childName)
        {
            return DecodeByte(parentNode, childName);
        }

        internal static ushort ReadXmlElementAsUInt16(XmlNode parentNode, string childName)
        {
            return DecodeUInt16(parentNode, childName);
        }

        internal static byte GetValue(XmlNode parentNode, string childName)
        {
            return DecodeByte(parentNode, childName);
        }

        internal static byte GetByteValue(XmlNode parentNode, string childName)
        {
            return DecodeByte(parentNode, childName);
        }
    }
}
