namespace QuaroFen.OSDP {
    /// <summary>
    /// OSDP Text Output Compliance Enumerator.
    /// </summary>
	public enum TextOutputCompliance: int {
        /// <summary>
	    ///  OSDP Text Output compliance level is None
	    /// </summary>
	    None = 0,
	    /// <summary>
	    ///  OSDP Text Output compliance level is 1 Line Display
	    /// </summary>
	    OneLineDisplay = 1,
	    /// <summary>
	    ///  OSDP Text Output compliance level is 2 Line Display
	    /// </summary>
	    TwoLineDisplay =  2,
	    /// <summary>
	    ///  OSDP Text Output compliance level is 4 Line Display
	    /// </summary>		
		FourLineDisplay = 3,
	}
}
