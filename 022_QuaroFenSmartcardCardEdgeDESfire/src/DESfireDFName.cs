namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// One entry of the GetDFNames answer.
    /// </summary>
    public struct DESfireDFName
    {
        public string AID;
        public string FID;
        public string Name;
    }
}
