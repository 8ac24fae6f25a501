using System.Text;

namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
    /// <summary>
    /// Collects the inputs for writing the secure object (SO) credentials and turns them into one
    /// interpreter command. The SO fields are sent as in the key rolling command: each OID after its
    /// byte length, the PAC bits as a pad count followed by the packed bits, which
    /// ReadSOCredentials reads back.
    /// </summary>
    public class PicopassWriteSOParameters
    {
        /// <summary>
        /// Command code 0x0D: the one code that the other Picopass commands leave free between the
        /// credential type read (0x08) and the last command (0x1B).
        /// </summary>
        private const byte WriteSOCommand = 0x0D;

        /// <summary>
        /// The transport authentication key OID used to authenticate to the card.
        /// </summary>
        public string TransportAuthenticationKeyOID { get; set; }

        /// <summary>
        /// The key OID that is used to encrypt the secure object.
        /// </summary>
        public string SOEncryptionKeyOID { get; set; }

        /// <summary>
        /// The object identifier under which the secure object is stored.
        /// </summary>
        public string ObjectIdentifier { get; set; }

        /// <summary>
        /// The PAC bits to be written into the secure object.
        /// </summary>
        public bool[] PAC { get; set; }

        /// <summary>
        /// Whether the card carries the SO credentials alone (true) or beside the legacy
        /// application (false); set by the programmer.
        /// </summary>
        internal bool IsSOOnly { get; set; }

        /// <summary>
        /// The command: code, SO-only flag, then the length-prefixed transport key OID, SO
        /// encryption key OID, object identifier and PAC field.
        /// </summary>
        internal byte[] Bytes
        {
            get
            {
                Guard.NullOrEmptyString(TransportAuthenticationKeyOID, "TransportAuthenticationKeyOID");
                Guard.NullOrEmptyString(SOEncryptionKeyOID, "SOEncryptionKeyOID");
                Guard.NullOrEmptyString(ObjectIdentifier, "ObjectIdentifier");
                Guard.NullArgument(PAC, "PAC");

                int padding = Util.RoundUpN(8, PAC.Length) - PAC.Length;
                string pac = padding.ToString(Interpreter.DecimalByteForamt)
                    + Util.ByteArrayToHexString(Util.BooleanArrayToByteArray(PAC, false));

                StringBuilder builder = new StringBuilder();
                builder.Append(WriteSOCommand.ToString(Interpreter.DecimalByteForamt));
                builder.Append(IsSOOnly ? Interpreter.TrueByte : Interpreter.FalseByte);
                foreach (string value in new[] { TransportAuthenticationKeyOID, SOEncryptionKeyOID, ObjectIdentifier, pac })
                {
                    builder.Append((value.Length / 2).ToString(Interpreter.DecimalByteForamt));
                    builder.Append(value);
                }
                return Util.HexStringToByteArray(builder.ToString());
            }
        }
    }
}
