using System;
using System.Collections.Generic;

using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.PCSC;

namespace QuaroFen.Smartcard.Discovery
{
    /// <summary>
    /// A PICC finder for the T=0/T=1 protocol (contact card use this protocol)
    /// </summary>
    public class ISO7816T0T1Finder : IPICCFinder
    {
        RF_IReader reader;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="reader"></param>
        public ISO7816T0T1Finder(RF_IReader reader)
        {
            this.reader = reader;
        }
        static readonly log4net.ILog log = log4net.LogManager.GetLogger (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The RF Protocol for this finder
        /// </summary>
        public RF_Protocol Protocol
        {
            get
            {
                return RF_Protocol.ISO7816_T0T1;
            }
        }


        /// <summary>
        /// Find a T=0/T=1 card
        /// </summary>
        /// <param name="piccInfo">the found PICC is added to this list</param>
        public void Find(List<PICCInfo> piccInfo)
        {
            PICCInfo p = RunAnticollision();
            if (p != null)
            {
                piccInfo.Add(p);
            }
        }

        /// <summary>
        /// The PC/SC Driver automatically selects an ISO7816 PICC
        /// </summary>
        /// <param name="piccInfo"></param>
        /// <returns>true if the 'selection' was successful</returns>
        public bool Select(PICCInfo piccInfo)
        {
            throw new NotSupportedException("This protocol does not have a separate selection stage");
        }

        /// <summary>
        /// Returns the PICCInfo representing the card that has been found through execution of the T0/T1 activation sequence
        /// </summary>
        /// <remarks>
        /// From the point of view of the PC/SC API, the T=0/T=1 activation sequence does not involve a separate anticollision
        /// function like other PICC standards, but does both the find-and-select in one step.
        /// Instead of using SCardTransmit, a card is plugged into the reader and the ATR read using a connect-to-card command.
        /// </remarks>
        public PICCInfo RunAnticollision()
        {
            // Every reader is listed, contact readers included; the first reader that accepts a
            // connection wins.
            List<string> readerList = PCSC.PCSC.GetReaderNameList(ReaderEnumerationMode.ALL);
            foreach (string readerName in readerList)
            {
                try
                {
                    using (PCSC.PCSC pcsc = new PCSC.PCSC(readerName, ShareMode.SHARED, ProtocolType.Tout))
                    {
                        var p = new PICCInfo();
                        // The ATR is stored in ATS, not in PcscAtr.
                        p.ATS = pcsc.ATR;
                        p.Protocol = RF_Protocol.ISO7816_T0T1;

                        // Returning inside the using block disposes the connection, so the card is
                        // not held open afterwards.
                        return p;
                    }
                }
                catch(Exception e)
                {
                    // Any failure to connect, for whatever reason, is logged at debug level and
                    // the next reader is tried.
                    log.Debug ("No card in reader: " + e.Message);

                    // Try next reader
                }
            }
            // No card
            return null;
        }
    }
}
