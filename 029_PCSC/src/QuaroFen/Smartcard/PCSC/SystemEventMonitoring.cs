using System;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;

using log4net;

namespace QuaroFen.Smartcard.PCSC
{
    /// <summary>
    /// Provides a class that allows monitoring the operations of the readers available in this system.
    /// </summary>
    /// 
    /// Usage example. 
    /// <code>
    /// SystemEventMonitoring monitor = new SystemEventMonitoring();
    /// monitor.CardInserted += new CardInsertedEvent(monitor_CardInserted);
    ///	monitor.CardRemoved += new CardRemovedEvent(monitor_CardRemoved);
    ///	monitor.ReaderAdded += new ReaderAddedEvent(monitor_ReaderAdded);
    ///	monitor.ReaderRemoved += new ReaderRemovedEvent(monitor_ReaderRemoved);
    ///	 monitor.Start();
    ///	 // Do any additional actions
    ///	 monitor.Stop();
    ///	 // When finishing
    ///	 monitor.Dispose();
    ///	 // The dispose method can be explicit, or by using other means.  
    /// </code>
    /// 
    public class SystemEventMonitoring : IDisposable
	{
        #region Attributes

        /// <summary>
        /// A private logger.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The list of readers to monitor.
        /// </summary>
        private ReaderStateInfo[] monitoredReaders;

        /// <summary>
        /// The resource manager context.
        /// </summary>
        private IntPtr hContext;

        /// <summary>
        /// The refresh interval for readers.
        /// </summary>
        private uint readerAddedRefreshInterval;

        /// <summary>
        /// The thread that will monitor the system.
        /// </summary>
        private Thread monitoringThread;

        /// <summary>
        /// The current monitoring status.
        /// </summary>
        private bool monitoring = false;

        /// <summary>
        /// Event handler for inserted cards.
        /// </summary>
        private CardInsertedEvent cardInsertedEvent;

        /// <summary>
        /// Event handler for removed cards.
        /// </summary>
        private CardRemovedEvent cardRemovedEvent;

        /// <summary>
        /// Event handler for added readers.
        /// </summary>
        private ReaderAddedEvent readerAddedEvent;

        /// <summary>
        /// Event handler for removed readers.
        /// </summary>
        private ReaderRemovedEvent readerRemovedEvent;
        /// <summary>
        /// Flag to check for disposal.
        /// </summary>
        private bool disposed = false;

        #endregion

        /// <summary>
        /// Constructs an instance of the SystemEventMonitoring class.
        /// </summary>
        public SystemEventMonitoring(uint readerAddedRefreshInterval)
            : this(readerAddedRefreshInterval, PCSC.GetReaderNameList(ReaderEnumerationMode.AllReaders).ToArray()) { }

        /// <summary>
        /// Constructs an instance of the SystemEventMonitoring class.
        /// </summary>
        /// <param name="readerAddedRefreshInterval">The refresh interval used for detecting new readers.</param>
        /// <param name="readersToMonitor">The list of readers to monitor.</param>
        public SystemEventMonitoring(uint readerAddedRefreshInterval, params string[] readersToMonitor)
        {
            if (log.IsDebugEnabled) log.Debug("SystemEventMonitoring()");
            try
            {
				this.readerAddedRefreshInterval = readerAddedRefreshInterval;
                // Scope 0 is the user scope. If the context cannot be made, the constructor throws
                // before any thread exists.
                ErrorType err = Interop.SCardEstablishContext(0u, IntPtr.Zero, IntPtr.Zero, ref hContext);
                if (err != ErrorType.SCARD_S_SUCCESS)
                {
                    throw new PCSCException(err);
                }
                List<string> list = new List<string>();
                // Create the readers list.
                foreach (string s in readersToMonitor)
                {
                    list.Add(s);
                }
                // The thread is created here but started only after the reader array is filled, so
                // MonitorFunction never sees it unset.
                monitoringThread = new Thread(new ThreadStart(MonitorFunction));
                monitoredReaders = new ReaderStateInfo[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    monitoredReaders[i] = new ReaderStateInfo();
                    monitoredReaders[i].ReaderName = list[i];
                    // Only EventState is set. The CurrentState passed to the first wait is
                    // whatever a new ReaderStateInfo holds.
                    monitoredReaders[i].EventState = ReaderStateFlags.SCARD_STATE_UNAWARE;
                }
                // Start monitoring thread.
                monitoringThread.Start();
            }
            finally
            {
                if (log.IsDebugEnabled) log.Debug("~SystemEventMonitoring()");
            }
        }
        /// <summary>
        /// Constructs an instance of the SystemEventMonitoring class. This instance uses a very slow refresh rate in order to detect readers while monitoring for card events.
        /// </summary>
        public SystemEventMonitoring()
            : this(1000) { }
        #region Handlers
        /// <summary>
        /// An event that notifies when a card is inserted in a reader.
        /// </summary>
        public event CardInsertedEvent CardInserted
        {
            add
            {
                CardInsertedEvent l = cardInsertedEvent;
                CardInsertedEvent c;
                // This is a lock-free subscribe. It builds a combined delegate from the value just
                // read and publishes it only if the field still holds that value; otherwise it
                // retries with the value CompareExchange returned. No handler is lost when two
                // threads subscribe at once.
                do
                {
                    c = l;
                    CardInsertedEvent n = (CardInsertedEvent)Delegate.Combine(c, value);
                    l = System.Threading.Interlocked.CompareExchange(ref cardInsertedEvent, n, c);
                } while (l != c);
            }
            remove
            {
                CardInsertedEvent l = cardInsertedEvent;
                CardInsertedEvent c;
                do
                {
                    c = l;
                    // Removing a handler that was never added leaves the list unchanged, and
                    // removing the last one sets the field to null.
                    CardInsertedEvent n = (CardInsertedEvent)Delegate.Remove(c, value);
                    l = System.Threading.Interlocked.CompareExchange(ref cardInsertedEvent, n, c);
                } while (l != c);
            }
        }

        /// <summary>
        /// An event that notifies when a card is removed from a reader.
        /// </summary>
        public event CardRemovedEvent CardRemoved
        {
            add
            {
                // This uses the same compare-and-swap retry as CardInserted, for both add and
                // remove.
                CardRemovedEvent l = cardRemovedEvent;
                CardRemovedEvent c;
                do
                {
                    c = l;
                    CardRemovedEvent n = (CardRemovedEvent)Delegate.Combine(c, value);
                    l = System.Threading.Interlocked.CompareExchange(ref cardRemovedEvent, n, c);
                } while (l != c);
            }
            remove
            {
                CardRemovedEvent l = cardRemovedEvent;
                CardRemovedEvent c;
                do
                {
                    c = l;
                    CardRemovedEvent n = (CardRemovedEvent)Delegate.Remove(c, value);
                    l = System.Threading.Interlocked.CompareExchange(ref cardRemovedEvent, n, c);
                } while (l != c);
            }
        }

        /// <summary>
        /// An event that notifies when a reader has been added to the system.
        /// </summary>
        public event ReaderAddedEvent ReaderAdded
        {
            add
            {
                // This uses the same compare-and-swap retry as CardInserted, for both add and
                // remove.
                ReaderAddedEvent l = readerAddedEvent;
                ReaderAddedEvent c;
                do
                {
                    c = l;
                    ReaderAddedEvent n = (ReaderAddedEvent)Delegate.Combine(c, value);
                    l = System.Threading.Interlocked.CompareExchange(ref readerAddedEvent, n, c);
                } while (l != c);
            }
            remove
            {
                ReaderAddedEvent l = readerAddedEvent;
                ReaderAddedEvent c;
                do
                {
                    c = l;
                    ReaderAddedEvent n = (ReaderAddedEvent)Delegate.Remove(c, value);
                    l = System.Threading.Interlocked.CompareExchange(ref readerAddedEvent, n, c);
                } while (l != c);
            }
        }

        /// <summary>
        /// An event that notifies when a reader has been removed from the system.
        /// </summary>
        public event ReaderRemovedEvent ReaderRemoved
        {
            add
            {
                // This uses the same compare-and-swap retry as CardInserted, for both add and
                // remove.
                ReaderRemovedEvent l = readerRemovedEvent;
                ReaderRemovedEvent c;
                do
                {
                    c = l;
                    ReaderRemovedEvent n = (ReaderRemovedEvent)Delegate.Combine(c, value);
                    l = System.Threading.Interlocked.CompareExchange(ref readerRemovedEvent, n, c);
                } while (l != c);
            }
            remove
            {
                ReaderRemovedEvent l = readerRemovedEvent;
                ReaderRemovedEvent c;
                do
                {
                    c = l;
                    ReaderRemovedEvent n = (ReaderRemovedEvent)Delegate.Remove(c, value);
                    l = System.Threading.Interlocked.CompareExchange(ref readerRemovedEvent, n, c);
                } while (l != c);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the refresh interval time for reader detection.
        /// </summary>
		public uint ReaderAddedRefreshInterval
        {
            get
            {
                return readerAddedRefreshInterval;
            }
			set 
			{
				// A new value takes effect at the next wait, since CheckCardState reads the field
				// on every call. It is in milliseconds, both as the wait timeout and as the sleep
				// when there are no readers.
				readerAddedRefreshInterval = value;
			}
        }

        /// <summary>
        /// Gets the current monitoring status.
        /// </summary>
        public bool IsMonitoring
        {
            get
            {
                // This reflects only the event flag. It does not tell whether the monitoring
                // thread is still alive.
                return monitoring;
            }
        }
        #endregion

        #region Control Functions
        /// <summary>
        /// Restarts the event monitoring; cancelling all existing calls, cancelling the monitoring thread, and restarting the monitoring thread.
        /// This may be useful when a new card or reader is added to the system.
        /// </summary>
        public void Reset()
        {
            if (log.IsDebugEnabled) log.Debug("Reset()");
            // SCardCancel comes first so the blocking SCardGetStatusChange returns
            // SCARD_E_CANCELLED and the thread leaves native code, since an abort is not delivered
            // while a thread sits in an unmanaged call. Join then waits for the old thread to end
            // before the reader array is replaced.
            try
            {
                // Cancel the card state change check so that we can add the reader
                Interop.SCardCancel(hContext);

                // Cancel the monitoring thread... 
                monitoringThread.Abort();
                monitoringThread.Join();
                monitoringThread = null;

                // Initialize the list of monitored readers...
                List<string> list = PCSC.GetReaderNameList(ReaderEnumerationMode.AllReaders);
                // The list is rebuilt from every reader in the system, so a reader subset given to
                // the constructor is not kept. All entries start over as unaware, and the
                // monitoring flag keeps its value.
                monitoredReaders = new ReaderStateInfo[list.Count];
	            for (int i = 0; i < list.Count; i++)
	            {
	                monitoredReaders[i] = new ReaderStateInfo();
	                monitoredReaders[i].ReaderName = list[i];
	                monitoredReaders[i].EventState = ReaderStateFlags.SCARD_STATE_UNAWARE;
	            }

                // Setup a new monitoring thread...
                monitoringThread = new Thread(new ThreadStart(MonitorFunction));
                // Start monitoring thread.
                monitoringThread.Start();
            }
            finally
            {
                if (log.IsDebugEnabled) log.Debug("~Reset()");
            }
        }

        /// <summary>
        /// Stops the monitoring of events.
        /// </summary>
        public void Stop()
        {
            if (log.IsDebugEnabled) log.Debug("Stop()");
            try
            {
                try
                {
                    // Stop only clears the flag; the thread keeps waiting and tracking reader
                    // state. While stopped, card and reader-removal events are suppressed and
                    // removed readers stay in the list, but new readers are still added and
                    // ReaderAdded still fires.
                    monitoring = false;
                }
                catch
                {
                }
            }
            finally
            {
                if (log.IsDebugEnabled) log.Debug("~Stop()");
            }
        }

        /// <summary>
        /// Starts the monitoring of events.
        /// </summary>
        public void Start()
        {
            if (log.IsDebugEnabled) log.Debug("Start()");
            try
            {
                try
                {
                    // No thread is started here, because the constructor already runs it. Since
                    // the flag starts false, no card events are raised until Start is called.
                    monitoring = true;
                }
                catch
                {
                }
            }
            finally
            {
                if (log.IsDebugEnabled) log.Debug("~Start()");
            }
        }
        /// <summary>
        /// Control function to add a reader to the list of monitored readers.
        /// </summary>
        /// <param name="reader">The name of the reader.</param>
        private void AddReader(string reader)
        {
            // The array is copied into a new one and the reference swapped. Existing entries keep
            // their states, so readers already seen are not reported again.
            ReaderStateInfo[] tmpArray = new ReaderStateInfo[monitoredReaders.Length + 1];
            for (int i = 0; i < monitoredReaders.Length; i++)
            {
                tmpArray[i] = monitoredReaders[i];
            }
            tmpArray[monitoredReaders.Length] = new ReaderStateInfo();
            tmpArray[monitoredReaders.Length].ReaderName = reader;
            tmpArray[monitoredReaders.Length].EventState = ReaderStateFlags.SCARD_STATE_UNAWARE;
            this.monitoredReaders = tmpArray;
        }
        /// <summary>
        /// Control function to remove a reader from the list of monitored readers.
        /// </summary>
        /// <param name="reader">The name of the reader.</param>
        private void RemoveReader(string reader)
        {
            // This expects the name to be in the list exactly once, since the new array is always
            // one entry shorter.
            ReaderStateInfo[] tmpArray = new ReaderStateInfo[monitoredReaders.Length - 1];
            int index = 0;            
            for (int i = 0; i < monitoredReaders.Length; i++)
            {
                if (monitoredReaders[i].ReaderName != reader)
                {
                    tmpArray[index] = monitoredReaders[i];
                    index++;
                }
            }            
            this.monitoredReaders = tmpArray;            
        }
        #endregion

        #region Monitoring Stuff
        /// <summary>
        /// The monitoring funciton that will be called by the thread.
        /// </summary>
        private void MonitorFunction()
        {
            // The thread ends on a cancelled wait, on an abort, or on any other exception. After
            // it ends, no further events are raised until Reset starts a new thread.
            if (log.IsDebugEnabled) log.Debug("MonitorFunction()");
            try
            {
                while (true)
                {
                    try
                    {
                        // Wait for events...
                        if (!CheckCardState())
                        {
                            break;
                        }
                    }
                    catch (ThreadAbortException e)
                    {
                        // Without ResetAbort the abort would be raised again at the end of this
                        // catch block. With it, the loop breaks and the thread exits normally.
                        Thread.ResetAbort();
                        if (log.IsErrorEnabled) log.Error("MonitorFunction. Monitoring has been stopped.", e);
                        break;
                    }
                    catch (Exception e)
                    {
                        if (log.IsErrorEnabled) log.Error("MonitorFunction. Found an exception waiting for state change.", e);
                        break;
                    }
                }
            }
            finally
            {
                if (log.IsDebugEnabled) log.Debug("~MonitorFunction()");
            }
        }
        /// <summary>
        /// Waits for a state change and raises the matching events.
        /// </summary>
        /// <returns>False when the wait has been cancelled and monitoring must end.</returns>
        private bool CheckCardState()
        {
            ErrorType ret;
            int i;

            // SCardGetStatusChange is skipped when there are no readers. Sleeping for the interval
            // and faking a timeout lets the new-reader check below still run.
            if (monitoredReaders.Length > 0)
            {
                // The interval is the wait's timeout in milliseconds, and new readers are only
                // looked for when it expires. With the default of 1000, that is about once a
                // second while no card state changes.
                ret = Interop.SCardGetStatusChange(hContext, readerAddedRefreshInterval, monitoredReaders,
                                          (uint)monitoredReaders.Length);
            }
            else
            {
                // No readers to monitor... sleep!
                Thread.Sleep((int) readerAddedRefreshInterval);
                ret = ErrorType.SCARD_E_TIMEOUT;
            }

            if (ret != ErrorType.SCARD_S_SUCCESS)
			{
				switch(ret)
				{
					case ErrorType.SCARD_E_CANCELLED:
						// SCARD_E_CANCELLED is the result of SCardCancel from Reset or Dispose.
						// Returning false ends the monitoring loop.
						return false;
                    case ErrorType.SCARD_E_TIMEOUT:
                        // A count no larger than the list means nothing new was plugged in, so the
                        // name enumeration is skipped. Readers that go away are handled through
                        // SCARD_STATE_IGNORE instead.
                        if (PCSC.GetReaderCount(this.hContext) <= monitoredReaders.Length)
                        {
                            return true;
                        }
                        // Looking for unexpected readers...
                        List<string> readerList = PCSC.GetReaderNameList(ReaderEnumerationMode.AllReaders);
                        for (i = 0; i < monitoredReaders.Length; i++)
                        {
                            // List.Remove drops the first match, leaving only names not yet
                            // monitored.
                            readerList.Remove(monitoredReaders[i].ReaderName);
                        }
                        foreach (String name in readerList)
                        {
                            if (log.IsDebugEnabled) log.Debug("CheckCardState. Found a new reader: "+name);
                            // The reader is added before the event and regardless of the
                            // monitoring flag. The new entry starts as unaware.
                            AddReader(name);
                            ReaderAddedEvent handler = readerAddedEvent;
                            if (handler != null)
                            {
                                handler(name);
                            }
                        }
                        return true;
					default:
						// Any other error ends the monitoring thread through the catch in
						// MonitorFunction.
						throw new PCSCException(ret);
				}
			}
		
			// Check card state for all readers.        			
			for(i=0;i<monitoredReaders.Length;i++)
			{
				ReaderStateFlags savedState = monitoredReaders[i].CurrentState;
				ReaderStateFlags newState = monitoredReaders[i].EventState;
				
				// has the card in the reader state changed?
				if (savedState != newState)
				{
					// Copying the reported state into CurrentState makes it the baseline for the
					// next SCardGetStatusChange, which then blocks until the reader differs from
					// what was just seen. This happens even while monitoring is off, so changes
					// made during a pause are absorbed and never reported after Start.
					monitoredReaders[i].CurrentState = monitoredReaders[i].EventState;
					if (monitoring)
					{
						// card state changed: first insert / card removed
						if (
							((savedState & ReaderStateFlags.SCARD_STATE_PRESENT) != ReaderStateFlags.SCARD_STATE_PRESENT) &&
							((newState & ReaderStateFlags.SCARD_STATE_PRESENT) == ReaderStateFlags.SCARD_STATE_PRESENT))
						{
							// Insertion is the PRESENT flag turning on. The ATR passed on is the
							// first AtrLength bytes, as hex.
							if (log.IsDebugEnabled) log.Debug("CheckCardState. EVENT: " +
														     "Change to CARD_INSERTED (PRESENT). State: ");							
							CardInsertedEvent handler = cardInsertedEvent;
							if (handler != null)
							{
								if(log.IsDebugEnabled)
								{
									log.Debug("CheckCardState. Reader: "+monitoredReaders[i].ReaderName+
											  " ATR: "+Util.ByteArrayToHexString(monitoredReaders[i].Atr, 0, (int)monitoredReaders[i].AtrLength));
									log.Debug("CheckCardState. Saved State: "+savedState);
									log.Debug("CheckCardState. New State: "+newState);
								}
								handler(monitoredReaders[i].ReaderName,
												  Util.ByteArrayToHexString(monitoredReaders[i].Atr, 0, (int)monitoredReaders[i].AtrLength));
							}
						}
						// INUSE changes are only logged; no event is raised for them.
						if (((savedState & ReaderStateFlags.SCARD_STATE_INUSE) != ReaderStateFlags.SCARD_STATE_INUSE) &&
							((newState & ReaderStateFlags.SCARD_STATE_INUSE) == ReaderStateFlags.SCARD_STATE_INUSE))
						{
							if (log.IsDebugEnabled) log.Debug("CheckCardState. EVENT: Change to CARD_IN_USE (INUSE)");
						}
						if (((savedState & ReaderStateFlags.SCARD_STATE_INUSE) == ReaderStateFlags.SCARD_STATE_INUSE) &&
							((newState & ReaderStateFlags.SCARD_STATE_INUSE) != ReaderStateFlags.SCARD_STATE_INUSE))
						{
							if (log.IsDebugEnabled) log.Debug("CheckCardState. EVENT: Change to CARD_NOT_IN_USE (~INUSE)");
						}
						// Removal is the PRESENT flag turning off.
						if (((savedState & ReaderStateFlags.SCARD_STATE_PRESENT) == ReaderStateFlags.SCARD_STATE_PRESENT) &&
							((newState & ReaderStateFlags.SCARD_STATE_PRESENT) != ReaderStateFlags.SCARD_STATE_PRESENT))
						{
							if (log.IsDebugEnabled) log.Debug("CheckCardState. EVENT: " +
														      "Change to CARD_REMOVED (~PRESENT). State: ");
							CardRemovedEvent handler = cardRemovedEvent;
							if (handler != null)
							{
								if(log.IsDebugEnabled)
								{
									log.Debug("CheckCardState. Reader: "+monitoredReaders[i].ReaderName);
									log.Debug("CheckCardState. Saved State: "+savedState);
									log.Debug("CheckCardState. New State: "+newState);
								}
								handler(monitoredReaders[i].ReaderName);
							}
						}
						// The IGNORE flag turning on is treated as the reader leaving the system.
						// Handlers run first, then the entry is dropped from the list.
						if (((savedState & ReaderStateFlags.SCARD_STATE_IGNORE) != ReaderStateFlags.SCARD_STATE_IGNORE) &&
							((newState & ReaderStateFlags.SCARD_STATE_IGNORE) == ReaderStateFlags.SCARD_STATE_IGNORE))
						{
							if (log.IsDebugEnabled) log.Debug("CheckCardState. EVENT: " +
														      "Change to CARD_REMOVED (IGNORE). State: ");
							ReaderRemovedEvent handler = readerRemovedEvent;
							if (handler != null)
							{
								if(log.IsDebugEnabled)
								{
									log.Debug("CheckCardState. Reader: "+monitoredReaders[i].ReaderName);
									log.Debug("CheckCardState. Saved State: "+savedState);
									log.Debug("CheckCardState. New State: "+newState);
								}
								handler(monitoredReaders[i].ReaderName);
							}
							RemoveReader(monitoredReaders[i].ReaderName);
						}
					}
				}
			}
			return true;
        }

        #endregion

        #region Cleanup Stuff
        /// <summary>
        /// Disposes everything left.
        /// </summary>
        public void Dispose()
        {
            if (log.IsDebugEnabled) log.Debug("Dispose()");
            try
            {
                try
                {
                    // The flag is set before any cleanup, so a second call, including the one from
                    // the finalizer, does nothing. A cleanup that throws is logged and not
                    // retried.
                    if (disposed == false)
                    {
                        disposed = true;
                        monitoring = false;
                        // The native wait is cancelled and the thread joined before the context is
                        // released, because the thread passes hContext to SCardGetStatusChange.
                        Interop.SCardCancel(hContext);
                        monitoringThread.Abort();
                        monitoringThread.Join();
                        monitoringThread = null;
                        Interop.SCardReleaseContext(hContext);
						// This stops the finalizer from calling Dispose again once cleanup has
						// run.
						System.GC.SuppressFinalize(this);
                    }
                }
                catch (Exception e)
                {
                    if (log.IsErrorEnabled) log.Error("Found an exception disposing.", e);
                }
            }
            finally
            {
                if (log.IsDebugEnabled) log.Debug("~Dispose()");
            }
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~SystemEventMonitoring()
        {
            // The finalizer is reached only when Dispose did not complete. The disposed flag then
            // keeps it from repeating cleanup.
            Dispose();
        }
        #endregion		   				
	}
}
