/*
 * Configures a base map for magnetic-stripe cards, storing the card type and exposing the
 * card-location byte as the track number.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Applications.DataMapper
{
    public class MagStripDataMap : BaseDataMap
    {

        public MagStripDataMap(DataMapIndex mapIndex, DataMapDataStruct dataStruct)
            : base(mapIndex, dataStruct)
        {
            DataMapCardType = DataMapCardType.MagStripe;

        }

        public byte Track { get { return CardLocation; } set { CardLocation = value; } }

    }
}
