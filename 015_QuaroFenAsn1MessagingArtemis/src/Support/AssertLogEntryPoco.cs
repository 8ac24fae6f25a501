/*
 * Plain settable record holding one assert-log entry's fields as raw numbers, together with its
 * CRC result and description text; AssertLogEntryWrapper reads it in one constructor and fills it
 * in ToPoco.
 */
namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    public class AssertLogEntryPoco
    {
        public AssertLogEntryPoco()
        {

        }
        public byte AssertLogSource { get; set; }
        public long FileId { get; set; }
        public long LineNo { get; set; }
        public long ExtraInfo1 { get; set; }
        public long ExtraInfo2 { get; set; }
        public long Checksum { get; set; }
        public bool IsCrcValid { get; set; }
        public string HumanReadeableDescription { get; set; }
    }
}
