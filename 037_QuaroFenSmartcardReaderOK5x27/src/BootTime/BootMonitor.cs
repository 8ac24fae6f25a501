/*
 * Waits for a reader reached over a local network interface to come back after a reboot. The
 * constructor starts a watcher on the DHCP client operational log and maps the reader address to
 * that interface's address through the pool. It then requires the interface to be up with traffic
 * both ways, and pings the reader once. The log handler sets a shared manual-reset event when an
 * address-assigned record names the interface address. WaitUntilAvailable blocks on that event for
 * up to BootTimeout and succeeds at most once per instance, and Dispose stops the watcher and
 * releases the event.
 */
using QuaroFen.Smartcard.Reader.OK5x27.Net;
using System;
using System.Threading;
using System.Diagnostics.Eventing.Reader;
using System.Net;
using System.Net.NetworkInformation;

namespace QuaroFen.Smartcard.Reader.OK5x27.BootTime
{
    public class BootMonitor : IDisposable
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// 1000 * 60 * 3 = 180000 ms, the starting value of BootTimeout.
        /// </summary>
        private const int DefaultBootTimeoutTimeInMs = 1000 * 60 * 3;
        /// <summary>
        /// Only records with this id are inspected, and their first property is read as the
        /// assigned address.
        /// </summary>
        private const int IpAssignedToInterfaceEvent = 50028;
        private System.Diagnostics.Eventing.Reader.EventLogWatcher watcher;
        private IPAddress ReaderIp;
        private NetworkInterface inface;
        private int index;
        private IPAddress eemAddress;

        public BootMonitor(string ipAddress) :
            this(IPAddress.Parse(ipAddress))
        { }

        public BootMonitor(System.Net.IPAddress address)
        {
            log.DebugFormat("BootMonitor({0})++", address.ToString());
            BootTimeout = DefaultBootTimeoutTimeInMs;

            // Level 4 is the Windows informational level. The watcher is enabled before the
            // interface checks, so a matching record written from this point on can already set
            // the event.
            EventLogQuery eventsQuery = new EventLogQuery("Microsoft-Windows-Dhcp-Client/Operational", PathType.LogName, "*[System/Level=4]");
            watcher = new EventLogWatcher(eventsQuery);
            watcher.EventRecordWritten += new EventHandler<EventRecordWrittenEventArgs>(watcher_EventRecordWritten);
            watcher.Enabled = true;

            ReaderIp = address;

            OK5x27NetPool pool = new OK5x27NetPool();
            eemAddress = pool.ConvertFromDeviceToEemIp(address);
            inface = EEMInterfaceDiscovery.GetUpEEMFromIP(eemAddress);
            index = inface.GetIPProperties().GetIPv4Properties().Index;

            bool driverUp = false;
            if (inface.OperationalStatus == OperationalStatus.Up)
            {
                IPv4InterfaceStatistics stats = inface.GetIPv4Statistics();
                // The interface counts as running only when it is Up and both byte counters are
                // above zero. Any other state makes the constructor throw
                // InvalidOperationException.
                if (stats.BytesReceived > 0 && stats.BytesSent > 0)
                {
                    driverUp = true;
                }
                else
                    driverUp = false;
            }
            if (!driverUp)
            {
                throw new InvalidOperationException("EEM driver not up and running");
            }

            // With 100 ms and a 100 ms ping timeout, this is a single ping, and its result is not
            // used.
            BootMonitor.PingDevInPeriod(ReaderIp, 100);

            log.DebugFormat("BootMonitor({0})--", address.ToString());
        }

        /// <summary>
        /// Peels off four base-256 digits, most significant first: 3232235777 gives 192, remainder
        /// 11010305 gives 168, remainder 257 gives 1, remainder 1 gives 192.168.1.1.
        /// </summary>
        public static string LongToIP(long longIP)
        {

            string ip = string.Empty;

            for (int i = 0; i < 4; i++)
            {

                int num = (int)(longIP / Math.Pow(256, (3 - i)));

                longIP = longIP - (long)(num * Math.Pow(256, (3 - i)));

                if (i == 0)

                    ip = num.ToString();

                else

                    ip = ip + "." + num.ToString();

            }

            return ip;

        }

        private ManualResetEvent isEEMAvailable = new ManualResetEvent(false);
        private bool wasAlreadyUsed = false;
        /// <summary>
        /// The property's uint is converted to an IPAddress and compared to the interface address
        /// as text. Because the event is manual-reset, it stays set once matched, so a later wait
        /// returns at once.
        /// </summary>
        private void watcher_EventRecordWritten(object sender, EventRecordWrittenEventArgs e)
        {
            if (e.EventRecord.Id == IpAssignedToInterfaceEvent)
            {
                IPAddress ipAssignedEventAddress = new IPAddress((long)((uint)e.EventRecord.Properties[0].Value));
                if (ipAssignedEventAddress.ToString() == eemAddress.ToString())
                {
                    log.DebugFormat("eem up at ip: {0}", this.ReaderIp.ToString());
                    isEEMAvailable.Set();
                }
            }
        }

        private bool IsDisposed = false;

        /// <summary>
        /// Managed objects are released only on the Dispose() path. The finalizer path only marks
        /// the instance disposed.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            log.DebugFormat("virtual Dispose({0})++", isDisposing);
            if (!this.IsDisposed)
            {
                if (isDisposing)
                {
                    watcher.Enabled = false;
                    watcher.EventRecordWritten -= new EventHandler<EventRecordWrittenEventArgs>(watcher_EventRecordWritten);
                    watcher.Dispose();
                    isEEMAvailable.Dispose();
                }
            }
            IsDisposed = true;
            log.DebugFormat("virtual Dispose({0})--", isDisposing);
        }


        /// <summary>
        /// Sends timeInMs / 100 pings, each with a 100 ms timeout and a 100 ms sleep after success,
        /// so 1000 gives up to 10. It returns false at the first non-success and true otherwise,
        /// including when timeInMs is below 100 and no ping is sent.
        /// </summary>
        public static bool PingDevInPeriod(System.Net.IPAddress ip, int timeInMs)
        {
            bool hostFound = true;
            int pingTimeout = 100;
            int timeCycles = timeInMs / pingTimeout;
            PingReply pingReply = null;
            IPStatus pingStatus = IPStatus.TimedOut;
            Ping p1 = new Ping();
            while (timeCycles > 0)
            {
                try
                {
                    timeCycles--;
                    pingReply = p1.Send(ip, pingTimeout);
                }
                catch (Exception) { }
                if (pingReply != null)
                {
                    pingStatus = pingReply.Status;
                }
                else //exception caught
                {
                    pingStatus = IPStatus.TimedOut;
                }
                if (pingStatus != IPStatus.Success)
                {
                    hostFound = false;
                    break;
                }
                System.Threading.Thread.Sleep(pingTimeout);
            }
            return hostFound;
        }

        ~BootMonitor()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            // generic dispose
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private int bootTimeout;
        public int BootTimeout
        {
            get { return bootTimeout; }
            set { bootTimeout = value; }
        }

        /// <summary>
        /// The used flag is set only after the event arrives. A timeout throws and leaves a retry
        /// possible, while a second call after success throws InvalidOperationException.
        /// </summary>
        public void WaitUntilAvailable()
        {
            if (!wasAlreadyUsed)
            {
                log.DebugFormat("WaitUntilAvailable()++");

                OK5x27NetPool pool = new OK5x27NetPool();
                IPAddress APIPAEemAddress = pool.ConvertFromDeviceToEemIp(ReaderIp);

                if (!isEEMAvailable.WaitOne(BootTimeout))
                {
                    throw new Exception(string.Format("Reboot timeout for {0} - reader probably changed its IP or crashed", ReaderIp.ToString()));
                }

                log.DebugFormat("WaitUntilAvailable()--");
                wasAlreadyUsed = true;
            }
            else
            {
                throw new InvalidOperationException("Can not use again for waiting on specific IP. Please create new instance of BootMonitor");

            }
        }
    }
    
}
