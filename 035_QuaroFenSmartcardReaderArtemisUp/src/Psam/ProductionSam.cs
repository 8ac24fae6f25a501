/*
 * Connects over PC/SC to a card in a named reader, checks that it answers the PSAM applet select
 * and reports a high enough version, then reads key values from it by OID. The constructor first
 * calls IsProductionSam, which opens and disposes its own connection, then opens the lasting
 * connection and selects the applet again on it. GetOidValue needs KeyOid to be set beforehand and
 * keeps each successful answer in valueCache for the object's lifetime. Dispose releases the
 * lasting connection.
 */
using System;
using System.Collections;
using System.Linq;
using QuaroFen.Smartcard.PCSC;
using QuaroFen.Smartcard;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater.Psam
{
    /// <summary>
    /// Talks to a PSAM that has had QuaroFen keys injected.
    /// </summary>
    public class ProductionSam : ITransmit, IUpdaterCryptoProvider, IDisposable
    {
        /// <summary>
        /// Together with MINOR_VERSION, this sets the lowest accepted version: only major 0 with a
        /// minor below 14 is rejected.
        /// </summary>
        private const Int32 MAJOR_VERSION = 0;
        private const Int32 MINOR_VERSION = 14;

        private PCSC.PCSC psam;
        /// <summary>
        /// Holds UpdaterKeyValue entries keyed by oid alone, so a value cached under one KeyOid is
        /// still returned after KeyOid changes.
        /// </summary>
        private Hashtable valueCache;
        private Boolean disposed;

        /// <summary>
        /// The Key to unwrap all requests.
        /// </summary>
        public String KeyOid { get; set; }

        /// <summary>
        /// Connects to the PSAM in the given reader and selects its applet.
        /// </summary>
        /// <param name="readerName"></param>
        public ProductionSam(String readerName)
        {
            // Either passes or throws; IsProductionSam never returns false.
            if (!IsProductionSam(readerName))
            {
                throw new PsamException(UpdaterStatus.NotPSAM);
            }

            valueCache = new Hashtable();
            psam = new PCSC.PCSC(readerName, ShareMode.Shared, ProtocolType.T1);

            // The select done inside IsProductionSam was on a connection that is already closed,
            // so this connection needs its own select.
            Select();
        }

        /// <summary>
        /// Any error status word throws PSAMUnknownError, which stops the constructor.
        /// </summary>
        private void Select()
        {
            CommandAPDU psamSelect = new CommandAPDU(CLA.Normal, INS.SELECT, P1.Select, P2.RespApdu, Util.HexStringToByteArray(AIDs.PsamApplet.Value));
            StatusWord sw = new StatusWord(Transmit(psamSelect.ToHexString()));

            if (sw.Error)
            {
                throw new PsamException(UpdaterStatus.PSAMUnknownError);
            }
        }

        ///<summary>
        /// Returns the unwrapped value found at the given oid on the PSAM.
        ///</summary>
        ///<param name="oid"></param>
        public UpdaterKeyValue GetOidValue(String oid)
        {
            if (!valueCache.Contains(oid))
            {

                Guard.Against<InvalidOperationException>(String.IsNullOrEmpty(KeyOid), "KeyOid must have a valid value.");

                String dataIn;
                // Create the data for the PSAM
                dataIn = (KeyOid.Length / 2).ToString("X2")
                       + KeyOid
                       + (oid.Length / 2).ToString("X2")
                       + oid;

                CommandAPDU apdu = new CommandAPDU(
                                                0xA0,
                                                0x61,
                                                0x00,
                                                0x00,
                                                Util.HexStringToByteArray(dataIn),
                                                256);

                string dataOut;
                StatusWord sw = new StatusWord(Transmit(apdu.ToHexString(), out dataOut));

                if (sw.Error)
                {

                    // 6F11 is reported as a missing vault entry; every other error status becomes
                    // PSAMUnknownError.
                    if (sw.Value == "6F11")
                    {
                        throw new PsamException(UpdaterStatus.PSAMEntryNotFound);
                    }
                    else
                    {
                        throw new PsamException(UpdaterStatus.PSAMUnknownError);
                    }
                }
                else
                {
                    UpdaterKeyValue keyValue = new UpdaterKeyValue();
                    // The first response byte gives UnencryptedLen and the remaining hex is Value,
                    // e.g. "10AB01" yields UnencryptedLen 16 and Value "AB01".
                    keyValue.UnencryptedLen = (Byte)Convert.ToInt32(dataOut.Substring(0, 2), 16);
                    keyValue.Value = dataOut.Substring(2);

                    // Only successful reads are cached, so an oid that failed is asked of the card
                    // again on the next call.
                    valueCache[oid] = keyValue;
                }
            }

            return (UpdaterKeyValue)valueCache[oid];
        }

        #region ITransmit Members

        public String Transmit(String input, out String output)
        {
            return psam.Transmit(input, out output);
        }

        public String Transmit(String input)
        {
            return psam.Transmit(input);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // The flag makes repeated calls harmless.
            if (!disposed)
            {
                if (psam != null)
                {
                    psam.Dispose();
                }

                disposed = true;
            }
        }

        #endregion

        #region Static Members

        public static Boolean IsProductionSam(String reader)
        {
            using (PCSC.PCSC pcsc = new PCSC.PCSC(reader, ShareMode.Shared, ProtocolType.T1))
            {
                String dataOut;
                CommandAPDU selectApdu = new CommandAPDU(CLA.Normal, INS.SELECT, P1.Select, P2.RespApdu, Util.HexStringToByteArray(AIDs.PsamApplet.Value), 256);
                StatusWord sw = new StatusWord(pcsc.Transmit(selectApdu.ToHexString(), out dataOut));

                if (sw.Error)
                {
                    throw new PsamException(UpdaterStatus.NotPSAM);
                }

                // The response is read as a major byte followed by a minor value.
                sw = new StatusWord(pcsc.Transmit("A0CA005102", out dataOut));

                if (sw.Error)
                {
                    throw new PsamException(UpdaterStatus.NotPSAM);
                }

                // Worked case: "000D" gives major 0, minor 13 and throws WrongPSAMVersion, while
                // "0100" passes whatever its minor.
                Int32 major = Convert.ToInt32(dataOut.Substring(0, 2), 16);
                Int32 minor = Convert.ToInt16(dataOut.Substring(2), 16);

                // This SAM doesn't even have the vault, fail
                if (major == MAJOR_VERSION && minor < MINOR_VERSION)
                {
                    throw new PsamException(UpdaterStatus.WrongPSAMVersion);
                }
            }

            return true;
        }

        #endregion

        public void FlushVault()
        {
            String resp;
            // Sent on the lasting connection; an error status becomes PSAMErrorFlushVault.
            StatusWord sw = new StatusWord(Transmit("A0AE0000", out resp));
            if (sw.Error)
            {
                throw new PsamException(UpdaterStatus.PSAMErrorFlushVault);
            }
        }
    }
}
