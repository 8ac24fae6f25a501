/*
 * Holds one read-only release record: firmware content IDs and version strings for the SAM, core,
 * SNC and SM components, a display name, and the Release value the record belongs to.
 * ReleaseIdentifier.Load builds one record per setting element, and ReleaseIdentifier matches and
 * ranks records through these properties.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    using System;
    using System.Text;
    using QuaroFen.Smartcard.Reader.Artemis.Configuration;

    public class ReleaseInfo
    {
        #region Members

        /// <summary>
        /// As filled by ReleaseIdentifier.Load, the IDs are empty and the versions "Unknown" when
        /// the source attribute is absent.
        /// </summary>
        private string samFirmwareId;
        private string coreFirmwareId;
        private string sideCarFirmwareId;
        private string smartModuleFirmwareId;
        private string displayName;

        private Release baseRelease;

        private string samVersion;
        private string coreVersion;
        private string sideCarVersion;
        private string smartModuleVersion;

        #endregion

        #region Constructor

        /// <summary>
        /// All arguments are positional strings: IDs first, then display name, release name and
        /// versions. Swapping two of them still compiles. baseRelease arrives as a name and is
        /// converted here.
        /// </summary>
        public ReleaseInfo(string samFirmwareId,
            string coreFirmwareId,
            string sideCarFirmwareId,
            string smartModuleFirmwareId,
            string displayName,
            string baseRelease,
            string samVersion,
            string coreVersion,
            string sideCarVersion,
            string smartModuleVersion)
        {
            this.samFirmwareId = samFirmwareId;
            this.coreFirmwareId = coreFirmwareId;
            this.sideCarFirmwareId = sideCarFirmwareId;
            this.smartModuleFirmwareId = smartModuleFirmwareId;

            this.displayName = displayName;
            // The conversion happens once, so BaseRelease comparisons elsewhere are plain enum
            // comparisons.
            this.baseRelease = GetReleaseFromName(baseRelease);
            this.coreVersion = coreVersion;
            this.samVersion = samVersion;
            this.sideCarVersion = sideCarVersion;
            this.smartModuleVersion = smartModuleVersion;
        }

        #endregion

        #region Public API

        public string SamFirmwareId
        {
            get { return samFirmwareId; }
        }

        public string CoreFirmwareId
        {
            get { return coreFirmwareId; }
        }

        public string SideCarFirmwareId
        {
            get { return sideCarFirmwareId; }
        }

        public string SmartModuleFirmwareId
        {
            get { return smartModuleFirmwareId; }
        }

        public string DisplayName
        {
            get { return displayName; }
        }

        /// <summary>
        /// ReleaseIdentifier compares this value with requested Release values and with enum order.
        /// </summary>
        public Release BaseRelease
        {
            get { return baseRelease; }
        }

        public string SamVersion
        {
            get { return samVersion; }
        }

        public string CoreVersion
        {
            get { return coreVersion; }
        }

        public string SideCarVersion
        {
            get { return sideCarVersion; }
        }

        public string SmartModuleVersion
        {
            get { return smartModuleVersion; }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Converts the name with Util.GetEnumFromDescription and casts the result to Release.
        /// </summary>
        private Release GetReleaseFromName(string name)
        {
            return (Release)Util.GetEnumFromDescription(name, typeof(Release));
        }

        #endregion

        /// <summary>
        /// Produces one labelled line per field, ten in all, each ending with the platform newline
        /// and using the short labels SAM, FW, SNC and SM.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("Display Name: " + displayName);
            builder.AppendLine("Base Release: " + baseRelease.ToString());
            builder.AppendLine("SAM ID: " + samFirmwareId);
            builder.AppendLine("FW ID: " + coreFirmwareId);
            builder.AppendLine("SNC ID: " + sideCarFirmwareId);
            builder.AppendLine("SM ID: " + smartModuleFirmwareId);
            builder.AppendLine("SAM Version: " + samVersion);
            builder.AppendLine("FW Version: " + coreVersion);
            builder.AppendLine("SNC Version: " + sideCarVersion);
            builder.AppendLine("SM Version: " + smartModuleVersion);

            return builder.ToString();
        }
    }
}
