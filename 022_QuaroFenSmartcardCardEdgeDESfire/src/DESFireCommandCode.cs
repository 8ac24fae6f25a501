/*
 * These bytes go into the INS field when BuildISOWrap wraps a native DESfire command.
 */
namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// Native DESfire command codes.
    /// </summary>
    public enum DESFireCommandCode : byte
    {
        Authenticate = 0x0A,
        AuthenticateISO = 0x1A,
        AuthenticateAES = 0xAA,
        CreateApplication = 0xCA,
        CreateStdDataFile = 0xCD,
        GetDFNames = 0x6D,
        GetISOFileIds = 0x61,
        FreeMemory = 0x6E,
        SetConfiguration = 0x5C,
        ReadData = 0xBD,
        WriteData = 0x3D,
        /// <summary>
        /// SendISOWrap sends this code with no data to fetch each further frame while the card
        /// answers AdditionalFrame.
        /// </summary>
        NextFrame = 0xAF
    }
}
