/*
 * Defines two security choices, each tagged with a four-character code string in a
 * DescriptionAttribute.
 */
using System.ComponentModel;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware
{
    public enum SecurityModel
    {
        [Description("0101")] AES_128,
        [Description("0102")] DES_128
    }
}
