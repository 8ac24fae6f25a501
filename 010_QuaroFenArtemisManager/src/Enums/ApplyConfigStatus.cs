namespace QuaroFen.ArtemisManager.Enums
{
  /// <summary>
  /// Apply Configuration Status
  /// </summary>
  public enum ApplyConfigStatus
  {
    /// <summary>
    /// Configuration partially applied status
    /// </summary>
    PARTIALLY_APPLIED = 0,

    /// <summary>
    /// Configuration fully applied status
    /// </summary>
    FULLY_APPLIED = 1,

    /// <summary>
    /// Configuration not applied status
    /// </summary>
    NOT_APPLIED = 2,

    /// <summary>
    /// Failed to apply - SNMP message request
    /// </summary>
    FAILED_TO_APPLY_SNMP_MESSAGE = 3,

    IN_PROGRESS = 4,

    COMPLETED = 5,

    FAILED = 6,

    NOT_REQUIRED = 7
  }
}
