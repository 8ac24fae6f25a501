/*
 * Serial line speeds whose numeric values equal the bits-per-second rate, so casting a member to
 * int gives the rate directly.
 */
namespace QuaroFen.ArtemisManager
{
    public enum BaudRate
    {
        _9600 = 9600,
        _14400 = 14400,
        _19200 = 19200,
        _38400 = 38400,
        _57600 = 57600,
        _115200 = 115200,
        _230400 = 230400,
        _460800 = 460800,
        _576000 = 576000,
        /// <summary>
        /// The BaudrateNNN names are aliases with the same values as the underscore names; 14400
        /// has no alias.
        /// </summary>
        Baudrate9600 = _9600,
        Baudrate19200 = _19200,
        Baudrate38400 = _38400,
        Baudrate57600 = _57600,
        Baudrate115200 = _115200,
        Baudrate230400 = _230400,
        Baudrate460800 = _460800,
        Baudrate576000 = _576000
    }
}
