/*
 * Holds a UART setting as baud rate, stop bit and parity, converts it to and from a 12-character
 * hex string, and emits it as a single configuration item. The OID depends on the core board:
 * Quasar boards use SIGNO_UART_OID_VALUE, and every other board uses DEFAULT_OID_VALUE. Settings
 * come from the default string, a caller string, a serialized template, or the first value read
 * from the reader, which the second build overload parses into Props. Whichever build runs first
 * creates and caches the item, so later calls return it unchanged, whatever the board or later
 * edits to Props. OIDsToRead chooses the OID by the same board rule.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using QuaroFen.Asn1.Messaging.Artemis;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class UARTConfiguration : IReaderConfiguration
    {
        private const string DEFAULT_OID_VALUE = "030107014C";
        private const string REVE_UART_OID_VALUE = "030107014C";
        private const string SIGNO_UART_OID_VALUE = "0301070179";
        private const string DEFAULT_VALUE = "000025800101";
        /// <summary>
        /// Cached item; once it is set, neither build overload rebuilds it.
        /// </summary>
        IReaderConfigurationItem _cfgItem = null;

        public Properties Props { get; private set; }

        public UARTConfiguration()
        {
            Props = new Properties(DEFAULT_VALUE);
        }

        public UARTConfiguration(ConfigurationItemInfo item)
        {
            Props = item.Properties.ToObject<Properties>();
        }

        public UARTConfiguration(string value)
        {
            Props = new Properties(value);
        }

        public string Id => null;

        public List<string> RequiredAssemblies => null;

        public bool SkipReading => false;

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            if (_cfgItem == null)
            {
                _cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode());
                // With a null readerInfo the item stays at DEFAULT_OID_VALUE; otherwise readerInfo
                // must carry hardware and core board info.
                if (readerInfo != null)
                {
                    // Galaxy and Phantasia boards rebuild the same DEFAULT_OID_VALUE item; boards
                    // that match neither branch keep the item built above.
                    if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardGalaxy ||
                    readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardPhantasia ||
                    readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardPhantasia_87_2 ||
                    readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardPhantasia_87_3 ||
                    readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardPhantasia_87_4)
                    {
                        _cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode());
                    }
                    else if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardQuasar)
                    {
                        _cfgItem = new GenericConfigurationItem(SIGNO_UART_OID_VALUE, Props.Encode());
                    }
                }
            }

            List<IReaderConfigurationItem> l = new List<IReaderConfigurationItem>();
            l.Add(_cfgItem);
            return l;
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            // The list and readerInfo must not be null here. Only the first read value is used,
            // and nothing is parsed once an item is cached, so a read after an earlier build is
            // ignored.
            if (currentOidValues.Count > 0 && currentOidValues[0].Value != null && _cfgItem == null)
            {
                // Raw holds the re-encoded value, not the text as read.
                Props.Raw = new Properties(currentOidValues[0].Value).Encode();

                Props.BaudRate = (BaudRate)UInt32.Parse(currentOidValues[0].Value.Substring(0, 8), System.Globalization.NumberStyles.AllowHexSpecifier);
                Props.StopBit = (StopBit)Byte.Parse(currentOidValues[0].Value.Substring(8, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                Props.Parity = (Parity)Byte.Parse(currentOidValues[0].Value.Substring(10, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                // Quasar maps to SIGNO_UART_OID_VALUE and all other boards, Galaxy included, map
                // to DEFAULT_OID_VALUE, matching OIDsToRead so the item targets the same OID that
                // was read.
                if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardGalaxy)
                {
                    _cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode());
                }
                else if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardQuasar)
                {
                    _cfgItem = new GenericConfigurationItem(SIGNO_UART_OID_VALUE, Props.Encode());
                }
                else
                {
                    _cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode());
                }
            }

            // Returns an empty list when no usable value was read and nothing was cached.
            List<IReaderConfigurationItem> l = new List<IReaderConfigurationItem>();
            if (_cfgItem != null)
                l.Add(_cfgItem);
            return l;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// readerInfo must not be null here, unlike in the first build overload.
        /// </summary>
        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            string oidValueToRead;

            if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardGalaxy)
            {
                oidValueToRead = DEFAULT_OID_VALUE;
            }
            else if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.CoreBoardQuasar)
            {
                oidValueToRead = SIGNO_UART_OID_VALUE;
            }
            else
            {
                oidValueToRead = DEFAULT_OID_VALUE;
            }

            List<String> l = new List<string>();
            l.Add(oidValueToRead);

            return l;
        }

        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            return new ConfigurationItemInfo()
            {
                Id = "c7b5315d-c941-4ef5-9e91-3af683336a64",
                Description = AppResources.UARTConfiguration,
                Properties = JObject.FromObject(Props)
            };
        }

        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {
            [JsonProperty]
            public string Raw { get; set; }

            [JsonProperty]
            public BaudRate BaudRate { get; set; }

            [JsonProperty]
            public StopBit StopBit { get; set; }

            [JsonProperty]
            public Parity Parity { get; set; }

            /// <summary>
            /// Parses fixed hex positions: characters 0–7 as a 32-bit baud rate, 8–9 as stop bit
            /// and 10–11 as parity. Anything after that is ignored, and a shorter or non-hex string
            /// throws. A null value leaves all three fields at zero and Raw unset. For example,
            /// "00004B000102" gives BaudRate cast from 0x4B00 (19200), StopBit 1 and Parity 2.
            /// </summary>
            public Properties(string value)
            {
                if (value != null)
                {
                    BaudRate = (BaudRate)UInt32.Parse(value.Substring(0, 8), System.Globalization.NumberStyles.AllowHexSpecifier);
                    StopBit = (StopBit)Byte.Parse(value.Substring(8, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    Parity = (Parity)Byte.Parse(value.Substring(10, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                }
            }

            /// <summary>
            /// Inverse of the constructor: uppercase, zero-padded hex, always 12 characters. The
            /// example above encodes back to "00004B000102", and a lowercase input such as
            /// "00004b000102" comes back in uppercase.
            /// </summary>
            public string Encode()
            {
                var sb = new StringBuilder();
                sb.Append(((UInt32)BaudRate).ToString("X8"));
                sb.Append(((Byte)StopBit).ToString("X2"));
                sb.Append(((Byte)Parity).ToString("X2"));
                return sb.ToString();
            }
        }
    }
}
