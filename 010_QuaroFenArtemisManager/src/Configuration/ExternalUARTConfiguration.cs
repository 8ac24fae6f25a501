/*
 * Converts an external UART setting between a 12-hex-digit string (baud rate, stop bit, parity)
 * and JSON properties, and supplies it to the reader as a single configuration item under one
 * fixed OID. Props is filled from a default string, from template JSON or from the reader's
 * current value. It is encoded once into a cached item that every later build call returns.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class ExternalUARTConfiguration : IReaderConfiguration
    {
        private const string DEFAULT_OID_VALUE = "030107014C";
        private const string DEFAULT_VALUE = "000025800101";
        /// <summary>
        /// Built on the first BuildReaderConfigurationItemList call and reused afterwards, so later
        /// changes to Props don't reach the returned item.
        /// </summary>
        private IReaderConfigurationItem _cfgItem;

        /// <summary>
        /// OptIn limits JSON to the three marked properties, which lets ToObject and
        /// JObject.FromObject round-trip the same fields.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {
            [JsonProperty]
            public BaudRate BaudRate { get; set; }

            [JsonProperty]
            public StopBit StopBit { get; set; }

            [JsonProperty]
            public Parity Parity { get; set; }

            [JsonConstructor]
            private Properties()
            {
            }

            /// <summary>
            /// Needs at least 12 hex digits or Substring or Parse throws; e.g. "0000012C0203" gives
            /// BaudRate 300, StopBit 2, Parity 3, cast without range checks.
            /// </summary>
            public Properties(string value)
            {
                BaudRate = (BaudRate)uint.Parse(value.Substring(0, 8), NumberStyles.HexNumber);
                StopBit = (StopBit)byte.Parse(value.Substring(8, 2), NumberStyles.HexNumber);
                Parity = (Parity)byte.Parse(value.Substring(10, 2), NumberStyles.HexNumber);
            }

            /// <summary>
            /// Writes uppercase, zero-padded fields in the same 8/2/2 layout the string constructor
            /// reads.
            /// </summary>
            public string Encode()
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(((uint)BaudRate).ToString("X8"));
                sb.Append(((byte)StopBit).ToString("X2"));
                sb.Append(((byte)Parity).ToString("X2"));

                return sb.ToString();
            }
        }

        public Properties Props { get; private set; }

        public ExternalUARTConfiguration()
        {
            Props = new Properties(DEFAULT_VALUE);
        }

        public ExternalUARTConfiguration(ConfigurationItemInfo item)
        {
            Props = item.Properties.ToObject<Properties>();
        }

        #region IReaderConfiguration implementation

        public string Id => null;
        public List<string> RequiredAssemblies => null;
        public bool SkipReading => false;
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            if (_cfgItem == null)
            {
                _cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode(), "");
            }

            List<IReaderConfigurationItem> readerConfigurationItemList = new List<IReaderConfigurationItem>();
            readerConfigurationItemList.Add(_cfgItem);

            return readerConfigurationItemList;
        }

        /// <summary>
        /// Only on the first call is Props replaced from currentOidValues[0], which throws if the
        /// list is empty. After that the cached item is returned and currentOidValues is ignored;
        /// readerInfo and overwrite are never used.
        /// </summary>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            if (_cfgItem == null)
            {
                Props = new Properties(currentOidValues[0].Value);
                _cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode(), "");
            }

            List<IReaderConfigurationItem> readerConfigurationItemList = new List<IReaderConfigurationItem>();
            readerConfigurationItemList.Add(_cfgItem);

            return readerConfigurationItemList;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// The single OID requested here is also the OID of the built item.
        /// </summary>
        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            List<string> result = new List<string>();

            result.Add(DEFAULT_OID_VALUE);

            return result;
        }

        /// <summary>
        /// Properties serialize the current Props, which the ConfigurationItemInfo constructor
        /// reads back.
        /// </summary>
        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            return new ConfigurationItemInfo()
            {
                Id = "c7b5315d-c941-4ef5-9e91-3af683336a64",
                Description = "External UART configuration",
                Properties = JObject.FromObject(Props)
            };
        }

        #endregion IReaderConfiguration implementation
    }
}
