namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// Option byte of the SetConfiguration command.
    /// </summary>
    public enum DESfireSetConfigOption : byte
    {
        Configuration = 0x00,
        Personalize = 0x01,
        UserDefineATS = 0x02
    }
}
