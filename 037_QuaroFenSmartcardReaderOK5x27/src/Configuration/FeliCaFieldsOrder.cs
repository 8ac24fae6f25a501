/*
 * Byte code for FeliCa field order; CSN_FIELD, 0x00, is its only member.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public enum FeliCaFieldsOrder : byte
    {
        CSN_FIELD = 0x00
    }
}
