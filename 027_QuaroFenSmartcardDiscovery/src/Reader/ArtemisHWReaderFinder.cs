using System;
using System.Collections.Generic;
using System.IO.Ports;

using log4net;

using QuaroFen.Smartcard.Reader.Artemis;
using System.Reflection;

namespace QuaroFen.Smartcard.Discovery.Reader
{
    public class ArtemisHWReaderFinder
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public ArtemisHWReaderFinder()
        {
        }
        /// <summary>
        /// Finds the first Artemis 1027-L2 reader in the current system by COM port.
        /// </summary>
        /// <param name="comPort">The COM port to search for the reader. If null, all COM ports are scanned.</param>
        /// <returns>The Artemis reader, or null if no reader was found.</returns>
        public static ArtemisHWReader Find(string comPort)
        {
            // This reader is disposed when the using block ends. Only the port name found by the
            // probe is kept.
            ArtemisHWReader artemisHWReader = null;
            if (string.IsNullOrEmpty(comPort))
            {
                log.Info("Auto discovery.");
                List<string> portList = USBDeviceFinder.FindUsbComDevices();
                foreach (string port in portList)
                {
                    try
                    {
                        // A port counts as found when the reader's constructor does not throw. The
                        // probe instance is disposed immediately, and the reader is opened again
                        // below.
                        using (artemisHWReader = new ArtemisHWReader(port, true))
                        {
                            comPort = port;
                            break;
                        }
                    }
                    catch { } // if not successfull probe next port...
                }
            }
            else
            {
                log.InfoFormat("Discovery on given COM-Port \"{0}\"", comPort);
            }

            // When the scan finds no reader, comPort is still null or empty, and execution falls
            // through to the final throw.
            if (Util.HasData(comPort))
            {
                try
                {
                    log.Info("Initializing reader: " + comPort);
                    artemisHWReader = new ArtemisHWReader(comPort, true);
                    return artemisHWReader;
                }
                catch (Exception ex)
                {
                    // ErrorFormat takes ex as a format argument, not as an exception, so no stack
                    // trace is logged.
                    log.ErrorFormat("Could not start discovery process.", ex);
                    throw new DiscoveryException("Could not start discovery process.");
                }
            }
            log.Error("Discovery failed. No reader available.");
            throw new DiscoveryException("Discovery failed. No reader available.");
        }
        /// <summary>
        /// Finds one, multiple or all Artemis 1027-L2 readers in the current system.
        /// </summary>
        /// <param name="comPort">The COM port to search for the reader. If null, all COM ports are scanned.</param>
        /// <returns>List of Artemis readers, empty list if no reader was found.</returns>
        public static List<ArtemisHWReader> FindAll(string comPort)
        {
            List<ArtemisHWReader> artemisHWReaderList = new List<ArtemisHWReader>();
            List<string> portList = new List<string>();
            if (string.IsNullOrEmpty(comPort))
            {
                portList.AddRange(USBDeviceFinder.FindUsbComDevices());
            }
            else
            {
                portList.Add(comPort);
            }

            foreach (string port in portList)
            {
                log.InfoFormat("Check port {0}", port);
                // Creating and disposing a SerialPort does not open the port.
                SerialPort sp = new SerialPort(port); sp.Dispose();
                try
                {
                    // Readers added to the list stay open. The caller owns them and must dispose
                    // them.
                    ArtemisHWReader artemisHWReader = new ArtemisHWReader(port, true);
                    artemisHWReaderList.Add(artemisHWReader);
                    log.Info("Found Artemis at this port");
                }
                catch { } // if not successfull probe next port...
            }
            return artemisHWReaderList;
        }
        
        /// <summary>
        /// Finds one, multiple or all Artemis 1027-L2 readers in the current system.
        /// </summary>
        /// <returns>List of Artemis readers com port names.</returns>
        public static List<string> FindPorts()
        {
            
            log.Info("Auto discovery.");
            
            List<string> portList = USBDeviceFinder.FindUsbComDevices();
            List<string> availableArtemisPortList = new List<string>();
            foreach (string port in portList)
            {
                try
                {
                    // Each probe opens the reader and closes it again. Only the port names are
                    // returned.
                    using (ArtemisHWReader artemisHWReader = new ArtemisHWReader(port, true))
                    {
                        availableArtemisPortList.Add(port);
                    }
                }
                catch { } // if not successfull probe next port...
            }


            return availableArtemisPortList;
        }
    }
}
