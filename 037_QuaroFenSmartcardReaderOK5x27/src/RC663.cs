/*
 * Drives an RC663 contactless front end inside a PC/SC reader by sending hex-string frames through
 * an IOK5x27Connector and checking each reply for the ISO 7816 success status 9000. Register reads
 * and writes, FIFO transfers and raw escape frames are the building blocks; SetProtocol,
 * TurnField, Sleep, RegisterTimeout and ApplyFrameSettings build register batches on top of them.
 * The first write to any register records that register's earlier value in
 * FirstInitialValuesOfUsedRegisters. Dispose writes those values back, can switch the field off,
 * and then leaves the ICAO test mode that the constructor entered. The static members filter PC/SC
 * readers by a name prefix and try to open them as RC663 instances, answering false or null when
 * that fails.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.PCSC;
using QuaroFen;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
    public partial class RC663 : RF_IReader, IDisposable
    {
        #region Reader Commands

        #region Commands


        /// <summary>
        /// Poll codes that SetProtocol sends as the last byte of the escape frame "FF680C0501" plus
        /// the code in two hex digits; POLL_ISO14443A (0x02), for example, gives "FF680C050102".
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Should not be changed as of Datasheet Smartcard Component RC663")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames", Justification = "Should not be changed as of Datasheet Smartcard Component RC663")]
        enum OKProtocol : byte
        {
            POLL_NONE = 0x00,
            POLL_ISO15693 = 0x01,
            POLL_ISO14443A = 0x02,
            POLL_ISO14443B = 0x03,
            POLL_PICO15693 = 0x04,
            POLL_PICO14443B = 0x05,
            POLL_FELICA_OCTO_C = 0x06,
            POLL_FELICA_OCTO_NON_C = 0x07,
            POLL_FELICA_EASY_LINK = 0x08,
            POLL_PROX = 0x09,
            POLL_CALYPSO_B = 0x0A
        }

        /// <summary>
        /// Maps the generic protocol to a poll code. Both ISO_14443A variants collapse to
        /// POLL_ISO14443A. Every unlisted value throws NotSupportedException, so POLL_PROX and
        /// POLL_CALYPSO_B are never returned from here.
        /// </summary>
        private static OKProtocol MapRFProtocolToOKProtocol(RF_Protocol protocol)
        {
            switch (protocol)
            {
                case RF_Protocol.None:
                    return OKProtocol.POLL_NONE;

                case RF_Protocol.ISO_15693:
                    return OKProtocol.POLL_ISO15693;

                case RF_Protocol.ISO_14443A:
                case RF_Protocol.ISO_14443A_MIFARE:
                    return OKProtocol.POLL_ISO14443A;

                case RF_Protocol.ISO_14443B:
                    return OKProtocol.POLL_ISO14443B;

                case RF_Protocol.PICOPASS_15693:
                    return OKProtocol.POLL_PICO15693;

                case RF_Protocol.PICOPASS_14443B:
                    return OKProtocol.POLL_PICO14443B;

                case RF_Protocol.FELICA_OCTO_C:
                    return OKProtocol.POLL_FELICA_OCTO_C;

                // Not sure what the differences are between the following two!
                case RF_Protocol.FELICA_OCTO_NON_C:
                    return OKProtocol.POLL_FELICA_OCTO_NON_C;

                case RF_Protocol.FELICA_EASY_LINK:
                    return OKProtocol.POLL_FELICA_EASY_LINK;

                default: throw new NotSupportedException("Passed protocol is not supported currently");
            }
        }
        #endregion

        #region Definitions
        /* First byte - RxControl1 - CmdStartTransceive*/
        private const byte RC663_BIT_TSTOP_RX = 0x80;
        /// <summary>
        /// Timer control bits that RegisterTimeout combines. T0Control gets 0x80|0x10|0x08|0x00 =
        /// 0x98 and T1Control gets 0x80|0x10|0x02 = 0x92, so both timers share the same start and
        /// stop conditions.
        /// </summary>
        private const byte RC663_BIT_TAUTORESTARTED = 0x08;
        private const byte RC663_BIT_TSTART_TX = 0x10;
        private const byte RC663_BIT_TSTART_LFO = 0x20;

        /* Second byte - RxControl2 - CmdStartTransceive*/
        private const byte RC663_VALUE_TCLK_1356_MHZ = 0x00;
        private const byte RC663_VALUE_TCLK_212_KHZ = 0x01;

        /// <summary>
        /// The clock-source values repeat (0x02, 0x03) across T0, T1 and T2, so their meaning
        /// depends on which timer's control register receives them; 0x02 written to T1Control
        /// selects T0 as the clock, per the RC663_VALUE_T1CLK_T0 name used in RegisterTimeout.
        /// </summary>
        private const byte RC663_VALUE_T0CLK_T2 = 0x02;
        private const byte RC663_VALUE_T0CLK_T1 = 0x03;

        private const byte RC663_VALUE_T1CLK_T0 = 0x02;
        private const byte RC663_VALUE_T1CLK_T2 = 0x03;

        private const byte RC663_VALUE_T2CLK_T0 = 0x02;
        private const byte RC663_VALUE_T2CLK_T1 = 0x03;

        private const byte RC663_VALUE_DRIVERSEL_LOW = 0x00;
        private const byte RC663_VALUE_DRIVERSEL_TXENV = 0x01;
        private const byte RC663_VALUE_DRIVERSEL_SIGIN = 0x02;

        /* Third byte - RxControl3 - CmdStartTransceive*/
        private const byte RC663_MASK_RESIDUAL_CARRIER = 0x0F;

        private const byte RC663_VALUE_iLOAD_65mA = 0x04;
        private const byte RC663_VALUE_iLOAD_81mA = 0x05;
        private const byte RC663_VALUE_iLOAD_98mA = 0x06;
        private const byte RC663_VALUE_iLOAD_114mA = 0x07;
        private const byte RC663_VALUE_iLOAD_130mA = 0x08;
        private const byte RC663_VALUE_iLOAD_146mA = 0x09;
        private const byte RC663_VALUE_iLOAD_163mA = 0x0A;

        /* Forth byte - TxDataNum - CmdStartTransceive*/
        private const byte RC663_VALUE_TxLastBits0 = 0x00;
        private const byte RC663_VALUE_TxLastBits1 = 0x01;
        private const byte RC663_VALUE_TxLastBits2 = 0x02;
        private const byte RC663_VALUE_TxLastBits3 = 0x03;
        private const byte RC663_VALUE_TxLastBits4 = 0x04;
        private const byte RC663_VALUE_TxLastBits5 = 0x05;
        private const byte RC663_VALUE_TxLastBits6 = 0x06;
        /// <summary>
        /// ApplyFrameSettings uses RC663_VALUE_TxLastBits7 (0x07) as a three-bit mask rather than
        /// as a value; numRxTxBits 0x35, for example, puts 5 into the low bits of TxDataNum.
        /// </summary>
        private const byte RC663_VALUE_TxLastBits7 = 0x07;

        private const byte RC663_BIT_DATAen = 0x08;
        private const byte RC663_BIT_KEEPBITGRID = 0x10;


        /* Byte - RxSOFD - GetSOF*/
        private const byte RC663_RXSOFD_RESET_DEFAULT = 0x00;
        private const byte RC663_RXSOFD_SOF_EN_BIT = 0x20;
        private const byte RC663_RXSOFD_SOF_DETECTED_BIT = 0x10;
        private const byte RC663_RXSOFD_SUBC_EN_BIT = 0x04;
        private const byte RC663_RXSOFD_SUBC_DETECTED_BIT = 0x02;
        private const byte RC663_RXSOFD_SUBC_PRESENT_BIT = 0x01;

        /* Definitions about IRQ0-Register*/
        private const byte RC663_BIT_RxSOFIRQ = 0x01;
        /// <summary>
        /// IRQ0 flag bits. ExecuteCommand ORs the seven lower flags together,
        /// 0x01|0x02|0x04|0x08|0x10|0x20|0x40 = 0x7F, which matches RC663_BITS_IRQ_SET_CLEAR_ALL
        /// and leaves the top bit zero.
        /// </summary>
        private const byte RC663_BIT_ErrIRQ = 0x02;
        private const byte RC663_BIT_RxIRQ = 0x04;
        private const byte RC663_BIT_TxIRQ = 0x08;
        private const byte RC663_BIT_IdleIRQ = 0x10;
        private const byte RC663_BIT_LoAlertIRQ = 0x20;
        private const byte RC663_BIT_HiAlertIRQ = 0x40;
        private const byte RC663_BITS_IRQ_SET = 0x80;

        private const byte RC663_BITS_IRQ_SET_CLEAR_ALL = 0x7F; // all bits except set/clear

        /* ParityTxStop-Register bits*/
        private const byte RC663_BIT_TxWaitStart = 0x80;
        private const byte RC663_BIT_TxWaitETU05DBFreq = 0x40;

        /* ParityTxStop-Register bits positions*/
        private const byte RC663_BITN_TxWaitStart = 0x07;
        /// <summary>
        /// The BITN constants are bit positions for the matching BIT masks: 1 &lt;&lt;
        /// RC663_BITN_TxWaitStart (7) = 0x80 = RC663_BIT_TxWaitStart.
        /// </summary>
        private const byte RC663_BITN_TxWaitETU05DBFreq = 0x06;

        /* Tx Stop Bit*/
        private const byte RC663_VALUE_TxStopBitNo = 0x00;
        private const byte RC663_VALUE_TxStopBitPlus0EGT = 0x01;
        private const byte RC663_VALUE_TxStopBitPlus1EGT = 0x02;
        private const byte RC663_VALUE_TxStopBitPlus2EGT = 0x03;
        private const byte RC663_VALUE_TxStopBitPlus3EGT = 0x04;
        private const byte RC663_VALUE_TxStopBitPlus4EGT = 0x05;
        private const byte RC663_VALUE_TxStopBitPlus5EGT = 0x06;
        private const byte RC663_VALUE_TxStopBitPlus6EGT = 0x07;

        /* RxParrotySettings-Register*/
        private const byte RC663_BIT_TxParityEn = 0x80;
        private const byte RC663_BIT_RxParityEn = 0x40;

        private const byte RC663_BITN_TxParityEn = 0x07;
        private const byte RC663_BITN_RxParityEn = 0x06;

        private const byte RC663_VALUE_StopSymNo = 0x00;
        /// <summary>
        /// Stop and start symbol fields sit in bits 2-3 and 0-1 and are ORed into TxFrameCon. ISO
        /// 15693 in SetProtocol uses StopSym3|StartSym2 = 0x0C|0x03 = 0x0F, and ISO 14443B uses
        /// StopSym1|StartSym1 = 0x06.
        /// </summary>
        private const byte RC663_VALUE_StopSym1 = 0x04;
        private const byte RC663_VALUE_StopSym2 = 0x08;
        private const byte RC663_VALUE_StopSym3 = 0x0C;

        private const byte RC663_VALUE_StartSymNo = 0x00;
        private const byte RC663_VALUE_StartSym0 = 0x01;
        private const byte RC663_VALUE_StartSym1 = 0x02;
        private const byte RC663_VALUE_StartSym2 = 0x03;

        /* RxWait-Register*/
        private const byte RC663_BIT_RxWAIT05DBFreq = 0x80;
        private const byte RC663_BIT_RxWAIT16Fc = 0x00;

        /* FiFoControl-Register*/
        private const byte RC663_BIT_FiFoSize_512 = 0x00;
        /// <summary>
        /// LoadProtocol writes FiFoSize_255|FiFoFlush = 0x90 to FIFOControl, so the FIFO is emptied
        /// before the two protocol bytes go in.
        /// </summary>
        private const byte RC663_BIT_FiFoSize_255 = 0x80;

        private const byte RC663_BIT_HiAlert = 0x40;
        private const byte RC663_BIT_LoAlert = 0x20;
        private const byte RC663_BIT_FiFoFlush = 0x10;
        private const byte RC663_BIT_WaterLevelBit8 = 0x04;
        private const byte RC663_MASK_FiFoLength_Bits98 = 0x03;

        private const byte RC663_BITN_FLUSH_FIFO = 0x04;

        /* RxBitCtrl-Register*/
        private const byte RC663_BIT_ISO14443BEOFExpected = 0x20;
        private const byte RC663_BIT_ISO14443BEGTCheck = 0x10;

        /* RxBitPhase-Register*/

        private const byte RC663_VALUE_RxBAUDRATE26 = 0x02;
        private const byte RC663_VALUE_RxBAUDRATE52 = 0x03;
        private const byte RC663_VALUE_RxBAUDRATE106 = 0x04;
        private const byte RC663_VALUE_RxBAUDRATE212 = 0x05;
        private const byte RC663_VALUE_RxBAUDRATE424 = 0x06;
        private const byte RC663_VALUE_RxBAUDRATE848 = 0x07;

        /* RxThreshold-Register*/

        private const byte RC663_BIT_EMDSub = 0x08;

        /* Coder-Register*/
        private const byte RC663_BIT_PreFilter = 0x20;
        private const byte RC663_BIT_RectFilter = 0x10;

        private const byte RC663_BIT_SyncHigh = 0x08;
        private const byte RC663_BIT_CorrInv = 0x04;
        private const byte RC663_BIT_FSK = 0x02;
        private const byte RC663_BIT_BPSK = 0x01;

        /* Coder-Register*/
        private const byte RC663_BITN_PreFilter = 0x05;
        private const byte RC663_BITN_RectFilter = 0x04;

        private const byte RC663_BITN_SyncHigh = 0x03;
        private const byte RC663_BITN_CorrInv = 0x02;
        private const byte RC663_BITN_FSK = 0x01;
        private const byte RC663_BITN_BPSK = 0x00;

        /* RxControl-Register*/
        private const byte RC663_BIT_RxStopOnInvPar = 0x20;
        private const byte RC663_BIT_RxStopOnLength = 0x10;
        private const byte RC663_BIT_RxMSBFirst = 0x08;
        private const byte RC663_BIT_RxStopBitEn = 0x04;
        private const byte RC663_BIT_RxParityODD = 0x02;
        private const byte RC663_BIT_RxParityEVEN = 0x00;

        /* RC663_RXCTRL_REG*/
        private const byte RC663_BITN_RxStopOnInvPar = 0x05;
        private const byte RC663_BITN_RxStopOnLength = 0x04;
        private const byte RC663_BITN_RxMSBFirst = 0x03;
        private const byte RC663_BITN_RxStopBitEn = 0x02;
        private const byte RC663_BITN_RxParityODD = 0x01;

        /* Decoder Control Register */

        private const byte RC663_VALUE_DCode_1OUTOF4 = 0x80;
        private const byte RC663_VALUE_DCode_1OUTOF256SLI = 0x90;
        private const byte RC663_VALUE_DCode_1OUTOF256IC1 = 0xA0;

        private const byte RC663_VALUE_DBFreq26kHz = 0x02;
        private const byte RC663_VALUE_DBFreq53kHz = 0x03;
        private const byte RC663_VALUE_DBFreq106kHz = 0x04;
        private const byte RC663_VALUE_DBFreq212kHz = 0x05;
        private const byte RC663_VALUE_DBFreq424kHz = 0x06;
        private const byte RC663_VALUE_DBFreq848kHz = 0x07;

        /* TxDriverSett-Register*/
        private const byte RC663_BIT_RFON = 0x04;
        private const byte RC663_BIT_TPUSHON = 0x02;
        private const byte RC663_BIT_TPULLON = 0x01;

        /* TxMode-Register*/
        private const byte RC663_VALUE_TxClkMode_10ASK = 0x07;
        private const byte RC663_VALUE_TxClkMode_PullTo0 = 0x01;
        private const byte RC663_VALUE_TxClkMode_PullTo1 = 0x02;

        private const byte RC663_BIT_TxEN = 0x08;
        private const byte RC663_BITN_TxEN = 0x03;

        private const byte RC663_BIT_Tx2INV = 0x80;
        private const byte RC663_BIT_Tx1INV = 0x40;

        // RC663_TXMODE_REG - Reset value is 0x86.
        #region TX_MODE_TxClkMode
        private const byte RC663_TXMODE_RESET_DEFAULT = 0x86;
        private const byte RC663_TXMODE_TXCLKMODE_MASK = 0x07;
        private const byte RC663_TXMODE_TXCLKMODE_HIZ = 0x00;
        private const byte RC663_TXMODE_TXCLKMODE_LOW = 0x01;
        private const byte RC663_TXMODE_TXCLKMODE_HIGH = 0x02;
        private const byte RC663_TXMODE_TXCLKMODE_LOW_SIDE_OFF = 0x06;
        private const byte RC663_TXMODE_TXCLKMODE_HIGH_SIDE_OFF = 0x05;
        private const byte RC663_TXMODE_TXCLKMODE_PUSH_PULL_10PERCENT = 0x07;
        #endregion
        #region TX_MODE_TxEn
        private const byte RC663_TXMODE_TXEN_BIT = 0x08;
        #endregion
        #region TX_MODE_Tx1Inv_Tx2Inv
        private const byte RC663_TXMODE_TX1INV_BIT = 0x40;
        private const byte RC663_TXMODE_TX2INV_BIT = 0x80;
        #endregion

        /* T0ReloadHi Register */
        private const byte RC663_BIT_Sym10SCFreq848 = 0x08;

        /* T0ReloadLo Register */

        private const byte RC663_VALUE_Sym10BitFreq26kHz = 0x02;
        private const byte RC663_VALUE_Sym10BitFreq53kHz = 0x03;
        private const byte RC663_VALUE_Sym10BitFreq106kHz = 0x04;
        private const byte RC663_VALUE_Sym10BitFreq212kHz = 0x05;
        private const byte RC663_VALUE_Sym10BitFreq424kHz = 0x06;
        private const byte RC663_VALUE_Sym10BitFreq848kHz = 0x07;

        /* TxSym10Mod1 Register */
        private const byte RC663_BIT_Sym32SCFreq848 = 0x80;

        private const byte RC663_VALUE_Sym32BitFreq26kHz = 0x20;
        private const byte RC663_VALUE_Sym32BitFreq53kHz = 0x30;
        private const byte RC663_VALUE_Sym32BitFreq106kHz = 0x40;
        private const byte RC663_VALUE_Sym32BitFreq212kHz = 0x50;
        private const byte RC663_VALUE_Sym32BitFreq424kHz = 0x60;
        private const byte RC663_VALUE_Sym32BitFreq848kHz = 0x70;


        #region RFContextBitsDefinitions
        /// <summary>
        /// numRxTxBits packs the receive bit count into bits 4-6 (0x70) and the transmit last-bit
        /// count into bits 0-2 (0x07); 0x77 covers both fields.
        /// </summary>
        private const byte RFCONTEXT_RX_BITS_MASK = 0x70;
        private const byte RFCONTEXT_TX_BITS_MASK = 0x07;
        private const byte RFCONTEXT_RXTX_BITS_MASK = 0x77;
        #endregion

        #region Command
        private const byte RC663_VALUE_CMDIdle = 0x00;
        private const byte RC663_VALUE_CMDTransceive = 0x07;
        private const byte RC663_VALUE_CMDReadE2 = 0x0A;
        private const byte RC663_VALUE_CMDLoadProtocol = 0x0D;

        #endregion
        private const byte RC663_BIT_Timer0IRQ = 0x01;
        private const byte RC663_BIT_Timer1IRQ = 0x02;
        private const byte RC663_BIT_Timer2IRQ = 0x04;
        private const byte RC663_BIT_Timer3IRQ = 0x08;
        private const byte RC663_BIT_Timer4IRQ = 0x10;
        private const byte RC663_BIT_LPCDIRQ = 0x20;
        private const byte RC663_BIT_GlobalIRQ = 0x40;
        private const byte RC663_BIT_Set_Clear_bar = 0x80;

        #region power mode
        /// <summary>
        /// Sleep writes these power-save values into the Command register. The wake loop tests both
        /// top bits through the 0xC0 mask, so it keeps going while either the standby or the
        /// modem-off bit reads back set.
        /// </summary>
        private const byte CLRC663_POWER_SAVE_MODE_NONE = 0x00;
        private const byte CLRC663_POWER_SAVE_MODE_MODEM_OFF = 0x40;
        private const byte CLRC663_POWER_SAVE_MODE_STANDBY = 0x80;
        private const byte CLRC663_POWER_SAVE_MODE_COMPLETE = 0xC0;
        #endregion
        /// <summary>
        /// Preset, CRC width, invert and enable bits are ORed into one byte for TxCrcPreset and
        /// RxCrcPreset. ISO 15693 in SetProtocol gives 0x70|0x08|0x02|0x01 = 0x7B, while ISO 14443A
        /// gives 0x18 with the enable bit left to ApplyFrameSettings.
        /// </summary>
        private const byte RC663_VALUE_TxPreset_6363 = 0x10;
        private const byte RC663_VALUE_TxPreset_FFFF = 0x70;
        private const byte RC663_VALUE_TxPreset_user = 0x60;

        private const byte RC663_VALUE_TxCRC16 = 0x08;
        private const byte RC663_VALUE_TxCRC8 = 0x04;

        private const byte RC663_BIT_TxCRCInvert = 0x02;
        private const byte RC663_BIT_TxCRCEn = 0x01;

        private const byte RC663_BITN_TxCRCInvert = 0x01;
        private const byte RC663_BITN_TxCRCEn = 0x00;

        private const byte RC663_VALUE_RxPreset_6363 = 0x10;
        private const byte RC663_VALUE_RxPreset_FFFF = 0x70;
        private const byte RC663_VALUE_RxPreset_user = 0x60;

        private const byte RC663_VALUE_RxCRC16 = 0x08;
        private const byte RC663_VALUE_RxCRC8 = 0x04;

        private const byte RC663_BIT_RxCRCInvert = 0x02;
        private const byte RC663_BIT_RxCRCEn = 0x01;

        private const byte RC663_BITN_RxCRCInvert = 0x01;
        private const byte RC663_BITN_RxCRCEn = 0x00;

        private const byte RC663_BIT_ETU05DBFreq = 0x80;

        /// <summary>
        /// TurnField keeps every bit except 0x08. With a read-back of the reset value 0x86,
        /// switching on gives (0x86 &amp; 0xF7) | 0x08 = 0x8E, and switching off gives 0x86.
        /// </summary>
        private const byte RC663_RF_FIELD_MASK = 0xF7;
        private const byte RC663_RF_FIELD_ON = 0x08;
        private const byte RC663_RF_FIELD_OFF = 0x00;

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// Every register, FIFO, escape and ICAO frame in this class goes out through this
        /// connector's Transmit as an uppercase hex string.
        /// </summary>
        private IOK5x27Connector connector;
        /// <summary>
        /// Set only at the end of a Dispose that completed; it makes later calls, including the one
        /// from the finalizer, do nothing.
        /// </summary>
        private bool m_disposed;
        private bool m_rfFieldOffOnDispose;
        #endregion

        #region Properties

        /// <summary>
        /// Decides whether Dispose calls SetProtocol(RF_Protocol.None) after restoring registers.
        /// The constructor and both factory paths leave it false.
        /// </summary>
        public bool RfFieldOffOnDispose
        {
            get { return m_rfFieldOffOnDispose; }
            set { m_rfFieldOffOnDispose = value; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Chains to the main constructor with optimize false. ReaderName stays empty on this path
        /// because only the PC/SC constructor sets readerName.
        /// </summary>
        public RC663(IOK5x27Connector connector) : this(connector, false)
        {
        }

        public RC663(PCSC.PCSC pcsc) : this(pcsc, false)
        {
        }

        /// <summary>
        /// Wraps the PC/SC handle in a PCSCConnector and, once the main constructor has returned,
        /// copies the handle's reader name for ReaderName.
        /// </summary>
        public RC663(PCSC.PCSC pcsc, bool optimize) : this(new PCSCConnector(pcsc), optimize)
        {
            readerName = pcsc.ReaderName;
        }

        private string readerName = "";

        /// <summary>
        /// Holds the value each register had before this instance first wrote it. Later writes
        /// never overwrite an entry, so Dispose restores the state seen at first use, not the state
        /// just before disposal.
        /// </summary>
        private Dictionary<RC663Register, byte> FirstInitialValuesOfUsedRegisters = null;

        /// <summary>
        /// Enters ICAO test mode before the dictionary exists. If that frame fails, the constructor
        /// throws while the dictionary is still null, and the null check in Dispose then makes the
        /// finalizer skip all register work.
        /// </summary>
        public RC663(IOK5x27Connector connector, bool optimize)
        {
            log.Info("Create RC663 instance for reader");

            this.connector = connector;
            RfFieldOffOnDispose = false;
            TurnOnICAOMode(true);
            FirstInitialValuesOfUsedRegisters = new Dictionary<RC663Register, byte>();
        }

        #endregion

        #region Reader

        /// <summary>
        /// Sends "FF9A04" followed by 00 to switch the mode on or 01 to switch it off; note that
        /// the mapping is inverted. Any reply other than 9000 throws, which the constructor lets
        /// escape.
        /// </summary>
        private void TurnOnICAOMode(bool on)
        {
            log.InfoFormat("Turn ICAO test mode {0}", on);
            string value = on ? "00" : "01";
            string result = connector.Transmit("FF9A04" + value);
            if (result != "9000")
                throw new Exception("Problem with turning test mode ON or OFF");
        }

        /// <summary>
        /// Restores recorded registers first, then optionally turns off the field, then leaves ICAO
        /// mode. The field-off write goes through WriteRegister after the restore, so it is not
        /// undone. An exception in the restore or in the ICAO frame propagates and leaves
        /// m_disposed false.
        /// </summary>
        public void Dispose()
        {
            if (!m_disposed && FirstInitialValuesOfUsedRegisters != null)
            { 
                #region Load registers to initial states
                LoadRegisters(FirstInitialValuesOfUsedRegisters);
                #endregion

                #region RFOff
                // SetProtocol(None) only reads TxMod and clears its field bit; any failure there
                // is swallowed, so the ICAO frame is still sent.
                if (RfFieldOffOnDispose)
                {
                    // turn off RF field...
                    try
                    {
                        SetProtocol(RF_Protocol.None);
                    }
                    catch { }
                }
                #endregion
                TurnOnICAOMode(false);
                m_disposed = true;
            }
        }

        /// <summary>
        /// Before the first write to a register, reads its current value over a separate round trip
        /// so Dispose can put it back. The write itself uses the same frame layout as
        /// WriteRegisters, with a length byte of 02 for a single address/value pair.
        /// </summary>
        private void WriteRegister(RC663Register register, byte data)
        {
            // Try to fing the first value of writing register
            // if there is no information about register first value - read
            // value and write to dictionary
            byte dontcare;
            if (!FirstInitialValuesOfUsedRegisters.TryGetValue(register, out dontcare))
            {
                FirstInitialValuesOfUsedRegisters.Add(register, ReadRegister(register));
            }

            // Write value finally
            string response = connector.Transmit("FF680C0002" + ((byte)register).ToString("X2") + data.ToString("X2"));
            if (response != "9000")
                throw new Exception("Write Register command failed");
        }

        /// <summary>
        /// Builds one frame from "FF680C00", a byte count of two per register, and address/value
        /// pairs in the dictionary's enumeration order. Three registers, for example, give a count
        /// of 06 followed by six hex bytes. Missing first values are read before anything is
        /// written.
        /// </summary>
        private void WriteRegisters(Dictionary<RC663Register, byte> registersToWrite)
        {
            // Record the first value of every register in the batch so that Dispose can put it back.
            foreach (RC663Register register in registersToWrite.Keys)
            {
                byte dontcare;
                if (!FirstInitialValuesOfUsedRegisters.TryGetValue(register, out dontcare))
                    FirstInitialValuesOfUsedRegisters.Add(register, ReadRegister(register));
            }

            StringBuilder command = new StringBuilder();
            command.Append("FF680C00");
            command.Append((registersToWrite.Count * 2).ToString("X2"));
            foreach (RC663Register register in registersToWrite.Keys)
            {
                command.Append(((byte)register).ToString("X2"));
                command.Append(registersToWrite[register].ToString("X2"));
            }

            string response = connector.Transmit(command.ToString());
            if (response != "9000")
                throw new Exception("Write Register command failed");
        }

        /// <summary>
        /// The reply data and the status word are joined into one string. If the result has only
        /// four characters, no data byte came back and the method throws. Otherwise the first two
        /// hex digits are parsed as the register value, and any later bytes are ignored.
        /// </summary>
        private byte ReadRegister(RC663Register register)
        {
            string retData;
            string retCode = connector.Transmit("FF680C0101" + ((byte)register).ToString("X2") + "00", out retData);
            retData = retData + retCode;
            if (retData.Length == 4)
                throw new Exception("Unable to get the register value");

            return Convert.ToByte(retData.Substring(0, 2), 16);
        }

        /// <summary>
        /// Sleeping writes 0xC0 into Command once. Waking rewrites 0x00 and reads back, repeating
        /// until neither power-save bit is set; the loop has no limit on its number of tries.
        /// </summary>
        public void Sleep(bool sleep)
        {
            if (sleep)
            {
                WriteRegister(RC663Register.Command, CLRC663_POWER_SAVE_MODE_COMPLETE);
            }
            else
            {
                do
                {
                    WriteRegister(RC663Register.Command, CLRC663_POWER_SAVE_MODE_NONE);
                }
                while ((ReadRegister(RC663Register.Command) & CLRC663_POWER_SAVE_MODE_COMPLETE) != 0);
            }
        }


        /// <summary>
        /// IRQ0 clear flags and the command code go out together in one frame. IRQ0 is then polled,
        /// with no limit, until the Idle or Err flag appears. The method returns false exactly when
        /// Err is set, even if Idle is set as well.
        /// </summary>
        private bool ExecuteCommand(RC663Command command)
        {
            // Always consider AllIrqs cleared by default - 
            // because don't want to check AllIrqs clear for every command 
            // regardless of command, it requires the least checking for response
            Dictionary<RC663Register, byte> registersToWrite = new Dictionary<RC663Register, byte>();
            registersToWrite.Add(RC663Register.IRQ0, (RC663_BIT_TxIRQ | RC663_BIT_RxIRQ | RC663_BIT_IdleIRQ | RC663_BIT_HiAlertIRQ | RC663_BIT_LoAlertIRQ | RC663_BIT_ErrIRQ | RC663_BIT_RxSOFIRQ));
            registersToWrite.Add(RC663Register.Command, (byte)command);
            WriteRegisters(registersToWrite);
            byte reg;
            do
            {
                reg = ReadRegister(RC663Register.IRQ0);
            }
            while ((reg & (RC663_BIT_IdleIRQ | RC663_BIT_ErrIRQ)) == 0);

            // For reg = 0x12 (Idle and Err both set) this returns false; for reg = 0x10 it returns
            // true.
            return !((reg & RC663_BIT_ErrIRQ) == RC663_BIT_ErrIRQ);
        }

        /// <summary>
        /// Frame is "FF680C04", the data length in two hex digits, and then the data as hex;
        /// reaching a 9000 reply is the only success condition.
        /// </summary>
        private void WriteFIFO(byte[] data)
        {
            string response = connector.Transmit("FF680C04" + data.Length.ToString("X2") + Util.ByteArrayToHexString(data));
            if (response != "9000")
                throw new Exception("Write FIFO command failed");
        }

        /// <summary>
        /// The requested length is passed through Util.Swap2 and written as four hex digits. The
        /// last four characters of the joined reply, the status word, are removed before the rest
        /// is converted to bytes; a reply of only a status word throws.
        /// </summary>
        private byte[] ReadFIFO(ushort lenToRead)
        {
            string readData;
            string retCode = connector.Transmit("FF680C0302" + Util.Swap2(lenToRead).ToString("X4") + "00", out readData);
            readData = readData + retCode;
            if (readData.Length == 4)
                throw new Exception("Unable to get the register value");

            return Util.HexStringToByteArray(readData.Substring(0, readData.Length - 4));
        }

        /// <summary>
        /// Restoring goes through WriteRegisters. Every register being restored is already in
        /// FirstInitialValuesOfUsedRegisters, so no extra reads happen.
        /// </summary>
        private void LoadRegisters(Dictionary<RC663Register, byte> registers)
        {
            WriteRegisters(registers);
        }

        /// <summary>
        /// Flushes the FIFO, places exactly the receive and transmit protocol numbers in it, and
        /// then starts the load command, which takes its input from the FIFO. Without the flush,
        /// stale FIFO bytes would come before the two numbers.
        /// </summary>
        private void LoadProtocol(byte rxProtocol, byte txProtocol)
        {
            WriteRegister(RC663Register.FIFOControl, RC663_BIT_FiFoSize_255 | RC663_BIT_FiFoFlush);
            byte[] protocol = new byte[] { rxProtocol, txProtocol };
            WriteFIFO(protocol);

            ExecuteCommand(RC663Command.LoadProtocol);
        }

        /// <summary>
        /// Sends a caller-built frame unchanged and throws on any status other than 9000.
        /// SetProtocol uses it to select the poll code.
        /// </summary>
        private void Escape(string command)
        {
            string response = connector.Transmit(command);
            if (response != "9000")
                throw new Exception("Write FIFO command failed");
        }
        #endregion

        #region Protocol

        /// <summary>
        /// Read-modify-write of TxMod, so only bit 3 changes; see RC663_RF_FIELD_MASK for a worked
        /// value.
        /// </summary>
        public void TurnField(bool on)
        {
            byte txMode = ReadRegister(RC663Register.TxMod);
            if (on)
            {
                txMode = (byte)((txMode & RC663_RF_FIELD_MASK) | RC663_RF_FIELD_ON);
            }
            else
            {
                txMode &= RC663_RF_FIELD_MASK;
            }
            WriteRegister(RC663Register.TxMod, txMode);
        }

        /// <summary>
        /// None only switches the field off and leaves the loaded protocol and registers as they
        /// are. Every other supported protocol loads a protocol pair, sends a poll code, and writes
        /// one register batch. RF_Protocol values without a case fall to default and change
        /// nothing, with no exception.
        /// </summary>
        public void SetProtocol(RF_Protocol protocol)
        {
            Dictionary<RC663Register, byte> registersToWrite = new Dictionary<RC663Register, byte>();

            if (protocol == RF_Protocol.None)
            {
                TurnField(false);
            }
            else
            {
                switch (protocol)
                {
                    // ISO 14443A sets TxFrameCon to 0x80|0x40|0x0C|0x03 = 0xCF, which enables
                    // transmit and receive parity, and RxWait to 0x80|0x10 = 0x90.
                    case RF_Protocol.ISO_14443A:
                        LoadProtocol(0x00, 0x00);
                        Escape("FF680C0501" + ((byte)OKProtocol.POLL_ISO14443A).ToString("X2"));

                        registersToWrite.Add(RC663Register.Status, 0x00);
                        registersToWrite.Add(RC663Register.TxCrcPreset, RC663_VALUE_TxPreset_6363 | RC663_VALUE_TxCRC16);
                        registersToWrite.Add(RC663Register.RxCrcPreset, RC663_VALUE_RxPreset_6363 | RC663_VALUE_RxCRC16);
                        registersToWrite.Add(RC663Register.TxSym10BurstLen, 0x00);
                        registersToWrite.Add(RC663Register.TxWaitLo, 0x0B);
                        registersToWrite.Add(RC663Register.TxFrameCon, RC663_BIT_TxParityEn | RC663_BIT_RxParityEn | RC663_VALUE_StopSym3 | RC663_VALUE_StartSym2);
                        registersToWrite.Add(RC663Register.RxWait, RC663_BIT_RxWAIT05DBFreq | 0x10);

                        WriteRegisters(registersToWrite);
                        break;
                    // ISO 15693 and its PICOPASS variant share frame, wait and timing values. They
                    // differ only in the CRC registers: the standard variant gets 0x7B with the
                    // enable bit set, and the PICOPASS variant gets the user preset 0x60|0x08 =
                    // 0x68 with the enable bit clear.
                    case RF_Protocol.ISO_15693:
                    case RF_Protocol.PICOPASS_15693:
                        LoadProtocol(0x0A, 0x0A);
                        Escape("FF680C0501" + ((byte)OKProtocol.POLL_ISO15693).ToString("X2"));

                        registersToWrite.Add(RC663Register.Status, 0x00);
                        registersToWrite.Add(RC663Register.TxSym10BurstLen, 0x00);
                        registersToWrite.Add(RC663Register.TxWaitLo, 0x00);
                        registersToWrite.Add(RC663Register.TxFrameCon, RC663_VALUE_StopSym3 | RC663_VALUE_StartSym2);
                        registersToWrite.Add(RC663Register.RxWait, RC663_BIT_RxWAIT05DBFreq | 0x0C);

                        if (protocol == RF_Protocol.ISO_15693)
                        {
                            registersToWrite.Add(RC663Register.TxCrcPreset, RC663_VALUE_TxPreset_FFFF | RC663_VALUE_TxCRC16 | RC663_BIT_TxCRCInvert | RC663_BIT_TxCRCEn);
                            registersToWrite.Add(RC663Register.RxCrcPreset, RC663_VALUE_RxPreset_FFFF | RC663_VALUE_RxCRC16 | RC663_BIT_RxCRCInvert | RC663_BIT_RxCRCEn);
                        }
                        else
                        {
                            registersToWrite.Add(RC663Register.TxCrcPreset, RC663_VALUE_TxPreset_user | RC663_VALUE_TxCRC16);
                            registersToWrite.Add(RC663Register.RxCrcPreset, RC663_VALUE_RxPreset_user | RC663_VALUE_RxCRC16);
                        }
                        WriteRegisters(registersToWrite);
                        break;
                    // The two 14443B variants differ only in CRC setup, as in the 15693 branch.
                    // After the CRC registers, this branch also writes TxSym2 and TxSym32Len,
                    // which no other branch touches.
                    case RF_Protocol.PICOPASS_14443B:
                    case RF_Protocol.ISO_14443B:
                        LoadProtocol(0x04, 0x04);
                        Escape("FF680C0501" + ((byte)OKProtocol.POLL_ISO14443B).ToString("X2"));

                        registersToWrite.Add(RC663Register.Status, 0x00);
                        registersToWrite.Add(RC663Register.TxSym10BurstLen, 0x00);
                        registersToWrite.Add(RC663Register.TxWaitLo, 0x0B);
                        registersToWrite.Add(RC663Register.TxFrameCon, RC663_VALUE_StopSym1 | RC663_VALUE_StartSym1);
                        registersToWrite.Add(RC663Register.RxWait, RC663_BIT_RxWAIT05DBFreq | 0x10);

                        if (protocol == RF_Protocol.PICOPASS_14443B)
                        {
                            registersToWrite.Add(RC663Register.TxCrcPreset, RC663_VALUE_TxPreset_user | RC663_VALUE_TxCRC16);
                            registersToWrite.Add(RC663Register.RxCrcPreset, RC663_VALUE_RxPreset_user | RC663_VALUE_RxCRC16);
                        }
                        else
                        {
                            registersToWrite.Add(RC663Register.TxCrcPreset, RC663_VALUE_TxPreset_FFFF | RC663_VALUE_TxCRC16 | RC663_BIT_TxCRCInvert | RC663_BIT_TxCRCEn);
                            registersToWrite.Add(RC663Register.RxCrcPreset, RC663_VALUE_RxPreset_FFFF | RC663_VALUE_RxCRC16 | RC663_BIT_RxCRCInvert | RC663_BIT_RxCRCEn);
                        }
                        registersToWrite.Add(RC663Register.TxSym2, 0x03);
                        registersToWrite.Add(RC663Register.TxSym32Len, 0xBB);
                        WriteRegisters(registersToWrite);
                        break;
                    // All three FeliCa variants run the same setup and send the same poll code.
                    // This is the only branch that also writes the T0 and T1 reload registers,
                    // which RegisterTimeout later overwrites.
                    case RF_Protocol.FELICA_OCTO_C:
                    case RF_Protocol.FELICA_OCTO_NON_C:
                    case RF_Protocol.FELICA_EASY_LINK:
                        LoadProtocol(0x08, 0x08);
                        Escape("FF680C0501" + ((byte)OKProtocol.POLL_FELICA_OCTO_C).ToString("X2"));

                        registersToWrite.Add(RC663Register.RxSofD, 0x00);
                        registersToWrite.Add(RC663Register.RxBitCtrl, 0x80);
                        registersToWrite.Add(RC663Register.TxCrcPreset, RC663_VALUE_TxCRC16 | RC663_BIT_TxCRCEn);
                        registersToWrite.Add(RC663Register.RxCrcPreset, RC663_VALUE_RxCRC16 | RC663_BIT_RxCRCEn);
                        registersToWrite.Add(RC663Register.TxSym10BurstLen, 0x03);
                        registersToWrite.Add(RC663Register.TxFrameCon, RC663_VALUE_StartSym0);
                        registersToWrite.Add(RC663Register.RxWait, RC663_BIT_RxWAIT05DBFreq | 0x06);
                        registersToWrite.Add(RC663Register.TxWaitLo, 0x00);
                        registersToWrite.Add(RC663Register.T0ReloadHi, 0x19);
                        registersToWrite.Add(RC663Register.T0ReloadLo, 0x00);
                        registersToWrite.Add(RC663Register.T1ReloadHi, 0x00);
                        registersToWrite.Add(RC663Register.T1ReloadLo, 0x00);
                        WriteRegisters(registersToWrite);
                        break;
                    default:
                        break;
                }
            }
        }

        public void SetSpeed(RF_Speed txSpeed, RF_Speed rxSpeed, bool disableFraming)
        {
        }

        /// <summary>
        /// Forwards to the longer overload, inserting 0 as the argument that follows rxData and
        /// passing everything else through unchanged.
        /// </summary>
        public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData, out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime)
        {
            Transceive(txData, numTxBytes, numRxTxBits, flags, rxData, 0, out numRxBytes, out numRxBits, out rxStatus, timeOut, guardTime, out rxFrameTime);
        }

        /// <summary>
        /// Turns a timeout in microseconds into reload values for timer 0 and timer 1. Timer 1 is
        /// clocked from timer 0, so the total wait comes from chaining the two counters. Both
        /// timers are set to start on transmit and to stop on receive.
        /// </summary>
        private void RegisterTimeout(uint timeoutInMicroSeconds)
        {
            Dictionary<RC663Register, byte> registersToWrite = new Dictionary<RC663Register, byte>();

            ushort tStopLower, tStopUpper;

            // At or below 4700 µs, a single timer-0 count is enough: 4,700,000 / 73 = 64383 still
            // fits in sixteen bits.
            if (timeoutInMicroSeconds > 4700)
            {
                uint timeoutTruncated;

                uint tmp_fwt;

                // Long branch, for example 100,000 µs: 10,000,000 / 6400 = 1562, then / 73 = 21,
                // so tStopLower = 21 and timeoutTruncated = 22 × 74 = 1628.
                tmp_fwt = timeoutInMicroSeconds * 100;
                tmp_fwt /= 6400;
                tmp_fwt /= 73;

                tStopLower = (ushort)tmp_fwt;

                timeoutTruncated = (uint)((tStopLower + 1) * 74);

                // Below one second the numerator is scaled by 1000. At one second or more it is
                // scaled by 100 and the divisor by 10, which keeps the same ratio. With 2,000,000
                // µs: lower = 428, divisor = 429 × 74 / 10 = 3174, upper = 200,000,000 / 3174 + 1
                // = 63012.
                if (timeoutInMicroSeconds < 1000000)
                    tmp_fwt = timeoutInMicroSeconds * 1000;
                else
                {
                    tmp_fwt = timeoutInMicroSeconds * 100;

                    timeoutTruncated /= 10;
                }
                // For the 100,000 µs case: 100,000,000 / 1628 = 61425, plus one gives tStopUpper =
                // 61426.
                tStopUpper = (ushort)((tmp_fwt / timeoutTruncated) + 1);

            }
            else
            {
                // Short branch, for example 1000 µs: the value becomes 1,000,000 ns, and 1,000,000
                // / 73 = 13698 (0x3582) ticks, with timer 1 counting a single pass.
                tStopUpper = 1;
                timeoutInMicroSeconds *= 1000;
                tStopLower = (ushort)(timeoutInMicroSeconds / 73);
            }

            registersToWrite.Add(RC663Register.TControl, 0x0F);
            // Each 16-bit count is split into a high and a low reload byte; 0x3582 becomes 0x35
            // and 0x82.
            registersToWrite.Add(RC663Register.T0ReloadHi, (byte)(tStopLower >> 8));
            registersToWrite.Add(RC663Register.T0ReloadLo, (byte)(tStopLower));
            registersToWrite.Add(RC663Register.T1ReloadHi, (byte)(tStopUpper >> 8));
            registersToWrite.Add(RC663Register.T1ReloadLo, (byte)(tStopUpper));
            registersToWrite.Add(RC663Register.T0Control, RC663_BIT_TSTOP_RX | RC663_BIT_TSTART_TX | RC663_BIT_TAUTORESTARTED | RC663_VALUE_TCLK_1356_MHZ);
            registersToWrite.Add(RC663Register.T1Control, RC663_BIT_TSTOP_RX | RC663_BIT_TSTART_TX | RC663_VALUE_T1CLK_T0);
            WriteRegisters(registersToWrite);
        }

        /// <summary>
        /// Read-modify-write of five framing registers, so only the parity, CRC-enable and
        /// bit-count fields change. All five values go back in one batch frame.
        /// </summary>
        private void ApplyFrameSettings(RF_Flags flags, byte numRxTxBits)
        {
            Dictionary<RC663Register, byte> registersToWrite = new Dictionary<RC663Register, byte>();

            byte reg = ReadRegister(RC663Register.TxFrameCon);
            if ((flags & RF_Flags.PARITY_ON_DATA) != 0)
            {
                reg |= RC663_BIT_TxParityEn;
            }
            else
            {
                reg &= unchecked((byte)~RC663_BIT_TxParityEn);
            }
            if ((flags & RF_Flags.CHECK_RX_PARITY_ON_DATA) != 0)
            {
                reg |= RC663_BIT_RxParityEn;
            }
            else
            {
                reg &= unchecked((byte)~RC663_BIT_RxParityEn);
            }
            registersToWrite.Add(RC663Register.TxFrameCon, reg);

            reg = ReadRegister(RC663Register.TxCrcPreset);
            if ((flags & RF_Flags.CALC_TX_CRC_ON_DATA) != 0)
            {
                reg |= RC663_BIT_TxCRCEn;
            }
            else
            {
                reg &= unchecked((byte)~RC663_BIT_TxCRCEn);
            }
            registersToWrite.Add(RC663Register.TxCrcPreset, reg);

            reg = ReadRegister(RC663Register.RxCrcPreset);
            if ((flags & RF_Flags.CHECK_RX_CRC_ON_DATA) != 0)
            {
                reg |= RC663_BIT_RxCRCEn;
            }
            else
            {
                reg &= unchecked((byte)~RC663_BIT_RxCRCEn);
            }
            registersToWrite.Add(RC663Register.RxCrcPreset, reg);

            // The low three bits of numRxTxBits become the valid-bit count of the last transmitted
            // byte; 0 leaves the field zero.
            reg = ReadRegister(RC663Register.TxDataNum);
            reg &= unchecked((byte)~RC663_VALUE_TxLastBits7);
            reg |= (byte)(numRxTxBits & RC663_VALUE_TxLastBits7);
            registersToWrite.Add(RC663Register.TxDataNum, reg);

            // A receive field n of 1-7 in bits 4-6 is stored as 8 - n. For example, numRxTxBits
            // 0x30 gives n = 3, rxLastBits = 5, and 0x50 is written. When n is 0, the field is
            // left cleared.
            reg = ReadRegister(RC663Register.RxBitCtrl);
            reg &= unchecked((byte)~RFCONTEXT_RX_BITS_MASK);
            if ((numRxTxBits & RFCONTEXT_RX_BITS_MASK) > 0)
            {
                byte rxLastBits = (byte)(8 - ((numRxTxBits & RFCONTEXT_RX_BITS_MASK) >> 4));
                reg |= (byte)(rxLastBits << 4);
            }
            registersToWrite.Add(RC663Register.RxBitCtrl, reg);
            WriteRegisters(registersToWrite);
        }
        #endregion

        #region static
        /// <summary>
        /// Any exception, including a null name reaching IsValidName or a failed ICAO frame in the
        /// constructor, ends in null. The PC/SC handle is opened in direct share mode with no
        /// protocol negotiated.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Return of null is defined behaviour...")]
        public static RC663 GetRC663Reader(string readerName)
        {
            try
            {
                if (!IsValidName(readerName))
                    return null;

                // Get a PCSC object that connects to this channel...
                PCSC.PCSC pcsc = new PCSC.PCSC(readerName, PCSC.ShareMode.SCARD_SHARE_DIRECT, PCSC.ProtocolType.SCARD_PROTOCOL_UNDEFINED);
                RC663 reader = GetRC663Reader(pcsc);
                // The handle is disposed here only when the inner factory returns null; otherwise
                // the returned RC663 keeps it through its connector.
                if (reader == null)
                    pcsc.Dispose();
                return reader;

            }
            catch { }
            return null;
        }
        /// <summary>
        /// Empty for instances built from a bare connector, because only the PC/SC constructor
        /// assigns readerName.
        /// </summary>
        public String ReaderName { get { return readerName; } }
        /// <summary>
        /// Returns true once the constructor succeeds, and the constructor succeeds only when the
        /// ICAO frame gets 9000. The using block then disposes the probe instance, which sends the
        /// ICAO-off frame; a failure there is swallowed like any other.
        /// </summary>
        public static bool IsRC663Reader(PCSC.PCSC pcsc)
        {
            if (!IsValidName(pcsc.ReaderName))
                return false;

            bool rc663 = false;
            try
            {
                log.Info("Test if " + pcsc.ReaderName + " is an RC663 reader");

                using (RC663 reader = new RC663(pcsc, true))
                {
                    // just test that I can obtain a connection to the reader
                    reader.RfFieldOffOnDispose = false;
                    try
                    {
                        rc663 = true;
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            if (rc663)
                log.Info(pcsc.ReaderName + " is an RC663 reader");
            else
                log.Info(pcsc.ReaderName + " is NOT an RC663 reader");
            return rc663;
        }

        /// <summary>
        /// Unlike the string overload, this one lets constructor exceptions, such as a failed ICAO
        /// frame, reach the caller.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Return of null is defined behaviour...")]
        public static RC663 GetRC663Reader(PCSC.PCSC pcsc)
        {
            if (!IsValidName(pcsc.ReaderName))
                return null;

            log.Info("Test if " + pcsc.ReaderName + " is an RC663 reader");

            RC663 reader = new RC663(pcsc, true);
            reader.RfFieldOffOnDispose = false;
            try
            {
            }
            catch
            {
                reader.Dispose();
                reader = null;
            }
            if (reader != null)
                log.Info(pcsc.ReaderName + " is an RC663 reader");
            else
                log.Info(pcsc.ReaderName + " is NOT an RC663 reader");
            return reader;
        }

        /// <summary>
        /// Case-insensitive prefix match against two fixed model strings, done by lowercasing both
        /// sides. A null name throws from ToLower.
        /// </summary>
        private static bool IsValidName(string name)
        {
            name = name.ToLower();
            return name.StartsWith("ELBETO Omnikey 5427 CK CL".ToLower()) || name.StartsWith("ELBETO Omnikey 5127 CK CL".ToLower());
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Runs Dispose from the finalizer thread, which sends the register-restore and ICAO frames
        /// over the connector when no earlier Dispose completed.
        /// </summary>
        ~RC663()
        {
            Dispose();
        }
        #endregion

        /// <summary>
        /// One log4net logger shared by all instances and named after the RC663 type, found through
        /// reflection on the declaring type.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
