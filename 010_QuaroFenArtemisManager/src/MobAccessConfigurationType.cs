namespace QuaroFen.ArtemisManager
{
    /// <summary>
    /// Possible choices are
    /// 
    /// NotDetermined: No determination done yet
    ///
    /// Unknown: Response was caught and no OIDs reported
    ///
    /// NotConfigured: One or more OIDs are set to 00:XX. Keys with index 0 are considered to be non existing.
    /// 
    /// StandardKeySet: Mobile Access is configure to the build-in standard key sets.
    /// 
    /// Mob: Mobile Access OIDs follow a specific key set pattern (key 1 to XX)
    /// 
    /// Elite_With_Soft_Credentials: Uses Soft Credentials instead of Mobile Access.
    /// 
    /// Elite_With_Soft_Credentials_And_Has_MOB: Uses Soft Credentials instead of Mobile Access and has a residual Mobile Access pattern.
    /// </summary>
    public enum MobAccessConfigurationType
    {
        /// <summary>
        /// Order matters here: the values are implicit and follow member position.
        /// </summary>
        NotDetermined,
        Unknown,
        NotConfigured,
        StandardKeySet,
        Mob,
        Elite_With_Soft_Credentials,
        Elite_With_Soft_Credentials_And_Has_MOB,
        ICE,
        MOB,
        ICE_MOB,
        STD,
        NOT_AUTHORIZED,
        MOB_DISABLED,
        MOB_ELITE_ENABLED,
        MOB_ENABLED_ELITE_DISABLED,
        MOB_DISABLED_ELITE_ENABLED
    }
}
