namespace QuaroFen.OSDP {
    /// <summary>
    /// Type of Time Keeping Compliance Supported by OSDP Device
    /// <para>
    /// 'None' - Device Doesn't Support Time Command
    /// 'OSDPControl' - Device Supports With Control
    /// 'Autonomous' - Device Supports Autonomous Time Command
    /// </para>
    /// </summary>
	public enum TimeKeepingCompliance: int {
        /// <value>Time Keeping Compliance Level None</value>
        None = 0,
    
        /// <value>Time Keeping Compliance Level OSDP Control</value>
        OSDPControl = 1,

        /// <value>Time Keeping Compliance Level Autonomous</value>
		Autonomous = 2,
	}
}
