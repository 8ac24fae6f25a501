/*
 * Byte-sized codes for reader keypad, backlight, PIN, open-collector output and card-data output
 * settings. Most are plain codes, several with Unknown = 0xFF. BehaviorFlags, FipsOuput and
 * FascnFormat are bit masks whose members can be ORed into one byte.
 */
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Configuration;

namespace QuaroFen.ArtemisManager.Configuration
{
    public enum KeypadFormat : byte
    {
        BCD = 0,
        Dorado = 1,
        /// <summary>
        /// No member has value 2, so Galaxy is 3.
        /// </summary>
        Galaxy = 3,
        ASCII = 4,
        Unknown = 0xFF
    }

    public enum BacklightModes : byte
    {
        AlwaysOn = 0,
        OnByReadingCard = 1,
        OnByKeypress = 2,
        BlinkOnKeypress = 3,
        AlwaysOff = 4,
        Unknown = 0xff
    }

    public enum OperatingModes : byte
    {
        UsePinConfiguration = 4,
        Unknown = 0xff
    }

    public enum PinFailures : byte
    {
        UsePinConfiguration = 0,
        Unknown = 0xff
    }

    public enum BehaviorFlags : byte
    {
        Keybeep = 0x2,
        AddParity = 0x4,
        ClearAndEnterAreFunctions = 0x8,
        ClearAndEnterEncodedAs0xEAnd0xFIfCheckedElse0xAAnd0xB = 0x10,
        AppendEnterCode = 0x20,
        /// <summary>
        /// Combined mask: 0x2 | 0x4 | 0x8 = 0x0E, with the 0x10 and 0x20 bits left clear.
        /// </summary>
        AddParityClearAndEnterAreFunctionsClearAndEnterCodeFalse = Keybeep | AddParity | ClearAndEnterAreFunctions
    }

    public enum BacklightColor : byte
    {
        /// <summary>
        /// Implicit values 0 to 7 match the LedColor codes of the same colour names.
        /// </summary>
        Black,
        Red,
        Green,
        Amber,
        Blue,
        Magenta,
        Cyan,
        White
    }

    public enum OcOutputEvents : byte
    {
        NoOcControlControl = 0x0,
        OcPulseOnPinVerify = 0x1,
        OcPulseOnPinLimit = 0x2,
        Unknown = 0xff
    }

    /// <summary>
    /// Not byte-typed; members are numbered implicitly 0, 1 and 2.
    /// </summary>
    public enum Chuidoutput
    {
        FASCN_GUID = 0,
        FASCN,
        GUID
    }

    //Bit mask for formatOptions
    public enum FipsOuput : byte
    {
        appendFascn = 0x04,
        appendGUID = 0x08,
        appendExpiration = 0x10,
        GSA75bit = 0x20,
        AMAG58 = 0x40,
    }

    //Bit mask for formatOptions
    public enum FascnFormat : byte
    {
        guidFallback = 0x20,
        removeParity = 0x10,
        removeOverhead = 0x08,
        reverseNibble = 0x04,
        truncate64b = 0x02,
        truncate40b = 0x01,
        /// <summary>
        /// none is the empty mask; HasFlag(none) returns true for every value, so it cannot be
        /// tested that way.
        /// </summary>
        none = 0,
    }
}
