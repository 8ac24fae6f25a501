/*
 * Connects to a PC/SC smart-card reader, wraps the connection in an ArtemisSam, and reads a
 * version number from it. GetArtemisSam creates the connection and SAM once and caches them.
 * GetVersion calls it when needed, sends a core get-version request routed through the core
 * runtime, and unpacks the reply as nested TLV lists. Dispose releases the reader connection.
 */
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Smartcard.CardEdge.Artemis;
using QuaroFen.Smartcard.PCSC;
using QuaroFen.Smartcard.Reader;
using System;
using System.Collections.Generic;

namespace QuaroFen.UniversalEncoder
{
    public enum DispatcherType
    {
        OMNIKEY_5427
    }

    public interface IUniversalEncoderDispatcher : IDisposable
    {
        ArtemisSam GetArtemisSam();
        uint GetVersion();
    }

    public class GPDispatcher : IUniversalEncoderDispatcher
    {
        private const string DEFAULT_READER_NAME = "ELBETO Omnikey 5427 CK SC 0";
        private string readerName = "";
        private PCSC pcsc;

        private ArtemisSam _artemisSam;

        public GPDispatcher(string readerName)
        {
            this.readerName = readerName;
        }
        public GPDispatcher() : this(DEFAULT_READER_NAME) { }

        public ArtemisSam GetArtemisSam()
        {
            // Later calls return the cached SAM, so the connection is opened only once per
            // instance.
            if (_artemisSam != null) return _artemisSam;
            // An empty name is passed to PCSC unchanged. Any other name only triggers the scan
            // below, which uses the first listed reader whose upper-cased name contains both
            // OMNIKEY and 5427 and stores that name in readerName.
            if (readerName == "")
            {
                pcsc = new PCSC(readerName, ShareMode.Shared, ProtocolType.T1);
            }
            else
            {
                List<string> readerList = PCSC.GetReaderNameList();
                foreach (string name in readerList)
                {
                    if (name.ToUpper().Contains("OMNIKEY") && name.ToUpper().Contains("5427"))
                    {
                        readerName = name;
                        pcsc = new PCSC(readerName, ShareMode.Shared, ProtocolType.T1);
                        break;
                    }
                }
            }

            _artemisSam = new ArtemisSam(pcsc);

            return _artemisSam;
        }

        public uint GetVersion()
        {
            UInt32 version = 0;
            if (_artemisSam == null)
            {
                GetArtemisSam();
            }
            Payload payload = new Payload();
            payload.CoreCommand = new CoreCommand();
            payload.CoreCommand.CoreCommandGetVersionInfo = new NoArgument();

            try
            {
                IMessageBuilder messageBuilder = MessageBuilder.Create();
                string request = messageBuilder.WithRoute(NodeID.EnumType.CoreRuntime, NodeID.EnumType.Core, NodeID.EnumType.CoreRuntime).Build(payload);
                string answer;
                _artemisSam.Transmit(request, out answer);
                string respStr = string.Empty;
                _artemisSam.Transmit(request, out respStr);
                byte[] respBytes = UtilExtensions.HexToBytes(respStr.Substring(12));

                List<Tlv> list = Tlv.Load(respBytes);
                // Only the first element at each level is checked. The outer one must carry tag
                // 189 and its first child tag 162 or 130, otherwise the version is treated as
                // missing.
                if (list[0].Tag != 189)
                {
                    throw new Exception("Reader did not return version.");
                }
                list = Tlv.Load(list[0].Value);
                if (list[0].Tag != 162 && list[0].Tag != 130)
                {
                    throw new Exception("Reader did not return version.");
                }
                list = Tlv.Load(list[0].Value);
                foreach (Tlv item in list)
                {
                    // Tag 128 holds the version. A 4-byte value is read whole, and a 2-byte value
                    // goes in the upper half, so 0x0102 becomes 0x01020000. If several items
                    // match, the last one wins; if none match, 0 is returned.
                    if (item.Tag == 128)
                    {
                        if (item.Value.Length == 4)
                            version = Util.GetUInt32(item.Value, 0);
                        if (item.Value.Length == 2)
                            version = ((UInt32)Util.GetUInt16(item.Value, 0)) << 16;
                    }
                }
            }
            catch
            {
                // Every failure inside the try, including the explicit tag checks above, ends up
                // as this single exception.
                throw new Exception("Unable to get Dispatcher Version.");
            }

            return version;
        }

        public void Dispose()
        {
            // Disconnects with a card reset and skips both steps when no connection was opened.
            if (pcsc != null)
            {
                pcsc.Disconnect(CardDispositionMode.Reset);
                pcsc.Dispose();
            }
        }
    }
}
