namespace QuaroFen.ArtemisManager
{
  /// <summary>
  /// Firmware related information.
  /// </summary>
  public enum FirmwareInfoCache : uint
  {
    /// <summary>
    /// Flag for Core Gateway firmware version.
    /// </summary>
    CoreVersion = 0,

    /// <summary>
    /// Flag for Core Gateway firmware.
    /// </summary>
    Core = 1,

    /// <summary>
    /// Flag for sam version.
    /// </summary>
    SAMVersion = 2,
    /// <summary>
    /// Flag for SAM Firmware.
    /// </summary>
    SAM = 3,
    /// <summary>
    /// Flag for SAM firmware ID.
    /// </summary>
    SAMFirmwareId = 4
  }

}
