using System.Collections.Generic;
using System.Threading;
using QuaroFen.Smartcard.PCSC;
using Xunit;

namespace QuaroFen.Tests.SmartcardPCSC
{
    public class SystemEventMonitoringTests
    {
        private const string Reader = "ELBETO Omnikey 5022 CL 0";

        [Fact]
        public void TheMonitorReportsACardPutIntoAndTakenOutOfAReader()
        {
            // In the PC/SC stand-in's readers (winscard.json) the card goes into this reader half a
            // second after the monitor's context is made and comes out a second later.
            var events = new List<string>();
            var removed = new ManualResetEvent(false);
            using (var monitor = new SystemEventMonitoring())
            {
                monitor.CardInserted += (reader, atr) => { if (reader == Reader) lock (events) events.Add("in " + atr); };
                monitor.CardRemoved += reader => { if (reader == Reader) { lock (events) events.Add("out"); removed.Set(); } };
                monitor.Start();

                Assert.True(removed.WaitOne(10000));
            }
            Assert.Equal(new[] { "in 3B8180018080", "out" }, events);
        }
    }
}
