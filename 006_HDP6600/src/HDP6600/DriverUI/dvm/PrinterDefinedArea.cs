using System.Runtime.Serialization;

namespace HDP6600.DriverUI.dvm
{
    /// <summary>
    /// Areas as defined in rip.ini. It is cached in the spooler's printer data as JSON, so the
    /// members keep their names.
    /// </summary>
    [DataContract]
    public class PrinterDefinedArea
    {
        public PrinterDefinedArea()
        {
            // One page per card side: front and back.
            MaxPageCount = 2;
        }
        /// <summary>
        /// Number of pages (card sides) that hold area selections
        /// </summary>
        [DataMember]
        public int MaxPageCount
        {
            get;
            set;
        }
    }
}
