using System.ComponentModel;

namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
    /// <summary>
    /// Error codes of the Picopass programmer's interpreter, read from the two bytes of its error
    /// data. Values in the order PicopassProgrammer first names them, from 0x0001 on.
    /// </summary>
    public enum PicopassProgrammerStatus : ushort
    {
        [Description("No credentials in the card")]
        NO_CREDENTIALS_IN_CARD = 0x0001
    }
}
