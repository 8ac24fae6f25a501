using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using log4net;
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.OK5x27.Net
{
    /// <summary>
    /// Finds host network interfaces whose adapter description contains "EEM"; a reader attached
    /// over USB shows up as one of these.
    /// </summary>
    public static class EEMInterfaceDiscovery
    {
        private const string DriverNameSignature = "EEM";
        private static object sync = new object();

        /// <summary>
        /// Gets the EEM with a specific NetworkInterface.Id property, selected from all host EEM:s.
        /// </summary>
        /// <param name="iD">The id.</param>
        /// <returns></returns>
        public static NetworkInterface GetUpEEMFromID(string iD)
        {
            // Searches every EEM, including ones that are not up. If several share the id, the
            // last one wins; returns null when none match.
            NetworkInterface found = null;
            NetworkInterface[] interfaces = EEMInterfaceDiscovery.GetHostEEMs();
            foreach (NetworkInterface inface in interfaces)
            {
                if (inface.Id == iD)
                    found = inface;
            }
            return found;
        }

        /// <summary>
        /// Gets the IPv4 address from the EEM.
        /// </summary>
        /// <param name="eem">The eem.</param>
        /// <returns></returns>
        public static IPAddress GetIPFromEEM(NetworkInterface eem)
        {
            // Returns the first IPv4 unicast address, or IPAddress.None when eem is null or has no
            // IPv4 address.
            IPAddress foundIP = IPAddress.None;
            if (eem != null)
            {
                foreach (UnicastIPAddressInformation address in eem.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        foundIP = address.Address;
                        break;
                    }
                }
            }
            return foundIP;
        }

        /// <summary>
        /// Gets a specific EEM selected from any EEM:s identified as 'Up', by matching the EEM IP address with 
        /// the input parameter. (IP address is the IP address of the EEM device, which is NOT the same address as 
        /// we use to communicate with the reader)
        /// </summary>
        /// <param name="iP">The ip.</param>
        /// <returns></returns>
        public static NetworkInterface GetUpEEMFromIP(IPAddress iP)
        {
            NetworkInterface found = null;
            // Only interfaces that pass GetAllUpHostEEMs are considered.
            NetworkInterface[] interfaces = EEMInterfaceDiscovery.GetAllUpHostEEMs();
            foreach (NetworkInterface inface in interfaces)
            {
                foreach (UnicastIPAddressInformation address in inface.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        // The break leaves only the address loop, so later interfaces are still
                        // checked and the last match is returned. A null iP throws here.
                        if (address.Address.ToString() == iP.ToString())
                        {
                            found = inface;
                            break;
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Gets all EEM:s available, checks their operational and statistical states and returns them all as an array.
        /// </summary>
        /// <returns></returns>
        public static NetworkInterface[] GetAllUpHostEEMs()
        {
            NetworkInterface[] found = null;
            List<NetworkInterface> foundeems = new List<NetworkInterface>();
            NetworkInterface[] eems = EEMInterfaceDiscovery.GetHostEEMs();
            if (eems.Length > 0)
            {
                foreach (NetworkInterface eem in eems)
                {
                    // An interface must be Up and have both sent and received bytes; one that is
                    // up but has carried no traffic yet is skipped.
                    if (eem.OperationalStatus == OperationalStatus.Up)
                    {
                        IPv4InterfaceStatistics stats = eem.GetIPv4Statistics();
                        if ((stats.BytesReceived > 0) && (stats.BytesSent > 0))
                        {
                            foundeems.Add(eem);
                        }
                    }
                }
            }
            // Never null; the array is empty when nothing matches.
            found = foundeems.ToArray();
            return found;
        }

        /// <summary>
        /// Gets all network interfaces which is signed with the EEM driver name.
        /// </summary>
        /// <returns></returns>
        public static NetworkInterface[] GetHostEEMs()
        {
            NetworkInterface[] found = null;
            List<NetworkInterface> foundeems = new List<NetworkInterface>();
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            if (interfaces.Length > 0)
            {
                foreach (NetworkInterface inface in interfaces)
                {
                    // String.Contains is ordinal and case-sensitive, so a lower-case "eem" does
                    // not match.
                    if (inface.Description.Contains(DriverNameSignature))
                        foundeems.Add(inface);
                }
            }
            found = foundeems.ToArray();
            return found;
        }
    }
}
