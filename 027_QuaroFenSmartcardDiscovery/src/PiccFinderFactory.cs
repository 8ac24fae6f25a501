using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Reader.OK5x27;

namespace QuaroFen.Smartcard.Discovery
{
    /// <summary>
    /// Factory for creating finder whcih specialises each finder according to the reader in use and the RF protocol requested
    /// </summary>
    public class PiccFinderFactory
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PiccFinderFactory()
        {
        }

        
        /// <summary>
        /// Creates an IPICCFinder class for multiple PICC detection functionality
        /// Specialisation is done for readers which do not directly support the RF protocol requested
        /// </summary>
        public static IPICCFinder Create(RF_Protocol protocol, RF_IReader reader)
        {
            IPICCFinder p = null;
            switch (protocol)
            {
                // PROXIMITY and MIFARE share the 14443-A finder; the extra flag distinguishes
                // them.
                case RF_Protocol.PROXIMITY:
                    p = new ISO14443_AFinder(reader, true);
                    break;
                case RF_Protocol.MIFARE:
                    p = new ISO14443_AFinder(reader);
                    break;
                case RF_Protocol.ISO14443_B:
                    p = new ISO14443_BFinder(reader);
                    break;
                case RF_Protocol.ISO15693_PICO:
                    p = new PICO15693Finder(reader);
                    break;
                case RF_Protocol.ISO15693:
                    p = new ISO15693Finder(reader);
                    break;
                case RF_Protocol.ISO7816_T0T1:
                    p = new ISO7816T0T1Finder(reader);
                    break;
                case RF_Protocol.PICO_ISO14443_B:
                // Any protocol not listed above falls back to the PICO 14443-B finder, never to
                // null.
                default:
                    p = new PICOISO1443_BFinder(reader);
                    break;
            }
            return p;
        }

    }
}
