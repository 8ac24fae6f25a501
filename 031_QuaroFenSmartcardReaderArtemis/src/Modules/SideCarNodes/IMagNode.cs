/*
 * IMagNode contract: presence check, version and data strings, and payload exchange.
 */
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.Modules.SideCarNodes
{
  public interface IMagNode
  {
    bool IsPresent();
    string GetVersion();
    string GetData();
    Payload GetResponse(Payload inner);
  }
}
