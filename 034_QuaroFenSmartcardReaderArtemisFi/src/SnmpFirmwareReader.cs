/*
 * Builds the base firmware records and then puts one configuration record at the front, made from
 * the auto-switch reset count and the release flag.
 */
using QuaroFen.FileReaders;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware 
{
    public class SnmpFirmwareReader : FirmwareFileReader 
    {
        public SnmpFirmwareReader() {
            ReleaseMode = true;
            NumberOfResetPriorAutoSwitch = 20;
        }

        public bool ReleaseMode { get; set; }
        public int NumberOfResetPriorAutoSwitch { get; set; }
        
        protected override void BuildRecords() 
        {
            base.BuildRecords();

            string apdu = "080005";
            // The count is written as eight hex digits. With the default of 20 the record is
            // 080005, then 00000014, then 01.
            apdu += NumberOfResetPriorAutoSwitch.ToString("X8");
            if (ReleaseMode) { apdu += "01"; } else { apdu += "00"; }
            Records.Insert(0, apdu);
        }
    }
}
