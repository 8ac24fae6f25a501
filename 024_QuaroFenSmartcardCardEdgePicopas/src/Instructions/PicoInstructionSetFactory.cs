namespace QuaroFen.Smartcard.CardEdge.Picopass.Instructions
{
    using QuaroFen.Smartcard.Reader;
    using QuaroFen.Smartcard.Discovery;

    /// <summary>
    /// Creates the Picopass instruction set for a protocol and receive speed.
    /// </summary>
    public static class PicoInstructionSetFactory
    {
        public static IPicoInsructionSet Create(RF_Protocol protocol, RF_Speed rxSpeed, AntipassbackLevel level)
        {
            return new PicoInstructionSet(protocol, rxSpeed, level);
        }
    }
}
