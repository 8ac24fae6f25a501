/*
 * A four-slot field order for DESFire covering CSN and three custom fields. It reuses
 * UltralightFieldsOrder's repeat check and 4-byte hex encoding.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class DESFireFieldsOrder : UltralightFieldsOrder
    {
        public DESFireFieldsOrder(UltralightFieldsOrder.FieldsOrderValue value1, UltralightFieldsOrder.FieldsOrderValue value2, UltralightFieldsOrder.FieldsOrderValue value3, UltralightFieldsOrder.FieldsOrderValue value4)
            : base(value1, value2, value3, value4)
        {
        }
        
        public DESFireFieldsOrder(string encoded)
            : base(encoded)
        {
        }
    }
}
