namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Readers
{
    /// <summary>
    /// Element names of the hardware reader default settings file.
    /// </summary>
    public static class HwReaderConstants
    {
        public const string HwReaderDefaultSetting = "HwReaderDefaultSetting";
    }
}
