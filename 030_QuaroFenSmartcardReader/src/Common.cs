/*
 * Describes the serial-line settings a reader connection can be tried with. UartSettings pairs one
 * baud rate, parity and stop-bit value. GetSearchSpace builds every combination of the three
 * enums, and GetArtemisSearchSpace narrows that list to the single 9600 baud, no parity, two stop
 * bits entry.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace QuaroFen.Smartcard.Reader
{
    /// <summary>
    /// Each member's numeric value is the bit rate itself, so a cast to int gives the rate. The
    /// leading underscore is needed because an identifier cannot begin with a digit.
    /// </summary>
    public enum BaudRate
    {
        _9600 = 9600,
        _19200 = 19200,
        _38400 = 38400,
        _57600 = 57600,
        _115200 = 115200,
        _230400 = 230400,
        _460800 = 460800,
        _576000 = 576000
    }

    /// <summary>
    /// Represents a single UART configuration.
    /// </summary>
    public class UartSettings
    {
        #region Constructor

        public UartSettings(BaudRate baudRate, System.IO.Ports.Parity parity, System.IO.Ports.StopBits stopBits)
        {
            this.BaudRate = baudRate;
            this.Parity = parity;
            this.StopBits = stopBits;
        }       

        #endregion

        #region Public Static Methods

        /// <summary>
        /// The nested loops over Enum.GetValues give the full cross product with baud rate
        /// outermost: 8 rates × 5 parities × 4 stop-bit values yields 160 entries.
        /// </summary>
        public static List<UartSettings> GetSearchSpace()
        {
            List<UartSettings> searchSpace = new List<UartSettings>();

            foreach (BaudRate baudRate in Enum.GetValues(typeof(BaudRate)))
            {
                foreach (System.IO.Ports.Parity parity in Enum.GetValues(typeof(System.IO.Ports.Parity)))
                {
                    foreach (System.IO.Ports.StopBits stopBits in Enum.GetValues(typeof(System.IO.Ports.StopBits)))
                    {
                        searchSpace.Add(new UartSettings(
                            baudRate,
                            parity,
                            stopBits
                        ));
                    }
                }
            }
            return searchSpace;
        }

        public static List<UartSettings> GetArtemisSearchSpace()
        {
            List<UartSettings> searchSpace = GetSearchSpace();

            // Walking from the end keeps RemoveAt from shifting entries not yet checked. Every
            // entry differing in rate, parity or stop bits is dropped, leaving one.
            for (int k = searchSpace.Count - 1; k >= 0; k--)
            {
                if (searchSpace[k].BaudRate != BaudRate._9600 || searchSpace[k].Parity != System.IO.Ports.Parity.None || searchSpace[k].StopBits != System.IO.Ports.StopBits.Two)
                {
                    searchSpace.RemoveAt(k);
                }
            }
            return searchSpace;
        }
        #endregion

        #region Public Fields

        public BaudRate BaudRate { get; set; }

        public System.IO.Ports.Parity Parity { get; set; }

        public System.IO.Ports.StopBits StopBits { get; set; }

        #endregion
    }
}
