namespace QuaroFen.ArtemisManager
{
    /// <summary>
    /// Possible choices are
    /// 
    /// NotDetermined: No determination done yet
    /// 
    /// Unknown: Response was caught and no OIDs reported
    /// 
    /// Standard: In a new factory state where no keys and no wallet is stored.
    /// 
    /// Elite: Wallet contains SDI PaceX509 keys.
    /// 
    /// Custom: Wallet does not contain SDI PaceX509 keys, but still around something.
    /// </summary>
    public enum SNMPConfigurationType
    {
        /// <summary>
        /// Elite_Out_Of_Sync_From_SDI has no entry in the summary above.
        /// </summary>
        NotDetermined,
        Unknown,
        Standard,
        Elite,
        Custom,
        Elite_Out_Of_Sync_From_SDI,
        ELBETO_STANDARD,
        V1_V2_ONLY,
        V3_WITH_V1_V2,
        CUSTOM,
        MutualAuthentication
    }
}
