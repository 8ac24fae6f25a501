/*
 * Keeps an ordered list of AID entries that is read from and written to one SNMP OID as a hex byte
 * string. The constructor passes the raw bytes, as hex, to a nested item whose Parse splits them
 * into AID entries on its owner's list. BuildValue reverses this, encoding each entry with a
 * length prefix. BuildReaderConfigurationItemList edits the shared list and returns one item
 * encoded from it.
 */
using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Models;
using System.Text;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class AidOrderListconfiguration : IReaderConfiguration
    {
        private string snmpOid;

        public string Id => throw new NotImplementedException();

        public List<AID> AIDOrderList => aidOrderList;

        /// <summary>
        /// Parse replaces this list outright, so a reference taken earlier from AIDOrderList does
        /// not see parsed entries.
        /// </summary>
        private List<AID> aidOrderList;

        public AidOrderListconfiguration(string oid, byte[] value)
        {
            snmpOid = oid;
            aidOrderList = new List<AID>();
            // The item keeps this instance as owner, and its Parse fills aidOrderList from these
            // bytes.
            new AidOrderListItem(this, oid, Util.ByteArrayToHexString(value));
        }

        public bool SkipReading => true;

        public List<string> RequiredAssemblies => null;

        public class AID
        {
            private string aidValue;

            private string custIDValue;

            private string TCIValue;

            public string aid
            {
                get
                {
                    return aidValue;
                }
                set
                {
                    // Values under 20 characters change nothing. A 32-character value splits into
                    // 20 for the AID, then 6 for the customer ID and 6 for the TCI. A 26-character
                    // value leaves any earlier TCI in place.
                    if (value.Length < 20)
                    {
                        return;
                    }

                    aidValue = value.Substring(0, 20);

                    if (value.Length >= 26)
                    {
                        custIDValue = value.Substring(20, 6);
                    }

                    if (value.Length >= 32)
                    {
                        TCIValue = value.Substring(26, 6);
                    }
                }
            }

            [System.ComponentModel.DefaultValue("")]
            public string customerID { get => custIDValue; set => custIDValue = value; }

            [System.ComponentModel.DefaultValue("")]
            public string tcivalue { get => TCIValue; set => TCIValue = value; }
        }

        private class AidOrderListItem : BaseReaderConfigurationItem
        {
            internal AidOrderListItem(string oid)
            {
                base.OID = oid;
            }

            internal AidOrderListconfiguration owner;

            internal AidOrderListItem(AidOrderListconfiguration configuration, string oid) : this(oid)
            {
                owner = configuration;
                base.Value = BuildValue();
            }

            internal AidOrderListItem(AidOrderListconfiguration configuration, string oid, string value) : this(oid)
            {
                owner = configuration;
                base.Value = value;
            }

            private static string EncodeEntry(string entry)
            {
                // As hex, "0000" is two zero bytes, the spacing that Parse skips before each
                // length byte.
                return "0000" + ASN1Util.GetLength(entry, false) + entry;
            }
            private string BuildValue()
            {
                StringBuilder stringBuilder = new StringBuilder();

                foreach (AID item in owner.aidOrderList)
                {
                    // A null customer ID or TCI concatenates as empty, so each entry carries only
                    // the fields that were set.
                    stringBuilder.Append(EncodeEntry( item.aid + item.customerID + item.tcivalue));
                }
                return stringBuilder.ToString();
            }
            protected override void Parse(string value)
            {
                var bytes =Util.HexStringToByteArray(value);

                owner.aidOrderList = new List<AID>();

                //Spacing between each entry is 2 bytes
                for (int i = 2; i < bytes.Length;)
                {
                    var decoded = new AID();
                    // bytes[i] is the entry length, and the AID text is the hex of the bytes that
                    // follow. 16 bytes give 32 characters, which fills all three fields through
                    // the aid setter.
                    decoded.aid = Util.ByteArrayToHexString(bytes, i+1, bytes[i]);
                    // Steps past the length byte, the data and two spacing bytes. From i=2 with
                    // length 16, the next length byte is at 2+16+3=21.
                    i += bytes[i] + 3;
                    owner.aidOrderList.Add(decoded);
                }
            }
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotImplementedException();
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            if (currentOidValues != null && currentOidValues.Count > 0)
            {
                for (int i = 0; i < aidOrderList.Count; i++)
                {
                    // Only the first entry with customer ID 000047 is rewritten. Assigning aid
                    // re-splits the value, and a value under 20 characters leaves the entry
                    // unchanged.
                    if (aidOrderList[i].customerID != null && aidOrderList[i].customerID == "000047")
                    {
                        aidOrderList[i].aid = currentOidValues[0].Value;
                        return new List<IReaderConfigurationItem>
                            {
                                new AidOrderListItem(this, snmpOid)
                            };
                    }
                }
                // Without a 000047 entry, the value goes to the front, and a short value still
                // adds an entry with no AID.
                aidOrderList.Insert(0, new AID() { aid = currentOidValues[0].Value });

                return new List<IReaderConfigurationItem>
                    {
                        new AidOrderListItem(this, snmpOid)
                    };
            }
            else
            {
                // Without current values, the list is encoded unchanged.
                return new List<IReaderConfigurationItem>
                    {
                        new AidOrderListItem(this, snmpOid)
                    };
            }
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotImplementedException();
        }

        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            return new List<string> { snmpOid };
        }

        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            throw new NotImplementedException();
        }
    }
}
