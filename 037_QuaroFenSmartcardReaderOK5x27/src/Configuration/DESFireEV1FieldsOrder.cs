/*
 * A five-slot field order for DESFire EV1 covering CSN, PACS and three custom fields. It reuses
 * PicopassFieldsOrder's repeat check and 5-byte hex encoding unchanged.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{    
    public class DESFireEV1FieldsOrder : PicopassFieldsOrder
    {
        public DESFireEV1FieldsOrder(PicopassFieldsOrder.FieldsOrderValue value1, PicopassFieldsOrder.FieldsOrderValue value2, PicopassFieldsOrder.FieldsOrderValue value3, PicopassFieldsOrder.FieldsOrderValue value4, PicopassFieldsOrder.FieldsOrderValue value5)
            : base(value1, value2, value3, value4, value5)
        {
        }

        public DESFireEV1FieldsOrder(string encoded)
            : base(encoded)
        {
        }
    }
}
