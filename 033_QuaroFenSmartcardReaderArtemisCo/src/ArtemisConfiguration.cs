using System;
using System.Collections.Generic;
using System.Linq;

using log4net;
using QuaroFen;
using QuaroFen.Smartcard.Cryptography;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Smartcard.Reader.Artemis.Configuration.Oids;


namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// The value is 5 bytes as hex: the interval as 8 hex digits, big-endian text order, followed
    /// by one flag byte.
    /// </summary>
    public class OpticalTamperConfigurationItem : ConfigurationItem
    {
        public OpticalTamperConfigurationItem(uint interval, bool ocEnable, bool invertAliveMsg, bool osdpEnable)
            : base(Oids.Data.TAMPER_CHECK_CONFIGURATION)
        {
            // Flag bits: 0x01 is the optical check, 0x02 inverts the alive message and 0x04
            // enables OSDP. Example: interval 30 with all three flags set gives "0000001E07".
            byte configWord = (byte)0x00;
            if (ocEnable)
                configWord |= (byte)0x01;

            if (invertAliveMsg)
                configWord |= (byte)0x02;

            if (osdpEnable)
                configWord |= (byte)0x04;

            this.Value = interval.ToString("X8") + configWord.ToString("X2");
        }
    }

    /// <summary>
    /// OSDP COnfiguraiton data 
    /// </summary>
    public class OSDP
    {
        public byte Address;
        public bool InstallMode;
        public byte AccessDataTimeout;
        public byte KeypadDataTimeout;
        public bool SecureModeOnly;
        public bool Enabled;
        public OSDPSpecVersion Compliance;
        public uint ProcessingTimeout;

        /// <summary>
        /// Defaults: address 0, install mode on, both timeouts 2, secure-only off, disabled, spec
        /// 1, processing timeout 100.
        /// </summary>
        public OSDP()
        {
            this.Address = 0;
            this.InstallMode = true;
            this.AccessDataTimeout = 2;
            this.KeypadDataTimeout = 2;
            this.SecureModeOnly = false;
            this.Enabled = false;
            this.Compliance = OSDPSpecVersion.SPEC_1;
            this.ProcessingTimeout = 100;
        }

        /// <summary>
        /// Byte encoding for OSDP data
        /// </summary>
        public byte[] Encoded
        {
            get
            {
                // The layout is 11 bytes, 0 through 10. The array is one byte longer, so the final
                // byte is always 0.
                byte[] returnValue = new byte[12];
                returnValue[0] = this.Address;
                returnValue[1] = (this.InstallMode == true) ? (byte)0x01 : (byte)0x00;
                returnValue[2] = this.AccessDataTimeout;
                returnValue[3] = this.KeypadDataTimeout;
                returnValue[4] = (this.SecureModeOnly == true) ? (byte)0x01 : (byte)0x00;
                returnValue[5] = (this.Enabled == true) ? (byte)0x01 : (byte)0x00;
                returnValue[6] = (byte)this.Compliance;
                // This writes 4 bytes at offsets 7 through 10. The byte order is whatever
                // Util.SetUInt32 uses, and Decode reads it back with the matching Util.GetUInt32.
                Util.SetUInt32(returnValue, 7, this.ProcessingTimeout);
                return returnValue;
            }
        }

        /// <summary>
        /// This function decode the data and create the OSDP object data
        /// </summary>
        public static OSDP Decode(byte[] osdpConfiguration)
        {
            // The input needs at least 11 bytes, or an index exception is thrown. Any boolean byte
            // other than 1 reads as false.
            OSDP osdp = new OSDP();
            //Enumerating key store return back config in {byte - value}
            osdp.Address = osdpConfiguration[0];
            osdp.InstallMode = (osdpConfiguration[1]  == 1) ? true : false;
            osdp.AccessDataTimeout = osdpConfiguration[2];
            osdp.KeypadDataTimeout = osdpConfiguration[3];
            osdp.SecureModeOnly = (osdpConfiguration[4] == 1) ? true : false;
            osdp.Enabled = (osdpConfiguration[5] == 1) ? true : false;
            osdp.Compliance = (OSDPSpecVersion)osdpConfiguration[6];
            osdp.ProcessingTimeout = Util.GetUInt32(osdpConfiguration, 7);
            return osdp;
        }
    }

    /// <summary>
    /// Builds the Picopass key configuration items. The ICE number decides whether the fixed audit
    /// keys or derived customer keys are used.
    /// </summary>
    public class PicopassKeySetBuilder : KeySetBuilder
    {
        /// <summary>
        /// If true, keys that pertain to the secure identity object's transport debit and transport credit keys
        /// will be included in the build.  These keys are needed for building an SIO in our programmer, but these
        /// keys can be excluded from readers if the build will be used in readers.  Default is false.
        /// </summary>
        public bool IncludeTransportKeys = false;

        /// <summary>
        /// If true, keys that pertain to all books and pages of the secure identity object will be included in the
        /// build.  These keys are needed for building an SIO in our programmer, but these same keys can be excluded
        /// from readers if the build will be used in readers.  Default is false.
        /// </summary>
        public bool IncludeKeysForAllBooksAndPages = false;

        /// <summary>
        /// Return value will always contain exactly two oids.  The generated key length 8 or 16 will correspond in
        /// the same index of list, length 8 always first.
        /// </summary>
        public List<String> GetEliteOids()
        {
            // Throws unless an ICE number is set. Both identifiers are built from it, so the
            // results depend only on that number.
            Guard.NullOrEmptyString(iceNumber, "iceNumber must be provided to use this function");

            List<String> eliteOids = new List<string>();

            eliteOids.Add(GetOrCreateKey(8, Oids.Data.CUSTOMER_KEYS_ROOT + ICENumber));
            eliteOids.Add(GetOrCreateKey(16, Oids.Data.CUSTOMER_KEYS_ROOT + ICENumber + "FF"));

            return eliteOids;
        }
        
        /// <summary>
        /// Build a list of configuration items for the SIO keys.  The return value
        /// can be used to configure the OIDs of a reader that uses the secure identity object for
        /// Seos or iClass credentials.
        /// </summary>
        public List<ConfigurationItem> Build()
        {
            List<ConfigurationItem> keysList = new List<ConfigurationItem>();

             /*Even when configuring a key for MIFARE or AES OIDs, 
                            * we need to use the name of the key that we desire to rolldown */

            KeyConfigurationItem appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_ELBETO_APP_ENCRYPTION, KeyIdentifier.ICLASS_LEGACY_APP_ENCRYPTION_KEY);
            appKey.Description = "Assign the Application Encryption Key for debit/credit";
            keysList.Add(appKey);

            appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE0_KMTC, KeyIdentifier.ICLASS_BOOK0_PAGE0_KC);
            appKey.Description = "Assign the Book0Page0 kc Key (write to prom key)";
            keysList.Add(appKey);

            // The audit and hash keys go to fixed references when there is no ICE number. With
            // one, they are placed under keys derived from the customer root instead.
            if (String.IsNullOrEmpty(iceNumber))
            {
                /*If Elite is not enabled, then we fall back to the default audit key (0011223344556677) to register a fault log.  
                            * Customers that plan to enable Elite must replace this key using VCA with their customized keys.  
                            * Faults logs will not work until the default key is replaced.*/
                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_SIO_APPLICATION, KeyIdentifier.ICLASS_LEGACY_APP_AUTHENTICATION_KEY);
                appKey.Description = "Assign the Application (Audit) Key";
                keysList.Add(appKey);
                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE0_KMTD, KeyIdentifier.ICLASS_SO_ONLY_AUTHENTICATION_KEY);
                appKey.Description = "Assign the Application (Book0page0 hash0) Key";
                keysList.Add(appKey);
            }
            else
            {
                // The default key was set before, this is how we disable it with real keys for these references.
                string key = GetOrCreateKey(8, Oids.Data.CUSTOMER_KEYS_ROOT + ICENumber);


                appKey = new KeyConfigurationItem(key, KeyIdentifier.ICLASS_LEGACY_APP_AUTHENTICATION_KEY);
                appKey.Description = "Assign the Application (Audit) Key";
                keysList.Add(appKey);

                key = GetOrCreateKey(16, Oids.Data.CUSTOMER_KEYS_ROOT + ICENumber + "FF");

                appKey = new KeyConfigurationItem(key, KeyIdentifier.ICLASS_SO_ONLY_AUTHENTICATION_KEY);
                appKey.Description = "Assign the Application (Book0page0 hash0) Key";
                keysList.Add(appKey);
            }


            // Transport and per-page keys are needed only by a programmer. Leaving both flags
            // false gives the reader-only set of four items.
            if (IncludeTransportKeys)
            {
                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE0_DEBIT, KeyIdentifier.ICLASS_DEFAULT_INSIDE_TRANSPORT_DEBIT_KEY);
                appKey.Description = "Assign the SecureIdentityObjectSpec_Rolled_Book0Page0_Debit Key";
                keysList.Add(appKey);

                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE0_CREDIT, KeyIdentifier.ICLASS_DEFAULT_INSIDE_TRANSPORT_CREDIT_KEY);
                appKey.Description = "Assign the SecureIdentityObjectSpec_Rolled_Book0Page0_Credit Key";
                keysList.Add(appKey);
            }

            if (IncludeKeysForAllBooksAndPages)
            {
                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE1_DEBIT, KeyIdentifier.ICLASS_BOOK0_PAGE1_KD);
                appKey.Description = "Assign the Book0Page1kd Key";
                keysList.Add(appKey);

                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE1_CREDIT, KeyIdentifier.ICLASS_BOOK0_PAGE1_KC);
                appKey.Description = "Assign the Book0Page1kc Key";
                keysList.Add(appKey);

                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE2_DEBIT, KeyIdentifier.ICLASS_BOOK0_PAGE2_KD);
                appKey.Description = "Assign the Book0Page2kd Key";
                keysList.Add(appKey);

                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE2_CREDIT, KeyIdentifier.ICLASS_BOOK0_PAGE2_KC);
                appKey.Description = "Assign the Book0Page2kc Key";
                keysList.Add(appKey);

                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE3_DEBIT, KeyIdentifier.ICLASS_BOOK0_PAGE3_KD);
                appKey.Description = "Assign the Book0Page3kd Key";
                keysList.Add(appKey);

                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE3_CREDIT, KeyIdentifier.ICLASS_BOOK0_PAGE3_KC);
                appKey.Description = "Assign the Book0Page3kc Key";
                keysList.Add(appKey);

                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE4_DEBIT, KeyIdentifier.ICLASS_BOOK0_PAGE4_KD);
                appKey.Description = "Assign the Book0Page4kd Key";
                keysList.Add(appKey);

                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE4_CREDIT, KeyIdentifier.ICLASS_BOOK0_PAGE4_KC);
                appKey.Description = "Assign the Book0Page4kc Key";
                keysList.Add(appKey);

                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE5_DEBIT, KeyIdentifier.ICLASS_BOOK0_PAGE5_KD);
                appKey.Description = "Assign the Book0Page5kd Key";
                keysList.Add(appKey);

                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE5_CREDIT, KeyIdentifier.ICLASS_BOOK0_PAGE5_KC);
                appKey.Description = "Assign the Book0Page5kc Key";
                keysList.Add(appKey);

                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE6_DEBIT, KeyIdentifier.ICLASS_BOOK0_PAGE6_KD);
                appKey.Description = "Assign the Book0Page6kd Key";
                keysList.Add(appKey);

                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE6_CREDIT, KeyIdentifier.ICLASS_BOOK0_PAGE6_KC);
                appKey.Description = "Assign the Book0Page6kc Key";
                keysList.Add(appKey);

                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE7_DEBIT, KeyIdentifier.ICLASS_BOOK0_PAGE7_KD);
                appKey.Description = "Assign the Book0Page7kd Key";
                keysList.Add(appKey);

                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK0_PAGE7_CREDIT, KeyIdentifier.ICLASS_BOOK0_PAGE7_KC);
                appKey.Description = "Assign the Book0Page7kck Key"; // LTK
                keysList.Add(appKey);

                appKey = new KeyConfigurationItem(KeyReference.PICOPASS_LEGACY_BOOK1_PAGE0_DEBIT, KeyIdentifier.ICLASS_BOOK1_PAGE0_KD);
                appKey.Description = "Assign the Book1Page0kd Key";
                keysList.Add(appKey);
            }


            return keysList;
        }
    }

    /// <summary>
    /// One protocol and its data models in the protocol-to-data-model table. The R3 list and the R8
    /// list are kept separately, and each Encode form uses only its own list.
    /// </summary>
    public class ProtocolEntry
    {
        private FrameProtocol.EnumType protocol;

        public ProtocolEntry()
        {
        }

        public FrameProtocol.EnumType Protocol
        {
            get { return protocol; }
            set { protocol = value; }
        }
        private List<DataModelEntry_R3> dataModels_R3;
        public List<DataModelEntry_R3> DataModels_R3
        {
            get 
            { 
                if (null == dataModels_R3)
                    dataModels_R3 = new List<DataModelEntry_R3>();
                return dataModels_R3; 
            }
        }

        private List<DataModelEntry> dataModels;
        public List<DataModelEntry> DataModels
        {
            get
            {
                if (null == dataModels)
                    dataModels = new List<DataModelEntry>();
                return dataModels;
            }
        }

        /// <summary>
        /// Encribes the current protocol entry into bytes following configuration
        /// encoding. This must be used to set the binary value of DataModeVsProtocol
        /// </summary>
        public byte[] Encode_R3()
        {
            // An entry with no models encodes to nothing, so the protocol is left out of the table
            // entirely instead of being written with count 0.
            if (this.DataModels_R3.Count == 0)
                return new byte[0];

            List<byte> data = new List<byte>();
            // Protocol Tag
            data.Add((byte)MessageBuilder.GetEnumTag(this.Protocol));
            // Number of Data Models
            data.Add((byte)this.DataModels_R3.Count);

            // Data Models
            foreach (DataModelEntry_R3 element in this.DataModels_R3)
            {
                data.AddRange(element.Encoded);
            }
            return data.ToArray();
        }

        public byte[] Encode_R8()
        {
            if (this.DataModels.Count == 0)
                return new byte[0];

            List<byte> data = new List<byte>();
            // Protocol Tag
            data.Add((byte)MessageBuilder.GetEnumTag(this.Protocol));
            // Number of Data Models
            data.Add((byte)this.DataModels.Count);

            // Data Models
            foreach (DataModelEntry element in this.DataModels)
                data.AddRange(element.Encoded);

            return data.ToArray();
        }

        public byte[] Encode()
        {
            return Encode(ReleaseIdentifier.Latest);
        }
        public byte[] Encode(Release targetRelease)
        {
            // Any release below R8 uses 6-byte model entries. R8 and later use 9-byte entries.
            if ((byte)targetRelease < (byte)Release.R8)
                return Encode_R3();

            return Encode_R8();
        }

        /// <summary>
        /// Parses binary value of DataModeVsProtocol to list of ProtocolEntry
        /// </summary>
        public static List<ProtocolEntry> Parse(byte[] data)
        {
            return Parse(data,ReleaseIdentifier.Latest);
        }
        public static List<ProtocolEntry> Parse(byte[] data,Release targetRelease)
        {
            if ((byte)targetRelease < (byte)Release.R8)
                return Parse_R3(data);

            return Parse_R8(data);
        }

        private static List<ProtocolEntry> Parse_R3(byte[] data)
        {
            List<ProtocolEntry> configuration = new List<ProtocolEntry>();
            int pos = 0;
            // Entries are concatenated as tag, count, then count times 6 bytes. Example: 2 models
            // take 2 + 12 = 14 bytes. A lone trailing tag byte makes the count read throw an index
            // exception.
            while (pos < data.Length)
            {
                ProtocolEntry element = new ProtocolEntry();

                // Protocol
                element.Protocol = MessageBuilder.GetEnumFromTag<FrameProtocol.EnumType>(data[pos++]);

                // Number of Data Models
                int numberDataModels = data[pos++];

                // Guard for the necessary length
                if (data.Length < pos + (numberDataModels * 6))
                    throw new Exception(Errors.TLV_PARSE_ERROR);

                for (int i = 0; i < numberDataModels; i++)
                {
                    byte[] entryData = new byte[6];
                    Array.Copy(data, pos, entryData, 0, 6);

                    element.DataModels_R3.Add(DataModelEntry_R3.Parse(entryData));
                    pos += 6;
                }



                configuration.Add(element);
            }

            return configuration;
        }

        private static List<ProtocolEntry> Parse_R8(byte[] data)
        {
            List<ProtocolEntry> configuration = new List<ProtocolEntry>();
            int pos = 0;
            while (pos < data.Length)
            {
                ProtocolEntry element = new ProtocolEntry();

                // Protocol
                element.Protocol = MessageBuilder.GetEnumFromTag<FrameProtocol.EnumType>(data[pos++]);

                // Number of Data Models
                int numberDataModels = data[pos++];

                // Guard for the necessary length
                if (data.Length < pos + (numberDataModels * 9))
                    throw new Exception(Errors.TLV_PARSE_ERROR);

                for (int i = 0; i < numberDataModels; i++)
                {
                    byte[] entryData = new byte[9];
                    Array.Copy(data, pos, entryData, 0, 9);

                    element.DataModels.Add(DataModelEntry.Parse(entryData));
                    pos += 9;
                }



                configuration.Add(element);
            }

            return configuration;
        }

        /// <summary>
        /// This method is purelly for emulation of the DataModelVsProtocol->DataModelVsProtocol_R8
        /// then we can parse this old-style data as it was new-style concrete.
        /// In practice this is used if PC configuration could not upgrade to latest data model
        /// OID could not written
        /// </summary>
        public static List<ProtocolEntry> Parse_R3_to_R8(byte[] data)
        {
            List<ProtocolEntry> configuration = new List<ProtocolEntry>();
            int pos = 0;
            while(pos < data.Length)
            {
                ProtocolEntry element = new ProtocolEntry();

                // Protocol
                element.Protocol = MessageBuilder.GetEnumFromTag<FrameProtocol.EnumType>(data[pos++]);

                // Number of Data Models
                int numberDataModels = data[pos++];

                // Guard for the necessary length
                if (data.Length < pos + (numberDataModels*6))
                    throw new Exception(Errors.TLV_PARSE_ERROR);

                for(int i=0; i<numberDataModels; i++)
                {
                    // Each 6-byte old entry is placed at offset 3 of a 9-byte buffer. The first 3
                    // bytes stay zero, so the old fields line up with the R8 layout.
                    byte[] entryData = new byte[9];
                    // Skip the first 3 bytes in order to emulate Data Model -> Data Model_R8
                    Array.Copy(data, pos,entryData,3,6);
                    element.DataModels.Add(DataModelEntry.Parse_R3_to_R8(entryData));
                    pos+=6;
                }



                configuration.Add(element);
            }

            return configuration;
        }
    }
}
