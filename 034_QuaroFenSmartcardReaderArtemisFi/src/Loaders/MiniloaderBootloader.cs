/*
 * Sends firmware and configuration scripts to smart card targets as hex command strings, one
 * transmit per record. MiniloaderBootloader puts a header command carrying a reset count and a
 * mode byte in front of the records, sends them all to a MiniLoader, accepts 9000 or 6381 as
 * status word, reports progress and finally resets the target twice. Sle88ConfigScriptRunner sends
 * script records over ITransmit, accepts only 9000, and can cold reset the target afterwards. Both
 * stop at the first unexpected status word with an InvalidResponseException naming the record
 * index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaroFen.Smartcard.Reader;
using QuaroFen.SDI.WebServices;
using QuaroFen.SDI.SnmpV3;
using QuaroFen.Smartcard.CardEdge.Artemis;
using System.Security.Cryptography;
using QuaroFen;
using QuaroFen.Exceptions;
using log4net;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware.Loaders
{
    /// <summary>
    /// The Miniloader bootloader
    /// </summary>
    public class MiniloaderBootloader
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        private const string MINILOADER_CLASS = "A0";
        private const string MINILOADER_PUT_DATA_INS = "DA";
        private const string MINILOADER_SET_COUNTERS_TAG = "08";
        private const string MINILOADER_LOAD_DATA_TAG = "02";

        #region events
        public event EventHandler<ProgressEventArgs> OnProgress;
        #endregion

        #region Properties   
     
        /// <summary>
        /// Selects the last byte of the header command: 01 when true (the constructor default), 00
        /// when false.
        /// </summary>
        private bool m_releaseMode;
        
        public bool ReleaseMode
        {
            get { return m_releaseMode; }
            set { m_releaseMode = value; }
        }

        /// <summary>
        /// Written into the header command as eight hex digits, most significant first; defaults to
        /// 20.
        /// </summary>
        private int m_resetNumberPriorAutoSwitch;
        public int NumberOfResetPriorAutoSwitch
        {
            get { return m_resetNumberPriorAutoSwitch; }
            set { m_resetNumberPriorAutoSwitch = value; }
        }
        #endregion

        #region Constructors
        public MiniloaderBootloader()
        {
            m_releaseMode = true;
            m_resetNumberPriorAutoSwitch = 20;
        }

        #endregion

        #region Bootloader methods
        ///<summary>Load a bootloader firmware file onto a target (typically a Miniloader chip)
        ///</summary>
        /// <param name="records">the firmware file to load</param>
        /// <param name="miniLoader">target</param>
        /// <exception cref="InvalidResponseException">Thrown when response other than success is seen</exception>
        public void Load(List<string> records, MiniLoader miniLoader)
        {
            log.Info("Loading the Firmware via Miniloader  ...(Can take a minute)");
            // Bytes A0 DA 08 00 05 followed by five data bytes, the four-byte reset count and one
            // mode byte; with the defaults the whole command is A0DA0800050000001401.
            string command = "A0DA080005" + m_resetNumberPriorAutoSwitch.ToString("X8");
            
            if (m_releaseMode)
            {
                command += "01"; // Release mode
            }
            else
            {
                command += "00"; // Test mode
            }
            // The caller's list is changed, so calling Load again with it sends two header
            // commands. The indices below, including the one in the error message, count the
            // header as record 0, so the file's first record is record 1.
            records.Insert(0, command);

            for (int i = 0; i < records.Count; i++)
            {
                var record = records[i];

                log.DebugFormat("Snd -> {0}", record);
                string sw = miniLoader.Transmit(record, out var response);
                if(!string.IsNullOrEmpty(response))
                    log.DebugFormat("Rcv <- {0}", response);               
                log.DebugFormat("SW <- {0}", sw);
                if (sw != "9000" && sw != "6381") // Also accept 6381
                {
                    string msg = string.Format("Expected Status Word 9000 or 6381 but got {0} on record {1}.", sw, i);
                    log.Error(msg);
                    throw new InvalidResponseException(msg);
                }

                // Taken before the record counts as done: with a header plus three records the
                // events report 0, 25, 50, 75, then 100 after the loop.
                if (OnProgress != null)                
                    OnProgress(this,new ProgressEventArgs((i * 100) / records.Count));

            }

            if (OnProgress != null)                
                OnProgress(this,new ProgressEventArgs(100));

            log.Info("Firmware load completed.");
            // Reached only when every record was accepted; a failed record throws before the
            // target is reset.
            miniLoader.Reset();
            miniLoader.Reset();
        }
        #endregion

    }


    public class Sle88ConfigScriptRunner
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region events
        public event EventHandler<ProgressEventArgs> OnProgress;
        #endregion

        #region Bootloader methods

        /// <summary>
        /// Same loop as the Miniloader one but with no header command, only 9000 accepted and no
        /// closing 100 percent event.
        /// </summary>
        private void Load(List<string> records, ITransmit transport)
        {
            log.Info("Running the config script...");

            for (var i = 0; i < records.Count; i++)
            {
                var sw = transport.Transmit(records[i]);
                if (sw != "9000")
                {
                    var msg = String.Format(
                        "Expected Status Word 9000 but got {0} on record {1}.",
                        sw, i);
                    log.Error(msg);
                    throw new InvalidResponseException(msg);
                }

                if (OnProgress != null)
                    OnProgress(this, new ProgressEventArgs((i * 100) / records.Count));
            }
            log.Info("Finished running script.");
        }

        ///<summary>Run a config script on a target
        ///</summary>
        /// <param name="records">the script records to send</param>
        /// <param name="pcsc">target</param>
        /// <param name="reset">cold reset the target afterwards</param>
        public void Load(List<string> records, Smartcard.PCSC.IPCSC pcsc, bool reset)
        {
            // The IPCSC object must also implement ITransmit, or this cast throws
            // InvalidCastException before anything is sent; the cold reset runs only after every
            // record returned 9000.
            Load(records, (ITransmit)pcsc);
            if (reset)
            {
                pcsc.ColdReset();
            }
        }

       
        #endregion
    }

    
}
