namespace QuaroFen.Smartcard.CardEdge.Mifare
{
    /// <summary>
    /// Messages of the MIFARE card edge.
    /// </summary>
    internal static class Resource
    {
        internal const string CR5 = "MIFARE Plus authentication failed: the card's RndA does not match.";
    }
}
