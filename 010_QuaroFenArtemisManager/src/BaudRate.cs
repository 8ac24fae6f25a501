namespace QuaroFen.ArtemisManager
{
    /// <summary>
    /// Each member's value is the line speed in bits per second.
    /// </summary>
    public enum BaudRate
    {
        _9600 = 9600,
        _14400 = 14400,
        _19200 = 19200,
        _38400 = 38400,
        _57600 = 57600,
        _115200 = 115200
    }
}
