namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// DESfire constants.
    /// </summary>
    public static class DESfireTools
    {
        public const int C_AESBLOCKLENGTH = 16;
    }
}
