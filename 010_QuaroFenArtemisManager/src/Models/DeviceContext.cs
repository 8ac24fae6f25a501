using Plugin.CommunicationChannel.Abstractions;

namespace QuaroFen.ArtemisManager.Models
{
    using System;

    /// <summary>
    /// Device context - Device and Device Channel
    /// </summary>
    public class DeviceContext
    {
        /// <summary>
        /// Creates both info objects up front, so callers can read ReaderInfo and
        /// CustomUserReaderInfo without null checks until someone assigns null.
        /// </summary>
        public DeviceContext()
        {
            ReaderInfo = new ReaderInfo();
            CustomUserReaderInfo = new CustomUserReaderInfo();
        }

        /// <summary>
        /// The remaining members are plain state that the connection, configuration and update
        /// flows set and read. The constructor does not initialise them.
        /// </summary>
        public bool IsOfflineCreateTemplate { get; set; }

        /// <summary>
        /// Set when a template is being associated with a device offline.
        /// </summary>
        public bool IsOfflineAssociateTemplate { get; set; }

        /// <summary>
        /// Set when the reader is handled in the factory.
        /// </summary>
        public bool IsFactory { get; set; }

        /// <summary>
        /// Set when the reader takes mobile keys as a MOB DCO.
        /// </summary>
        public bool IsMobDCO { get; set; }

        /// <summary>
        /// Protocol the reader is configured with.
        /// </summary>
        public ConnectionProtocol ConnectionProtocol { get; set; }

        public IDeviceInfo DeviceInfo { get; set; }
        public ICommunicationChannel CommunicationChannel { get; set; }
        public ReaderInfo ReaderInfo { get; set; }
        public CustomUserReaderInfo CustomUserReaderInfo { get; set; }
        public string CustomTCIValue { get; set; }
        public bool IsConfigApplyingByTemplate { get; set; }
        public int RSSI { get; set; }
        public string CustomLockCodeValue { get; set; }
        public bool IsNewTemplate { get; set; }

        public bool isPIVReader { get; set; }

        public string MixPanelSessionID { get; set; }

        /// <summary>
        /// Name of the firmware release loaded into the reader, reported with analytics events.
        /// </summary>
        public string LoadedReaderFWReleaseName { get; set; }

        /// <summary>
        /// Boolean to flag that we are resuming the firmware
        /// this flag is lost after turning off the reader
        /// </summary>
        public bool IsResumeFW { get; set; }

        /// <summary>
        /// This flag denotes firmare update had
        /// already completed download but not
        /// applied to the device yet. Used in resume FW
        /// update to skip connection with AMS and 
        /// onward.
        /// </summary>
        public bool IsFWDownloadDone { get; set; }

        /// <summary>
        /// Set separately from IsFWDownloadDone, so a resumed update can tell an interrupted
        /// download from one that finished.
        /// </summary>
        public bool IsFWDownloadInterrupted { get; set; }

        /// <summary>
        /// Admin Type: XXXX.03.01.R1.02.(01|02)
        /// </summary>
        public string ReaderAdminType { get; set; }

        /// <summary>
        /// Mobile Admin Type: XXXX.03.01.R1.02.01
        /// </summary>
        public string MobileAdminType { get; set; }

        /// <summary>
        /// Mobile Access Type: XXXX.03.01.R1.02.02
        /// </summary>
        public string MobileAccessType { get; set; }

        /// <summary>
        /// Null until a release name has been assigned.
        /// </summary>
        public string AvailableReaderFWReleaseName { get; set; }

        /// <summary>
        /// For creating MMC credentials, need to keep the SIGNO map data for API lookup.
        /// </summary>
        public string SignoReaderUUID { get; set; }
    }
}
