using System;
using System.Collections.Generic;

using log4net;

using QuaroFen.Smartcard.PCSC;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Reader.OK5x21;
using System.Reflection;

namespace QuaroFen.Smartcard.Discovery.Reader
{
    public class RC632ReaderFinder
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public RC632ReaderFinder()
        {
        }

        /// <summary>
        /// Finds an TORTENIX RC632 reader in the host computer.
        /// </summary>
        /// <returns>List of RC632 readers in the current system.</returns>
        public List<RC632> Find()
        {
            List<RC632> readers = new List<RC632>();
            List<string> readerNames = QuaroFen.Smartcard.PCSC.PCSC.GetReaderNameList(ReaderEnumerationMode.ALL);
            foreach (string readerName in readerNames)
            {
                RC632 rdr = RC632.GetRC632Reader(readerName);
                if (rdr != null)
                {
                    readers.Add(rdr);
                }
            }
            return readers;
        }

        /// <summary>
        /// Finds non-contact media for enabled protocols. Unless you have media
        /// that contains the same serial number for different protocols, this call
        /// will yield only results that are unique for all enabled protocols.
        /// </summary>
        /// <param name="reader">Reader to use.</param>
        /// <param name="allowedProtocols">collection of protocols.</param>
        /// <returns>List of PICCInfo of media located.</returns>
        public List<PICCInfo> FindMedia(IRC632 reader, IEnumerable<RF_Protocol> allowedProtocols)
        {
            return FindMedia(reader, allowedProtocols, true);
        }

        /// <summary>
        /// Finds non-contact media for enabled protocols. 
        /// </summary>
        /// <param name="reader">Reader to use.</param>
        /// <param name="allowedProtocols">collection of protocols.</param>
        /// <param name="onlyUniquePicc">true if you need only uniqe piccs, false otherwise.</param>
        /// <returns>List of PICCInfo of media located.</returns>
        public List<PICCInfo> FindMedia(IRC632 reader, IEnumerable<RF_Protocol> allowedProtocols, bool onlyUniquePicc)
        {
            List<PICCInfo> icc = new List<PICCInfo>();
            try
            {
                List<PICCInfo> allPiccInfo = new List<PICCInfo>();
                List<PICCInfo> readerPiccInfo = new List<PICCInfo>();
                
                foreach (RF_Protocol protocol in allowedProtocols)
                {
                    log.Info("Discover " + reader.ReaderName + " for protocol: " + protocol);
                    List<PICCInfo> piccInfo = new List<PICCInfo>();
                    try
                    {
                        IPICCFinder piccFinder = PiccFinderFactory.Create(protocol, reader);
                        piccFinder.Find(piccInfo);
                        allPiccInfo.AddRange(piccInfo);
                    }
                    catch (Exception ex)
                    {
                        log.Error("Exception on discover " + reader.ReaderName + " for protocol: " + protocol, ex);
                    }
                }

                if (onlyUniquePicc == false)
                {
                    foreach (PICCInfo piccInfo in allPiccInfo)
                    {
                        readerPiccInfo.Add(piccInfo);
                    }
                }
                else
                {
                    // Keeps the first occurrence of each entry and preserves the order in which
                    // entries were found.
                    List<PICCInfo> unqueList = new List<PICCInfo>();
                    foreach (PICCInfo piccInfo in allPiccInfo)
                    {
                        if (!unqueList.Contains(piccInfo))
                        {
                            readerPiccInfo.Add(piccInfo);
                            unqueList.Add(piccInfo);
                        }
                    }
                }
                if (readerPiccInfo.Count > 0)
                {
                    icc.AddRange(readerPiccInfo);
                    log.Info("Found " + readerPiccInfo.Count + " card(s) on reader " + reader.ReaderName);
                    // Each card is logged once. The list built above is not read after this point.
                    foreach (PICCInfo card in icc)
                    {
                        log.Info(string.Empty);
                        log.Info(card.ToString());
                        log.Info(string.Empty);
                        readerPiccInfo.Add(card);
                    }
                }
                else
                {
                    log.Info("Found no media on reader " + reader.ReaderName);
                }
            }
            catch
            {

            }
            finally
            {
                reader.SetProtocol(RF_Protocol.NONE);
            }
            return icc;
        }
    }

}
