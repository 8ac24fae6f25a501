using System;
namespace QuaroFen.OSDP
{
    /// <summary>
    /// Available profiles as specified in OSDP Document [5.233.3]
    /// </summary>
    public enum OSDPProfile : byte
    {
        /// <summary>
        /// Byte-backed profile numbers. Each profile's own commands are in Profile0CommandCode and
        /// Profile1CommandCode.
        /// </summary>
        Profile_0 = 0,
        Profile_1 = 1
    }
    /// <summary>
    /// Commands supported
    /// </summary>
    public enum CommandCode : byte
    {
        /// <summary> Poll</summary>
        [System.ComponentModel.Description("Poll")]
        POLL = 0x60,
        /// <summary> Identification Report Command</summary>
        [System.ComponentModel.Description("Device Id Request")]
        ID_REPORT = 0x61,
        /// <summary> Device Capability Report Command</summary>
        [System.ComponentModel.Description("Device Capability")]
        PD_CAPABILITY = 0x62,
        /// <summary> Diagnostic Report Command</summary>
        [System.ComponentModel.Description("Diagnostic")]
        DIAGNOSTIC_FUNCTION = 0x63,
        /// <summary> Local Status Report Command</summary>
        [System.ComponentModel.Description("Local Status Request")]
        LOCAL_STATUS_REPORT = 0x64,
        /// <summary> Input Status Report Command</summary>
        [System.ComponentModel.Description("Input Status Request")]
        INPUT_STATUS_REPORT = 0x65,
        /// <summary> Output Status Report Command</summary>
        [System.ComponentModel.Description("Output Status Request")]
        OUTPUT_STATUS_REPORT = 0x66,
        /// <summary> Reader Status Report Command</summary>
        [System.ComponentModel.Description("Reader Status Request")]
        READER_STATUS_REPORT = 0x67,
        /// <summary> Output Control Command</summary>
        [System.ComponentModel.Description("Output Control")]
        OUTPUT_CONTROL = 0x68,
        /// <summary> Reader led control Command</summary>
        [System.ComponentModel.Description("Reader LED Control")]
        READER_LED_CONTROL = 0x69,
        /// <summary> Reader buzzer control Buzzer command</summary>
        [System.ComponentModel.Description("Reader Buzzer Control")]
        READER_BUZZER_CONTROL = 0x6A,
        /// <summary> Text output command</summary>
        [System.ComponentModel.Description("Text Output")]
        TEXT_OUTPUT = 0x6B,
        /// <summary>Deprecated: Transparent Mode Control command, replaced with Smart Card profile commands</summary>
        [System.ComponentModel.Description("Read Mode Control")]
        READMODE_CONTROL = 0x6C,
        /// <summary> Time and Data Set command</summary>
        [System.ComponentModel.Description("Time and Date")]
        TIME_DATE_SET = 0x6D,
        /// <summary>Communication configuration command</summary>
        [System.ComponentModel.Description("Communication Configuration")]
        COMMUNICATION_CFG = 0x6E,
        /// <summary>Data transmission command </summary>
        [System.ComponentModel.Description("Data Transfer")]
        DATA_TRANSFER = 0x6F,
        /// <summary>Deprecated: Transmit command </summary>
        [System.ComponentModel.Description("Transmit To Card")]
        TRANSMIT_TO_CARD = 0x70,
        /// <summary>Deprecated: Lcd_Prompt command replaced with Text output</summary>
        [System.ComponentModel.Description("Text Prompt")]
        PROMPT_SET = 0x71,
        /// <summary> Secure Pin Entry command</summary>
        [System.ComponentModel.Description("Secure Pin Entry")]
        SECURE_PIN_ENTRY = 0x72,
        /// <summary> Biometric scan request command</summary>
        [System.ComponentModel.Description("Biometric Scan")]
        BIO_READ = 0x73,
        /// <summary> Biometric match request command</summary>
        [System.ComponentModel.Description("Biometric Match")]
        BIO_MATCH = 0x74,
        /// <summary> Key set command</summary>
        [System.ComponentModel.Description("Key Set")]
        KEY_SET = 0x75,
        /// <summary>
        /// Challenge Command in SCP communication proves the required security capabilities
        /// </summary>
        [System.ComponentModel.Description("Challenge")]
        CHLNG = 0x76,
        /// <summary> Server Verifies the Command Message Authentication then Decrypts the data and then
        /// responds with a result that may or maynot be encrypted.</summary>
        [System.ComponentModel.Description("Server Encrypt")]
        SCRYPT = 0x77,
        /// <summary> request another round of comm between panel and PD</summary>
        [System.ComponentModel.Description("Message Continue")]
        MESSAGE_CONT = 0x79,
        /// <summary> Manufacturer specific command</summary>
        [System.ComponentModel.Description("Manufacturer Specific")]
        MANUFACTURER_SPECIFIC = 0x80,
        /// <summary> Secure Channel Establishment Complete</summary>
        [System.ComponentModel.Description("Server Encrypt Done")]
        SC_DONE = 0xA0,
        /// <summary> Extended Write Command</summary>
        [System.ComponentModel.Description("Extended Write")]
        EXTENDED_WRITE = 0xA1,
    }
    /// <summary>
    /// Response Codes
    /// </summary>
    public enum ReplyCode : byte
    {
        /// <summary> General Acknowledge Reply</summary>
        [System.ComponentModel.Description("General Acknowlege")]
        GENERAL_ACK = 0x40,
        /// <summary> Negative Acknowledge Reply</summary>
        [System.ComponentModel.Description("Negative Acknowledge")]
        NEG_ACK = 0x41,
        /// <summary> Report PD Identification Reply</summary>
        [System.ComponentModel.Description("Device Id Report")]
        DEVICE_ID_REPORT = 0x45,
        /// <summary> Device Capabilities Reply</summary>
        [System.ComponentModel.Description("Device Capabilities")]
        DEVICE_CAP_REPORT = 0x46,
        /// <summary> Local Status Report Reply</summary>
        [System.ComponentModel.Description("Local Status Report")]
        LOCAL_STATUS_REPORT = 0x48,
        /// <summary> Input Status Report Reply</summary>
        [System.ComponentModel.Description("Input Status Report")]
        INPUT_STATUS_REPORT = 0x49,
        /// <summary> Output Status Report Reply</summary>
        [System.ComponentModel.Description("Output Status Report")]
        OUTPUT_STATUS_REPORT = 0x4A,
        /// <summary> Reader Tamper Report Reply</summary>
        [System.ComponentModel.Description("Tamper Status Report")]
        TAMPER_STATUS_REPORT = 0x4B,
        /// <summary> ASCII card read Reply</summary>
        [System.ComponentModel.Description("Card Data Report")]
        CARD_DATA_REPORT = 0x50,
        /// <summary> ASCII keypad stroke read Reply</summary>
        [System.ComponentModel.Description("Keypad Data Report")]
        KEYPAD_DATA_REPORT = 0x53,
        /// <summary> Communication Configuration Reply</summary>
        [System.ComponentModel.Description("Communication Configuration Report")]
        COMMUNICATION_CFG_REPORT = 0x54,
        /// <summary> Biometric scan read Reply</summary>
        [System.ComponentModel.Description("Biometric Scan Report")]
        BIO_READ_REPORT = 0x57,
        /// <summary> Biometric match read Reply</summary>
        [System.ComponentModel.Description("Biometric Match Report")]
        BIO_MATCH_REPORT = 0x58,
        /// <summary> Manufacturer specific Reply</summary>
        [System.ComponentModel.Description("Manufacturer Specific")]
        MANUFACTURER_SPECIFIC = 0x90,
        /// <summary> Client Crypto response to Challenge</summary>
        [System.ComponentModel.Description("Client Encrypt")]
        CLIENT_CRYPT = 0x76,
        /// <summary> Clients's initial RMAC Value</summary>
        [System.ComponentModel.Description("RMAC I")]
        RMAC_I = 0x78,
        /// <summary> Message continue Busy</summary>
        [System.ComponentModel.Description("Device Busy")]
        BUSY = 0x79,
        /// <summary> Extended Read response</summary>
        [System.ComponentModel.Description("Extended Read")]
        EXTENDED_READ = 0xB1,
    }
    /// <summary>
    /// Internal status codes
    /// </summary>
    public enum OSDPStatus
    {
        /// <summary> CRCError</summary>
        [System.ComponentModel.Description("Response from reader has CRC Error")]
        CRCError,
        /// <summary>checksum Error</summary>
        [System.ComponentModel.Description("Response from reader has CheckSum Error")]
        CheckSumError,
        /// <summary>Device Busy</summary>
        [System.ComponentModel.Description("Response from reader is Busy")]
        Busy
    }
    /// <summary>
    /// Available Negative-Acknowledgement codes
    /// </summary>
    public enum NegativeAcknowledge : byte
    {
        /// <summary>
        /// Invalid CRC
        /// </summary> 
        [System.ComponentModel.Description("CheckSumError")]
        CheckSumError = 1,
        /// <summary>
        /// Message Shorter than expected
        /// </summary> 
        [System.ComponentModel.Description("CmdLenError")]
        CmdLenError = 2,
        /// <summary>
        /// Unknown Message type
        /// </summary> 
        [System.ComponentModel.Description("UnknownCmdError")]
        UnknownCmdError = 3,
        /// <summary>
        /// Message seq_
        /// </summary> 
        [System.ComponentModel.Description("WrongSQNError")]
        WrongSQNError = 4,
        /// <summary>
        /// Processing not supported
        /// </summary> 
        [System.ComponentModel.Description("ProcessingNotSupported")]
        ProcessingNotSupported = 5,
        /// <summary>
        /// Other conditions that makes it impossible to continue. Details in detail
        /// </summary>
        [System.ComponentModel.Description("ConditionsNotSatisfied")]
        ConditionsNotSatisfied = 6,
        /// <summary>
        /// Command has been accepted, but accessory PD is busy with other status
        /// </summary>
        [System.ComponentModel.Description("BusyProcessing")]
        BusyProcessing = 7,
        /// <summary>
        /// Communication is interrupted
        /// </summary>
        [System.ComponentModel.Description("UnderAttack")]
        UnderAttack = 8,
        //<summary> Card Is not present or not in range</summary>
        [System.ComponentModel.Description("CardNotFound")]
        CardNotFound = 0x10, //(Hex 10),
        //<summary> Transmission to the card failed</summary>
        [System.ComponentModel.Description("TransmitFailed")]
        TransmitFailed = 0x11,
        //<summary> Internal error</summary>
        [System.ComponentModel.Description("InternalError")]
        InternalError = 0x12,
    }
    /// <summary>
    /// type of a key used in either the protected or unprotected (plain text) mode
    /// </summary>
    public enum OsdpKeyType : byte
    {
        /// <summary>
        /// Only one key type is named. Any other byte cast to this enum stays an unnamed value.
        /// </summary>
        SEC_CHAN_BASE = 1,
    }
    /// <summary>
    /// format of data on the reader
    /// </summary>
    public enum FormatCode : byte
    {
        ///<summary>All unalayered formats are dealt by this format</summary>
        RAW_BIT_ARRAY = 0,
        ///<summary> standard wiegand format</summary>
        WIEGAND = 1,
        ///<summary> bit character magnetic format</summary>
        BIT_CHAR_MAG = 2,
        ///<summary> Fasc-n HMAC BIO FORMAT</summary>
        FASCN_HMAC = 3,
    }
    /// <summary>
    /// Status of A Device attached to RS-485 network
    /// </summary>
    public enum InputStatus : byte
    {
        /// <summary> the input is inactive</summary>
        Inactive = 0,
        /// <summary> the input is active</summary>
        Active = 1
    }
    /// <summary>
    /// Status of A Device attached to RS-485 network
    /// </summary>
    public enum OutputStatus : byte
    {
        /// <summary> the output is inactive</summary>
        Inactive = 0,
        /// <summary> the output is active</summary>
        Active = 1
    }
    /// <summary>
    /// Status of A Device attached to RS-485 network
    /// </summary>
    public enum ExternalReaderTamperStatus : byte
    {
        /// <summary> the tamper is insactive</summary>
        Normal = 0,
        /// <summary> the reader is not connected</summary>
        NotConnected = 1,
        /// <summary> the tamper is active</summary>
        Tamper = 2
    }
    /// <summary>
    /// Status of A Device attached to RS-485 network
    /// </summary>
    public enum TamperStatus : byte
    {
        /// <summary> the tamper is insactive</summary>
        Normal = 0,
        /// <summary> the tamper is active</summary>
        Tamper = 1
    }
    /// <summary>
    /// The values for the OUTPUT CONTROL COMMAND command
    /// </summary>
    public enum OutputControlCode : byte
    {
        /// <summary>No Operation</summary>
        nop = 0,
        /// <summary>CANCEL current control timer and Set the output to state = OFF</summary>
        permOffCancelTemp = 1,
        /// <summary>CANCEL current control timer and Set the output to state = ON</summary>
        permOnCancelTemp = 2,
        /// <summary>Set the output to state = OFF and resume into current control timer state</summary>
        permOffKeepTemp = 3,
        /// <summary>Set the output to state = ON and resume into current control timer state</summary>
        permOnKeepTemp = 4,
        /// <summary>Set the output to state = ON for control timer count second</summary>
        tempOn = 5,
    }
    /// <summary>
    /// LED color new value or off
    /// </summary>
    public enum LEDColor : byte
    {
        /// <summary>LED is off</summary>
        BLACK = 0,
        /// <summary>V color</summary>
        RED = 1,
        /// <summary>V color</summary>
        GREEN = 2,
        /// <summary>V color</summary>
        AMBER = 3,
        /// <summary>V color</summary>
        BLUE = 4
    }
    /// <summary>
    /// The values for the Led Control command
    /// </summary>
    public enum TemporaryLEDCommandCode : byte
    {
        /// <summary>
        /// Zero is Nop in both LED code enums, so a zeroed payload byte decodes as no operation.
        /// </summary>
        Nop = 0,
        Cancel = 1,
        Set = 2
    }
    /// <summary>
    /// The values for the Led Control command
    /// </summary>
    public enum PermLEDCommandCode : byte
    {
        /// <summary>
        /// Here 1 means Set, while in TemporaryLEDCommandCode 1 means Cancel. The two enums cannot
        /// be swapped by value.
        /// </summary>
        Nop = 0,
        Set = 1,
    }
    /// <summary>
    /// The value for the tone feature with the Buzzer control command
    /// </summary>
    public enum Tone : byte
    {
        //<summary> No Tone</summary>
        None = 0,
        //<summary> Off Tone</summary>
        Off = 1,
        //<summary> Default Tone</summary>
        Default = 2,
        //<summary> Tone length and frequecy will be customized</summary>
        Custom = 3
    }
    /// <summary>
    /// Bio Type as defined in the Fascn specification
    /// </summary>
    public enum BioType : byte
    {
        /// <summary>
        /// Values run without gaps from 0x00 to 0x11, and a zeroed byte decodes as NotSpecified.
        /// </summary>
        NotSpecified = 0x00,
        RightThumb = 0x01,
        RightIndex = 0x02,
        RightMiddle = 0x03,
        RightRing = 0x04,
        RightLittle = 0x05,
        LeftThumb = 0x06,
        LeftIndex = 0x07,
        LeftMiddle = 0x08,
        LeftRing = 0x09,
        LeftLittle = 0x0a,
        RightIris = 0x0b,
        RightRetina = 0x0c,
        LeftIris = 0x0d,
        LeftRetina = 0x0e,
        FullFace = 0x0f,
        RightHand = 0x10,
        LeftHand = 0x11
    }
    /// <summary>
    /// Bio Format as defined in the Fascn specification
    /// </summary>
    public enum BioFormat : byte
    {
        /// <summary>
        /// Zero decodes as NotSpecified, as in BioType.
        /// </summary>
        NotSpecified = 0,
        RawPGM = 1,
        ANSI378 = 2
    }
    /// <summary>
    /// Format codes for LCD_TEXT message
    /// </summary>
    public enum TextCommand : byte
    {
        /// <summary>
        /// No member is 0, so the zero left in byte 1 by the parameterless TextOutputCommand
        /// constructor is not a named TextCommand.
        /// </summary>
        PermanentTextNoWrap = 1,
        PermanentTextAutoWrap = 2,
        TempTextNoWrap = 3,
        TempTextAutoWrap = 4
    }

    /// <summary>
    /// Reader Mode
    /// </summary>
    public enum ReaderMode : byte
    {
        /// <summary>
        /// ReaderModeControlCommand writes this straight into byte 1. Normal is 0, which is the
        /// value in a fresh payload.
        /// </summary>
        Normal = 0,
        Transparent = 1
    }
    /// <summary>
    /// Zero is Normal, so a zeroed byte reports no power failure.
    /// </summary>
    public enum PowerStatus : byte
    {
        Normal = 0,
        Failure = 1,
    }

    /// <summary>
    /// Commands of profile 0
    /// </summary>
    public enum Profile0CommandCode : byte
    {
        /// <summary>
        /// Numbering starts at 1 within each profile, and codes of different profiles overlap.
        /// CMD_XMIT is also 1, so the profile must be known to read a code.
        /// </summary>
        CMD_GET_CURRENT_PROFILE = 1,
        CMD_SET_CURRENT_PROFILE = 2,
    }
    /// <summary>
    /// Commands of profile 1
    /// </summary>
    public enum Profile1CommandCode : byte
    {
        /// <summary>
        /// CMD_SCDONE is a profile command with value 2, separate from CommandCode.SC_DONE.
        /// </summary>
        CMD_XMIT = 1,
        CMD_SCDONE = 2,
        CMD_SPE = 3,
    }
    /// <summary>
    /// Replies of profile 1
    /// </summary>
    public enum Profile1ReplyCode : byte
    {
        /// <summary>
        /// Replies start at 0 with the error reply, so a zero code decodes as REPLY_PR01ERROR.
        /// </summary>
        REPLY_PR01ERROR = 0,
        REPLY_PR01PRES = 1,
        REPLY_PR01SCREP = 2,
        REPLY_PR01SPER = 3,
    }

    /// <summary>
    /// SCBK_D is 0 and SCBK is 1.
    /// </summary>
    public enum SCBK_TYPE : byte
    {
        SCBK_D = 0,
        SCBK = 1,
    }

    /// <summary>
    /// None is 0, and the named types run from 0x11 to 0x18 with no gap. ServerCryptCommand sets
    /// SCS_13.
    /// </summary>
    public enum SecurityBlockType : byte
    {
        None = 0,
        SCS_11 = 0x11,
        SCS_12 = 0x12,
        SCS_13 = 0x13,
        SCS_14 = 0x14,
        SCS_15 = 0x15,
        SCS_16 = 0x16,
        SCS_17 = 0x17,
        SCS_18 = 0x18,
    }
    /// <summary>
    /// These compliance enums are int-backed and start at None = 0, so a default value means no
    /// support.
    /// </summary>
    public enum CommSecurityCompliance
    {
        None = 0,
        AES128 = 1,
    }
    public enum CommSecurityKeyExchange
    {
        None = 0,
        Default = 1,
    }
    public enum ContactStatusCompliance
    {
        None = 0,
        Default = 1,
        Configurable = 2,
        Supervised = 3,
        Custom = 4,
    }
    public enum OutputControlCompliance
    {
        None = 0,
        Default = 1,
        Configurable = 2,
        Timeable = 3,
        Custom = 4,
    }
    public enum CardFormatCompliance
    {
        None = 0,
        ArrayOfBits = 1,
        ArrayOfBCD = 2,
        Custom = 3,
    }
    public enum AudibleOutputCompliance
    {
        None = 0,
        OnOff = 1,
        Timed = 2,
    }
    public enum LEDControlCompliance
    {
        None = 0,
        OnOff = 1,
        Timed = 2,
        TimedBiColor = 3,
        TimedTriColor = 4
    }
    public enum SmartCardCompliance
    {
        None = 0,
        TransparentMode = 1,
    }
    /// <summary>
    /// Here 0 is Checksum rather than None, so a default value claims checksum mode.
    /// </summary>
    public enum CRCCompliance
    {
        Checksum = 0,
        CRC = 1
    }
    /// <summary>
    /// Value 9 marks End, and 2 through 8 have no name.
    /// </summary>
    public enum DataBlockType
    {
        Start = 0,
        Indexed = 1,
        End = 9
    }
    /// <summary>
    /// Function codes of the device capabilities
    /// </summary>
    public enum FunctionCode
    {
        /// <summary>
        /// Function codes run from 1 to 0xC with no gap. There is no 0.
        /// </summary>
        ContactStatusMonitoring = 1,
        OutputControl = 2,
        CardDataFormat = 3,
        LEDControl = 4,
        AudibleOutput = 5,
        TextOutput = 6,
        TimeKeeping = 7,
        CRCSupport = 8,
        CommSecurity = 9,
        ReceiveBuffer = 0xA,
        LargestCombinedMessage = 0xB,
        SmartCardSupport = 0xC,
    }
    /// <summary>
    /// Passed to OSDPMessageAttribute on each message class. Deprecated replaces Command for
    /// retired commands such as SCDoneCommand.
    /// </summary>
    public enum OSDPMessageType
    {
        /// <summary>
        /// There are no explicit values, so declaration order fixes Command = 0, Reply = 1 and
        /// Deprecated = 2. Reordering the members changes them.
        /// </summary>
        Command,
        Reply,
        Deprecated
    }
}
