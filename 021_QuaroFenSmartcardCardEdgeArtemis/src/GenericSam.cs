/*
 * Provides a base for SAM wrappers that send commands through a stored transmit interface and
 * obtain and cache the card's ATR. Reading the ATR property triggers a reset on first use, and
 * ClearCachedVariables drops the cached value so that the next read resets again. Reset takes one
 * of two paths. When the transport is an IReader, it sends an encoded reset command and
 * hex-encodes the decoded response bytes as the ATR. Otherwise it casts the transport to IPCSC and
 * performs a cold reset. The resulting string is parsed, and a recognised Artemis SAM reset in
 * normal mode over a reader raises a reboot event.
 */
using System;
using QuaroFen;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.PCSC;
using log4net;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;

namespace QuaroFen.Smartcard.CardEdge.Artemis
{
    public abstract class GenericSam : ITransmit, IDisposable
    {
        /// <summary>
        /// Cached ATR, which is null until the first reset, after ClearCachedVariables, or after a
        /// failed reset.
        /// </summary>
        ATR atr;
        protected ITransmit m_transmitInterface;
        bool disposed;

        private static readonly ILog log =
            LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Factory method for classes derived from GenericSam
        /// </summary>
        /// <param name="transmitInterface">transmit interface</param>
        /// <returns>MiniLoader instance</returns>
        public static GenericSam CreateInstance(ITransmit transmitInterface)
        {
            return new MiniLoader(transmitInterface);
        }

        public ATR ATR
        {
            get
            {
                // Reset assigns the field itself, so later reads return the cached object without
                // touching the card.
                if (atr == null)
                {
                    atr = Reset();
                }
                return atr;
            }
        }

        public virtual ATR Reset()
        {
            return this.Reset(false);
        }

        /// <summary>
        /// A transport that is neither IReader nor IPCSC fails the cast in the else branch with
        /// InvalidCastException, which the catch logs and rethrows.
        /// </summary>
        public virtual ATR Reset(Boolean isSioProcessorOnlyMode)
        {
            try
            {
                String atrStr;
                if (this.m_transmitInterface is IReader)
                {
                    Payload request = new Payload();
                    request.CoreCommand = new CoreCommand();

                    // Exactly one reset field of the core command is set, and the flag chooses
                    // which one.
                    if (isSioProcessorOnlyMode)
                    {
                        log.Info("Reset Artemis SAM in SIO Processor mode over contact");
                        request.CoreCommand.CoreCommandResetSamSioProcessorMode = new NoArgument();
                    }
                    else
                    {
                        log.Info("Reset Artemis SAM contact");
                        request.CoreCommand.CoreCommandResetSam = new NoArgument();
                    }

                    // The route lists the host node, the SE secure processor node, and the host
                    // node again.
                    String input = MessageBuilder
                        .Create()
                        .WithRoute(NodeID.EnumType.NID_1_Host_0, NodeID.EnumType.NID1_SE_S_SEC_Processor_1, NodeID.EnumType.NID_1_Host_0)
                        .Build(request);

                    log.Debug("Send SAM RESET CONTACT: " + input);
                    String output;
                    this.m_transmitInterface.Transmit(input, out output);
                    log.Debug("Received SAM RESET RESPONSE: " + output);

                    Payload response = MessageBuilder
                        .Create()
                        .Decode<Payload>(output);
                    // An error response becomes an exception that carries the raw output and the
                    // error code, and the catch below then clears the cached ATR.
                    if (response.isErrorResponseSelected())
                        throw new Exception("Error response " + output + ". Status code: " + response.ErrorResponse.ErrorCode.Value);

                    // Both paths produce a hex string, so a single ATR constructor handles either
                    // source.
                    atrStr = Util.ByteArrayToHexString(response.Response.CoreResponse.Value);
                }
                else
                {
                    log.Info("Power-off-power up USB SAM reader (PCSCD)");

                    atrStr = ((IPCSC) this.m_transmitInterface).ColdReset();
                }

                log.Info("Received ATR: " + atrStr);
                // The ATR is cached even when invalid, so the ATR property returns it without
                // retrying the reset.
                atr = new ATR(atrStr);
                if (atr.Valid)
                {
                    SamState state = SamAtr.GetChipState(atr);
                    log.Info("The identified Chip generation is the following: " + state.ToString());
                    if (state == SamState.ArtemisSAM)
                    {
                        if (atr.HistoricalBytes == String.Empty)
                            log.Info("Identified SAM is with no historical bytes");
                        else
                            log.Info("Identified SAM is with historical bytes");
                        log.Info("TA1 identified is: " + atr.TA1);
                        log.Info("TA3 identified is: " + atr.TA3);
                        // The reboot event fires only in normal mode on the reader path, so
                        // SIO-processor-only resets and PC/SC cold resets skip it.
                        if (!isSioProcessorOnlyMode)
                            if (this.m_transmitInterface is IReader)
                                ((IReader)this.m_transmitInterface).RebootEvent(true, true);
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(atrStr))
                        log.Info("Received empty ATR");
                    else
                        log.InfoFormat("Received invalid ATR '{0}'", atrStr);
                }
                return atr;
            }
            catch (Exception ex)
            {
                // Clearing the cache makes the next ATR read attempt a fresh reset, and the bare
                // throw keeps the original stack trace.
                atr = null;
                log.Error("Error ", ex);
                throw;
            }
        }

        public abstract String Transmit(String input, out String output);

        public abstract String Transmit(String input);

        /// <summary>
        /// After this, the next ATR read performs a new reset.
        /// </summary>
        public virtual void ClearCachedVariables()
        {
            atr = null;
        }

        /// <summary>
        /// Because the constructor is internal, only types in this assembly can derive from
        /// GenericSam.
        /// </summary>
        internal GenericSam(ITransmit transmitInterface)
        {
            this.m_transmitInterface = transmitInterface;
        }

        public ITransmit Transmitter { get { return this.m_transmitInterface; } }

        public void Dispose()
        {
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }
    }
}
