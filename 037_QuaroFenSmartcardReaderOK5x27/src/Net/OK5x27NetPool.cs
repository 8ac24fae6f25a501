using System.Net.NetworkInformation;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.OK5x27.Net
{
    public class OK5x27NetPool
    {
        /// <summary>
        /// Inquires the EEM device drivers in the Host OK5x27 Readers.
        /// The readers Ip address is determined, and returned in an array perhaps containing 
        /// zero, one or several IP address slots.
        /// </summary>
        /// <returns>OK5x27 Reader addresses found, may return an empty array</returns>
		public IPAddress[] GetIPsOfAllReaders()
		{
			IPAddress[] found = null;
			List<IPAddress> ipAddresses = null;

			NetworkInterface[] eems = EEMInterfaceDiscovery.GetAllUpHostEEMs();

			if (eems != null)
			{
				foreach (NetworkInterface eem in eems)
				{
					IPInterfaceProperties ipProperties = eem.GetIPProperties();
					foreach (UnicastIPAddressInformation address in ipProperties.UnicastAddresses)
					{
						if (address.Address.AddressFamily == AddressFamily.InterNetwork)
						{
							// The list is created only on the first IPv4 address, so when none is
							// found the method returns null rather than an empty array.
							if (ipAddresses == null)
								ipAddresses = new List<IPAddress>();
							// Each IPv4 address of an EEM is mapped to one reader address.
							IPAddress readerIp = ConvertFromEemToDeviceIp(address.Address);
							ipAddresses.Add(readerIp);
						}
					}
				}
				if (ipAddresses != null)
					found = ipAddresses.ToArray();
			}
			return found;
		}

        /// <summary>
        /// Determines the Host-side IP address of the EEM driver attached to the OK5x27
        /// </summary>
        /// <param name="eemIp">The eem ip.</param>
        /// <returns>The OK5x27 reader IP address</returns>
      public virtual IPAddress ConvertFromEemToDeviceIp(IPAddress eemIp)
        {
            // The reader address is the EEM address with the last octet one lower, so x.y.z.100
            // gives x.y.z.99. This assumes a 4-byte IPv4 address; a last octet of 0 wraps to 255
            // in an unchecked context.
            IPAddress found = IPAddress.None;
            byte[] ipbytes = eemIp.GetAddressBytes();
            ipbytes[3]--;
            found = new IPAddress(ipbytes);
            return found;
        }

        /// <summary>
        /// Determines the IP address of the OK5x27 EEM driver attached to the device IP
        /// </summary>
        /// <param name="deviceIp">The device ip.</param>
        /// <returns></returns>
        public virtual IPAddress ConvertFromDeviceToEemIp(IPAddress deviceIp)
        {
            // Inverse of ConvertFromEemToDeviceIp: the last octet goes up by one, so x.y.z.99
            // gives x.y.z.100; 255 wraps to 0 in an unchecked context.
            IPAddress found = IPAddress.None;
            byte[] ipbytes = deviceIp.GetAddressBytes();
            ipbytes[3]++;
            found = new IPAddress(ipbytes);
            return found;
        }
    }

}
