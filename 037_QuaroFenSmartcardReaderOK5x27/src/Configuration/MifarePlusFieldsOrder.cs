/*
 * Gives the MIFARE Plus fields order its own type by passing the four order values, or an encoded
 * string, to its base unchanged.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class MifarePlusFieldsOrder : UltralightFieldsOrder
    {
        public MifarePlusFieldsOrder(FieldsOrderValue value1, FieldsOrderValue value2, FieldsOrderValue value3, FieldsOrderValue value4) : 
            base(value1, value2, value3, value4)
        {
        }

        public MifarePlusFieldsOrder(string encoded) : base(encoded) { }
    }
}
