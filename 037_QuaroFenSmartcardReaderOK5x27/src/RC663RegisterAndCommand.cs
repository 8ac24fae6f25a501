/*
 * Maps RC663 register names to their byte addresses and command names to byte codes, so register
 * and command values can be named rather than written as raw numbers. Register addresses rise from
 * Command at 0x00 to FabCal at 0x5F, each member holding one address. A few members carry
 * Description attribute text; most have none.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
    /// <summary>
    /// RC663 registers.
    /// </summary>
    internal enum RC663Register : byte
    {
        [Description("Starts and Stops command execution")]
        Command = 0x00,

        [Description("Host Control Register")]
        HostCtrl = 0x01,

        [Description("Control Register of the FIFO")]
        FIFOControl = 0x02,
        WaterLevel = 0x03,
        FIFOLength = 0x04,
        FIFOData = 0x05,
        IRQ0 = 0x06,
        IRQ1 = 0x07,
        IRQ0En = 0x08,
        IRQ1En = 0x09,
        Error = 0x0A,
        Status = 0x0B,
        RxBitCtrl = 0x0C,
        RxColl = 0x0D,
        TControl = 0x0E,
        T0Control = 0x0F,
        T0ReloadHi = 0x10,
        T0ReloadLo = 0x11,
        T0CounterValHi = 0x12,
        T0CounterValLo = 0x13,
        T1Control = 0x14,
        T1ReloadHi = 0x15,
        T1ReloadLo = 0x16,
        T1CounterValHi = 0x17,
        T1CounterValLo = 0x18,
        T2Control = 0x19,
        T2ReloadHi = 0x1A,
        T2ReloadLo = 0x1B,
        T2CounterValHi = 0x1C,
        T2CounterValLo = 0x1D,
        T3Control = 0x1E,
        T3ReloadHi = 0x1F,
        T3ReloadLo = 0x20,
        T3CounterValHi = 0x21,
        T3CounterValLo = 0x22,
        T4Control = 0x23,
        T4ReloadHi = 0x24,
        T4ReloadLo = 0x25,
        T4CounterValHi = 0x26,
        T4CounterValLo = 0x27,

        [Description("Driver mode register")]
        TxMod = 0x28,
        TxAmp = 0x29,
        DrvCon = 0x2A,
        Txl = 0x2B,
        TxCrcPreset = 0x2C,
        RxCrcPreset = 0x2D,
        TxDataNum = 0x2E,
        TxModWidth = 0x2F,
        TxSym10BurstLen = 0x30,
        TxWaitCtrl = 0x31,
        TxWaitLo = 0x32,
        TxFrameCon = 0x33,
        RxSofD = 0x34,
        RxCtrl = 0x35,
        RxWait = 0x36,
        RxThreshold = 0x37,
        Rcv = 0x38,
        RxAna = 0x39,
        RFU = 0x3A,
        SerialSpeed = 0x3B,
        LFO_Trimm = 0x3C,
        PLL_Ctrl = 0x3D,
        PLL_DivOut = 0x3E,
        LPCD_QMin = 0x3F,
        LPCD_QMax = 0x40,
        LPCD_lMin = 0x41,
        LPCD_I_Result = 0x42,
        LPCD_Q_Result = 0x43,
        PadEn = 0x44,
        PadOut = 0x45,
        /// <summary>
        /// No member has address 0x46, so casting 0x46 to RC663Register gives an unnamed value
        /// whose ToString is just the number.
        /// </summary>
        SigOut = 0x47,
        TxBitMod = 0x48,
        RFU_2 = 0x49,
        TxDataCon = 0x4A,
        TxDataMod = 0x4B,
        TxSymFreq = 0x4C,
        TxSym0H = 0x4D,
        TxSym0L = 0x4E,
        TxSym1H = 0x4F,
        TxSym1L = 0x50,
        TxSym2 = 0x51,
        TxSym3 = 0x52,
        TxSym10Len = 0x53,
        TxSym32Len = 0x54,
        TxSym10BurstCtrl = 0x55,
        TxSym10Mod = 0x56,
        TxSym32Mod = 0x57,
        RxBitMod = 0x58,
        RxEofSym = 0x59,
        RxSyncValH = 0x5A,
        RxSyncValL = 0x5B,
        RxSyncMod = 0x5C,
        RxMod = 0x5D,
        RxCorr = 0x5E,
        FabCal = 0x5F,
        /// <summary>
        /// Version sits at 0x7F after a gap following FabCal (0x5F); addresses 0x60 to 0x7E have no
        /// member.
        /// </summary>
        Version = 0x7F
    }

    /// <summary>
    /// Command codes as bytes. Mask has the same value as SoftReset (0x1F), so the two are equal as
    /// enum values, a switch cannot have case labels for both, and ToString on 0x1F may print
    /// either name. Idle is 0x00, so default(RC663Command) is Idle.
    /// </summary>
    internal enum RC663Command : byte
    {
        LoadProtocol = 0x0D,
        SoftReset = 0x1F,
        ModemOFF = 0x40,
        Mask = 0x1F,
        StandBy = 0x80,
        Idle = 0x00
    }
}
