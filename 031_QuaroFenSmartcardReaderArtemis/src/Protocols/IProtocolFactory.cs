namespace QuaroFen.Smartcard.Reader.Artemis.Protocols
{
  using System.Collections.Generic;
  using Asn1.Messaging.Artemis;

  /// <summary>
  /// Gets a protocol object for dealing with the communications and the data from the module
  /// </summary>
  public interface IProtocolFactory
  {
    /// <summary>
    /// Get the protocol instance to be used for dealing with this module
    /// </summary>
    Protocol Get(FrameProtocol.EnumType type);
    /// <summary>
    /// Get all of the protocols known to this factory, (and thus supported in communications).
    /// </summary>
    IEnumerable<Protocol> GetAll();
  }
}
