namespace QuaroFen.Smartcard.Reader.OK5x21 {
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;

    public partial class RC632 {

        /// <summary>
        /// A reader configuration: register parameters as pairs of one byte parameter type and one
        /// byte value, the form in which the reader reports them and takes them back.
        /// </summary>
        private sealed partial class Configuration {

            /// <summary>
            /// Reads the parameter pairs of a configuration given as hex.
            /// </summary>
            private void Parse(string configuration) {
                for (int index = 0; index + 4 <= configuration.Length; index += 4) {
                    byte type = byte.Parse(configuration.Substring(index, 2), NumberStyles.HexNumber);
                    byte value = byte.Parse(configuration.Substring(index + 2, 2), NumberStyles.HexNumber);
                    m_parameters[type] = value;
                }
            }

            /// <summary>
            /// Sets or replaces one parameter.
            /// </summary>
            public void SetParameter(ISO14443_ConfigParamType type, byte value) {
                m_parameters[(byte)type] = value;
            }

            /// <summary>
            /// The parameter pairs as hex, in ascending order of parameter type.
            /// </summary>
            public string ToCommandString() {
                List<byte> types = new List<byte>();
                foreach (byte type in m_parameters.Keys)
                    types.Add(type);
                types.Sort();

                StringBuilder command = new StringBuilder();
                foreach (byte type in types)
                    command.Append(type.ToString("X2")).Append(((byte)m_parameters[type]).ToString("X2"));
                return command.ToString();
            }
        }
    }

    /// <summary>
    /// Bits of the status byte that the reader returns after an exchange.
    /// </summary>
    [System.Flags]
    internal enum ReaderStatus : byte {
        None = 0x00,
        Collision = 0x01,
        NoResponse = 0x02,
        CrcError = 0x08,
        Overflow = 0x10,
        Timeout = 0x20,
        Success = 0x80
    }

    /// <summary>
    /// Settings of the analog part of the reader, as six bit values.
    /// </summary>
    internal enum AnalogSetting : byte {
        Default = 0x3F
    }

    /// <summary>
    /// Bits of the RC632 ChannelRedundancy register.
    /// </summary>
    [System.Flags]
    internal enum ChannelRedundancyMode : byte {
        None = 0x00,
        ParityEnable = 0x01,
        ParityOdd = 0x02,
        TxCrc = 0x04,
        RxCrc = 0x08,
        Crc3309 = 0x20
    }
}
