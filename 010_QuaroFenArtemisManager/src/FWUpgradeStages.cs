namespace QuaroFen.ArtemisManager
{
  /// <summary>
  /// Firmware upgrade stages.
  /// </summary>
  public enum FWUpgradeStages: uint
  {
    /// <summary>
    /// Firwmare Upgrade Stage - 1.
    /// </summary>
    CoreGateway1 = 1,

    /// <summary>
    /// Firwmare Upgrade Stage - 2.
    /// </summary>
    CoreGateway2 = 2,

    /// <summary>
    /// Firwmare Upgrade Stage 3 - CWM only.
    /// </summary>
    Core = 3,

    /// <summary>
    /// Firwmare Upgrade Stage - 4 - SAM.
    /// </summary>
    SAM = 4,

    /// <summary>
    /// Firwmare Upgrade Stage - 5 - SAM with assembly.
    /// </summary>
    SAMWithAssembly = 5,

    /// <summary>
    /// Firwmare Upgrade Stage - 6 - Smartmodule.
    /// </summary>
    Smartmodule = 6
  }

}
