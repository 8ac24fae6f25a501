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
    public enum SeosAdminConfigurationType
    {
        /// <summary>
        /// Same meanings as MobAccessConfigurationType, but StandardKeySet is last, so the numeric
        /// values of the two enums differ.
        /// </summary>
        NotDetermined,
        Unknown,
        NotConfigured,
        Mob,
        Elite_With_Soft_Credentials,
        Elite_With_Soft_Credentials_And_Has_MOB,
        StandardKeySet,
        None,
        ARTEMIS_MANAGER_DISABLED,
        ARTEMIS_MANAGER_ENABLED_IN_LOW_SECURITY,
        ARTEMIS_MANAGER_MOB_ELITE_ENABLED,
        ARTEMIS_MANAGER_ENABLED_MOB_DISABLED_ELITE,
        ARTEMIS_MANAGER_DISABLED_MOB_ENABLED_ELITE,
        ArtemisProfile,
        StandardProfile,
        Unique,
        CustomPrivate,
        CustomOpen,
        StandardPrivate,
        StandardOpen
    }
}
