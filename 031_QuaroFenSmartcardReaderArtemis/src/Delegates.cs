/*
 * Delegate signatures for a debug command carrying a payload and its source node, and for reader
 * input and output transport events.
 */
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis
{
    public delegate void HandleDebugCommand(Payload debugCmd, NodeID.EnumType source);

    public delegate void ReaderInputDelegate(ArtemisReaderInTransportArgs args);

    public delegate void ReaderOutputDelegate(ArtemisReaderOutTransportArgs args);
}
