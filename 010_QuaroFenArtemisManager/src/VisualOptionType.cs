namespace QuaroFen.ArtemisManager
{
    /// <summary>
    /// Configurable for a visual/audible events.
    /// 
    /// Example, show a pure RED led and reader buzzer for 1 second
    /// 
    /// VisualOption(VisualOptionType.SleepMilliseconds, 1000);
    /// 
    /// VisualOption(VisualOptionType.SetLedColor, (int)LedColor.Red);
    ///
    /// VisualOption(VisualOptionType.SetBeeper, 1);
    /// 
    /// The default for a particular visual/audible output is 0.
    /// </summary>
    public enum VisualOptionType : byte
    {
        /// <summary>
        /// These option codes go with a value: milliseconds, a LedColor cast to int, or a beeper
        /// flag.
        /// </summary>
        SleepMilliseconds   = 0x85,
        SetLedColor         = 0x86,
        SetBeeper           = 0x87,
        LEDMILLISECONDSLEEP = SleepMilliseconds,
        VISUALCOLOR = SetLedColor,
        BEEPROND = SetBeeper,
    }
}
