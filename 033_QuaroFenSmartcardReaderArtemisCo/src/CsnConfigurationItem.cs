namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// Use to configuration the CSN for Artemis reader
    /// </summary>
    public class CsnConfigurationItem
        : ConfigurationItem
    {
        /// <summary>
        /// Initializes a new CsnConfigurationItem
        /// </summary>
        /// <param name="reversedCsn">Controls the endianness of the CSN</param>
        /// <param name="outputModel">Selects the data model that will be output to the locking platform (if any) for a CSN response </param>
        /// <param name="facilityCode">Represents the most significant CSN byte for 26-bit CSN responses.</param>
        public CsnConfigurationItem(bool reversedCsn, CsnConfigurationModel outputModel, byte facilityCode)
            : base(Constants.SETTINGS_CSN_OID,
                   ((byte)((byte)outputModel | (reversedCsn ? 0x80 : 0x00))).ToString(HexFormat) +
                   facilityCode.ToString(HexFormat))
        { }

        /// <summary>
        /// Initializes a new CsnConfigurationItem
        /// </summary>
        /// <param name="reversedCsn">Controls the endianness of the CSN</param>
        /// <param name="outputModel">Selects the data model that will be output to the locking platform (if any) for a CSN response </param>
        /// <param name="facilityCode">Represents the most significant CSN byte for 26-bit CSN responses.</param>
        /// <param name="rawCsn">Sets raw transmission for CSN.</param>
        public CsnConfigurationItem(bool reversedCsn, CsnConfigurationModel outputModel, byte facilityCode, bool rawCsn)
            : base(Constants.SETTINGS_RAW_CSN_1_OID,
                   ((byte)((byte)outputModel | (reversedCsn ? 0x80 : 0x00))).ToString(HexFormat) +
                   facilityCode.ToString(HexFormat) + (rawCsn ? Constants.SETTINGS_CSN_RAW_ON :
                                                                Constants.SETTINGS_CSN_RAW_OFF)
                   )
        { }
    }
}
