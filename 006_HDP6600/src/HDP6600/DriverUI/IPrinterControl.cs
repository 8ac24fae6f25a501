using System;
using HDP6600.DriverUI.dvm;

namespace HDP6600.DriverUI
{
    /// <summary>
    /// A printer-control screen of the driver UI. The host passes the printer properties to
    /// InitializeView before the screen is used and calls OnClose when its window closes.
    /// </summary>
    public interface IPrinterControl
    {
        bool InitializeView(PrinterProperties printerProps);
        void OnClose(object sender, EventArgs e);
    }
}
