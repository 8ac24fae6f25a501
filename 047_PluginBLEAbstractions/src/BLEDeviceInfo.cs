/*
 * Describes a discovered BLE device for binding: name, local name, user tag, RSSI, address and
 * last-seen time. Setting Name, LocalName, TaggedName or RSSI raises PropertyChanged. DisplayName
 * prefers the tag, then maps names starting with "seos" to a fixed reader label.
 * BLEDeviceInfoSortedByRssi orders devices by strongest signal first; at equal signal, non-seos
 * names come alphabetically before seos devices, which are ordered by address.
 */
using System;
using System.Collections.Generic;
using Plugin.CommunicationChannel.Abstractions;
using System.ComponentModel;

namespace Plugin.BLE.Abstractions
{
    public class BLEDeviceInfo : IDeviceInfo, INotifyPropertyChanged
    {
        public const int DEFAULT_EXPIRATION_TIME_IN_MS = 25000;
        public const int EXPIRATION_TIME_AT_95_DBM_IN_MS = 5000;
        public const int EXPIRATION_TIME_AT_85_DBM_IN_MS = 10000;
        public DeviceCommunicationType DeviceCommunicationType { get { return DeviceCommunicationType.BLE; } }

        /// <summary>
        /// Occurs when property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private int m_rssi;

        /// <summary>
        /// BLE Instance on which device has been discovered.
        /// </summary>
        public object CommunicationBag { set; get; }

        private string m_name;
        public string Name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                OnPropertyChanged("Name");
            }
        }


        private string m_localName;
        public string LocalName
        {
            get { return m_localName; }
            set
            {
                m_localName = value;
                OnPropertyChanged("LocalName");
            }
        }

        public string DisplayName 
        { 
            get 
            {
                if(HasTag == true)
                {
                    return TaggedName;
                }
                // The prefix test ignores case, so a name of "SEOS-1" shows the fixed label while
                // an untagged "Door" is shown as it is.
                if (m_name.ToLower().StartsWith("seos") == true)
                {
                    return "iCLASS SE Reader";
                }
                return m_name;
            }
        }

        public bool HasTag { get { return string.IsNullOrEmpty(TaggedName) == false; } }

        private string m_taggedName;
        public string TaggedName
        {
            get { return m_taggedName; }
            
            set 
            { 
                m_taggedName = value;
                // Raises notifications for the two properties computed from the tag, so bound
                // views refresh them.
                OnPropertyChanged("HasTag");
                OnPropertyChanged("DisplayName");
            }
        }

        public DateTime DateLastSeen { set; get; }

        public string Address { get; set; }

        public int RSSI {
            get { return m_rssi; }
            set
            {
                m_rssi = value;
                OnPropertyChanged("RSSI");
            }
        }

        /// <summary>
        /// Native device
        /// </summary>
        public object NativeDevice { get; set; }

        /// <summary>
        /// Notifies that a property has been changed.
        /// </summary>
        /// <param name="propertyName">Name of the property that has been changed.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is copied first so that a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class BLEDeviceInfoSortedByRssi : IComparer<BLEDeviceInfo>
    {
        /// <summary>
        /// The test ignores case; it pushes seos devices after other devices at the same RSSI.
        /// </summary>
        private static readonly Func<BLEDeviceInfo, bool> IsSeos = d => d.Name.ToLower().StartsWith("seos", StringComparison.Ordinal);

        public int Compare(BLEDeviceInfo x, BLEDeviceInfo y)
        {
            // first by rssi, this will group by zones
            if (x.RSSI < y.RSSI)
            {
                // Returning 1 when x is weaker places the stronger device first, so -50 sorts
                // before -70.
                return 1;
            }

            if (x.RSSI > y.RSSI)
            {
                return -1;
            }

            // then sort by name, seos last
            if (IsSeos(x) && IsSeos(y))
            {
                // When both devices are seos at equal RSSI, they are ordered by address, not by
                // name.
                return string.Compare(x.Address, y.Address);
            }
            // readers should be first in list
            if (IsSeos(x) == false && IsSeos(y))
            {
                return -1;
            }
            if (IsSeos(x) && IsSeos(y) == false)
            {
                return 1;
            }
            // Names that are equal ignoring case fall back to address, so distinct devices with
            // the same name still get a definite order.
            if (x.Name.ToLower() == y.Name.ToLower())
            {
                return string.Compare(x.Address, y.Address);
            }
            return string.Compare(x.Name.ToLower(), y.Name.ToLower());
        }
    }
}
