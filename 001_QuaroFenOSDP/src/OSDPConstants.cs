namespace QuaroFen.OSDP
{
    public sealed class OSDPConstants
    {
        // Byte indices in IMessage header
        public const int MSG_INDEX_SOM = 0;
        public const int MSG_INDEX_ADDR = 1;
        public const int MSG_INDEX_LEN1 = 2;
        public const int MSG_INDEX_LEN2 = 3;
        public const int MSG_INDEX_CTRL = 4;
        //not available when packet scb present
        public const int MSG_INDEX_CMD = 5;
        //not available when packet scb present
        public const int MSG_INDEX_RPLY = 5;
        //not available when packet scb present
        public const int MSG_INDEX_DATA = 6;
        //only available when packet scb present
        public const int MSG_INDEX_SCBLEN = 5;
        //only available when packet scb present
        public const int MSG_INDEX_SCBTYPE = 6;
        /// <summary>
        /// In a secured frame the command or reply code sits at MSG_INDEX_CMD plus the SCB length
        /// byte, because that length counts its own byte and the type byte. For example, an SCB
        /// length of 3 puts the code at index 8.
        /// </summary>
        public const int MSG_INDEX_SCBDATA = 7;

        /// <summary>
        /// CTRL bits: the low two bits are the sequence number, bit 2 selects CRC-16 over the
        /// one-byte checksum, and bit 3 marks a security block.
        /// </summary>
        public const int SQN_MASK = 0x03;
        public const int SCB_PRESENT_MASK = 0x08;
        public const int CRC16_MASK = 0x04;

        /// <summary>
        /// SOM, address, two length bytes and CTRL; the payload begins at index 5.
        /// </summary>
        public const int HEADER_SIZE = 5;

        public const int ADDRESS_MASK = 0xff;

        /// <summary>
        /// Error codes carried in the data byte of a NAK reply. OSDPDecoder uses
        /// OSDP_ERR_FORMAT_OR_CHECKSUM to decide whether to roll back the MAC.
        /// </summary>
        public const int OSDP_ERR_CODE_NONE = 0x00;
        public const int OSDP_ERR_FORMAT_OR_CHECKSUM = 0x01;
        public const int OSDP_ERR_CMD_LEN = 0x02;
        public const int OSDP_ERR_UNKNOWN_CMD = 0x03;
        public const int OSDP_ERR_WRONG_SEQ_NUM = 0x04;
        public const int OSDP_ERR_SEC_PROCESSING_NOT_SUPPORTED = 0x05;
        public const int OSDP_ERR_SEC_CONDITIONS_NOT_SATISFIED = 0x06;
        public const int OSDP_ERR_PD_BUSY_PROCESSING = 0x07;
        public const int OSDP_ERR_UNDER_BRUTEFORCE_ATTACK = 0x08;
        public const int OSDP_ERR_UNABLE_TO_PROCESS_CMD_RECORD = 0x09;
        public const int OSDP_ERR_CARD_NOT_FOUND = 0x10;
        public const int OSDP_ERR_XMIT_FAILED_COMMUNICATION = 0x11;
        public const int OSDP_ERR_INTERNAL_ERROR = 0x12;
    }
}
