using QuaroFen.Smartcard;

namespace QuaroFen.Smartcard.CardEdge.Artemis
{
    /// <summary>
    /// Tells the state of the SAM's variable memory from its ATR alone.
    /// </summary>
    public static class SamAtr
    {
        /// <summary>
        /// First two historical bytes of each loader state ("Mi", "Sn", "Gr").
        /// </summary>
        public const ushort MINILOADER_HIST_FIRST2BYTES = 0x4D69;
        public const ushort SNMPLOADER_HIST_FIRST2BYTES = 0x536E;
        public const ushort ARTEMIS_HIST_FIRST2BYTES = 0x4772;

        /// <summary>
        /// A virgin chip has its own fixed ATR. Otherwise the first two historical bytes name
        /// the state; an ATR with no historical bytes, 9 interface bytes and a TCK is an Artemis
        /// SAM. Anything else is Unknown.
        /// </summary>
        public static SamState GetChipState(ATR atr)
        {
            string atrText = atr.ToString();
            if (atrText == AID.SLE88_Virgin_ATR || atrText == AID.ST33_Virgin_ATR)
                return SamState.Virgin;

            if (atr.HistoricalBytes.Length >= 4)
            {
                switch (Util.GetUInt16(Util.HexStringToByteArray(atr.HistoricalBytes), 0))
                {
                    case MINILOADER_HIST_FIRST2BYTES:
                        return SamState.MiniLoader;
                    case SNMPLOADER_HIST_FIRST2BYTES:
                        return SamState.SnmpLoader;
                    case ARTEMIS_HIST_FIRST2BYTES:
                        return SamState.ArtemisSAM;
                }
            }
            else if (atr.HistoricalBytes.Length == 0 && atr.InterfaceBytes.Length / 2 == 9 && atr.HasTck)
            {
                return SamState.ArtemisSAM;
            }
            return SamState.Unknown;
        }
    }
}
