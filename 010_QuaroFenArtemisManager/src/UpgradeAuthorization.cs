using System;
namespace QuaroFen.ArtemisManager
{
    /// <summary>
    /// Enum for the upgrade authorization.
    /// When upgrading the OEM has to authorize that the upgrade is correct.
    /// 
    /// NotDetermined: No determination done yet
    /// 
    /// NotSupported: No OEM secure connect support
    ///
    /// RequiresPowerCycle: Upgrade service sends Admin command to show a Power Cycle activity,
    /// in which endly the device has to be power cycled.
    /// 
    /// RequiresSeosAdminCredential: Reader responds to a MSC authentication.
    /// </summary>
    public enum UpgradeAuthorization
    {
        /// <summary>
        /// NotDetermined is 0 and is the default.
        /// </summary>
        NotDetermined,
        NotSupported,
        RequiresPowerCycle,
        RequiresSeosAdminCredential,
        SNMP_SETTINGS_INTEGRITY_BREACHED,
        RESERT_SNMP_SETTINGS_FULLY_AUTHORIZED,
        SNMP_SETTINGS_REMAIN_PROTECTED_NOT_AUTHORIZED,
        StandardReadersOnlyApproved,
        EvaluationModeOrNoSNMPConfigSet,
        Unsolicited,
        SAM_IS_CLASSIC
    }
}
