namespace QuaroFen.OSDP {
    /// <summary>
    /// OSDP Text Command Enumerator. Contains permanent and temporary text commands, which can be used while constructing 
    /// an OSDP Text Output.
    /// </summary>
    public enum TextCommand: byte {
        /// <value>Specify a permanent text message to be displayed without text wrapping.</value>
        PermanentTextWithNoWrap = 0x01,

        /// <value>Specify a permanent text message to be displayed with text wrapping.</value>
        PermanantTextWithWrap = 0x02,
    
        /// <value>Specify a temporary text message to be displayed without text wrapping.</value>
        TempTextWithNoWrap = 0x03,

        /// <value>Specify a temporary text message to be displayed with text wrapping.</value>
        TempTextWithWrap = 0x04,
    }
}
