namespace QuaroFen.Smartcard.CardEdge.Picopass
{
    /// <summary>
    /// Fixed blocks of a Picopass page.
    /// </summary>
    public enum SystemBlock : ushort
    {
        Serial = 0,
        Configuration = 1,
        Ewallet = 2,
        DebitKey = 3,
        CreditKey = 4,
        ApplicationIssuer = 5
    }
}
