namespace QuaroFen.ArtemisManager
{
    /// <summary>
    /// The primary colours are bit values: Red 1, Green 2, Blue 4. The mixed colours are their OR,
    /// for example Amber 3 = Red | Green, and White 7.
    /// </summary>
    public enum LedColor : byte
    {
        Black       = 0, //Actually "OFF"
        Red         = 0x01,
        Green       = 0x02,
        Blue        = 0x04,
        Amber       = 0x03,
        Magenta     = 0x05,
        Cyan        = 0x06,
        White       = 0x07,

        Transparent = 0x08, //no active pixels, used to turn a logo off.
        Default     = 0x09, //revert to factory default 
        HOST,
        IDLE,
        ByInputLevelPolarization,
        OverriddenByReaderStatus,
        RED = Red,
        GREEN = Green,
        BLUE = Blue,
        YELLOW = Amber,
        MAGENTA = Magenta,
        CYAN = Cyan,
        WHITE = White,
        DEFAULT = Default,
    }
}
