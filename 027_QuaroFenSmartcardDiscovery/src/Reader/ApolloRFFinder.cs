using System;
using System.Collections.Generic;

using log4net;

using QuaroFen.Smartcard.PCSC;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Reader.OK5x27;
using System.Reflection;

namespace QuaroFen.Smartcard.Discovery.Reader
{
    public class ApolloRFFinder
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public ApolloRFFinder()
        {
        }

        /// <summary>
        /// Finds TORTENIX ApolloRF 5127-RF readers in the current system.
        /// </summary>
        /// <returns>List of ApolloRF readers in the current system.</returns>
        public List<ApolloRF> Find()
        {
            List<ApolloRF> readers = new List<ApolloRF>();
            List<string> readerNames = PCSC.PCSC.GetReaderNameList(ReaderEnumerationMode.ALL);
            foreach (string readerName in readerNames)
            {
                ApolloRF rdr = ApolloRF.GetApolloRF(readerName);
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
        public List<PICCInfo> FindMedia(ApolloRF reader, IEnumerable<RF_Protocol> allowedProtocols)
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
        public List<PICCInfo> FindMedia(ApolloRF reader, IEnumerable<RF_Protocol> allowedProtocols, bool onlyUniquePicc)
        {
            // This list is returned even when discovery throws. In that case the caller gets
            // whatever was added before the exception, and the error is not reported.
            List<PICCInfo> icc = new List<PICCInfo>();
            try
            {
                List<PICCInfo> allPiccInfo = new List<PICCInfo>();
                List<PICCInfo> readerPiccInfo = new List<PICCInfo>();

                // A failure on one protocol is logged, and the remaining protocols are still
                // searched.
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
                    List<PICCInfo> unqueList = new List<PICCInfo>();
                    foreach (PICCInfo piccInfo in allPiccInfo)
                    {
                        // Contains relies on PICCInfo.Equals. If that method is not overridden, it
                        // compares references, and every entry counts as unique.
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
                    // readerPiccInfo is not read after this point, so adding to it here only makes
                    // the list longer.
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
                // Runs on every exit path, so the reader is always left with no protocol set.
                reader.SetProtocol(RF_Protocol.NONE);
            }
            return icc;
        }
    }
}
