namespace QuaroFen.SDI.Snmp
{
    /// <summary>
    /// DER contents (hex) of the user-based security model object identifiers (RFC 3414).
    /// </summary>
    public static class UsmOids
    {
        /// <summary>
        /// usmStats 1.3.6.1.6.3.15.1.1; a report names one counter below it, e.g. .4.0 for
        /// usmStatsUnknownEngineIDs.
        /// </summary>
        public const string UsmStats = "2B060106030F0101";

        /// <summary>
        /// usmUserEntry 1.3.6.1.6.3.15.1.2.2.1; a column number and the user index follow.
        /// </summary>
        public const string UsmUserEntry = "2B060106030F01020201";
    }
}
