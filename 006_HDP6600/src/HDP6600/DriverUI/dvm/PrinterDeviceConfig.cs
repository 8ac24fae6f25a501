using System.Runtime.Serialization;

namespace HDP6600.DriverUI.dvm
{
    /// <summary>
    /// Printer configuration as set by HDP6600SU. It is cached in the spooler's printer data as
    /// JSON, so the members keep their names.
    /// </summary>
    [DataContract]
    public class PrinterDeviceConfig
    {
        /// <summary>
        /// Lamination module 1 installed
        /// </summary>
        [DataMember]
        public bool LaminationModule1
        {
            get;
            set;
        }
        /// <summary>
        /// Lamination module 2 installed
        /// </summary>
        [DataMember]
        public bool LaminationModule2
        {
            get;
            set;
        }
    }
}
