using System.Collections.Generic;
using System.Management;

namespace QuaroFen.Smartcard.Discovery.Reader
{
    public static class USBDeviceFinder
    {
        public static List<string> FindUsbComDevices()
        {
            List<string> portList = new List<string>();
            // The GUID selects the Ports device class. Only devices whose DeviceID contains "VID"
            // and a later "MI" produce a port name.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select DeviceID, Service from Win32_PnPEntity WHERE ClassGuid=\'{4d36e978-e325-11ce-bfc1-08002be10318}\'"); // class PnPEntity
            foreach (ManagementObject mo_PnPEntity in searcher.Get())
            {
                string mo_PnPEntity_DeviceID = mo_PnPEntity["DeviceID"].ToString();
                // IndexOf returns -1 when "VID" is missing, and the check below then skips the
                // device. The extracted text starts at the "V" of "VID".
                int portNameFirstCharIndex = mo_PnPEntity_DeviceID.IndexOf("VID");
                int portNameLastCharIndex = mo_PnPEntity_DeviceID.IndexOf("MI", portNameFirstCharIndex + 3);
                if (portNameFirstCharIndex >= 0 && portNameLastCharIndex >= portNameFirstCharIndex)
                {
                    portList.Add(mo_PnPEntity_DeviceID.Substring(portNameFirstCharIndex, portNameLastCharIndex - portNameFirstCharIndex));
                }
            }
            return portList;
        }
    }
}
