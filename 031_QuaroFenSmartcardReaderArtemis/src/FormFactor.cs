/*
 * Reader form factors whose Description text holds the model number or OEM; members take implicit
 * values 0 to 5 in declaration order.
 */
using System.ComponentModel;

namespace QuaroFen.Smartcard.Reader.Artemis
{
    public enum FormFactor
    {
        [DescriptionAttribute("10")]
        Form10,
        [DescriptionAttribute("15")]
        Form15,
        [DescriptionAttribute("30")]
        Form30,
        [DescriptionAttribute("40")]
        Form40,
        [DescriptionAttribute("90")]
        Form90,
        [DescriptionAttribute("OEM")]
        FormOEM
    };
}
