/*
 * Lazily yields the Protocol that Get returns for each FrameProtocol.EnumType value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.Protocols
{
  public partial class DefaultProtocolFactory : IProtocolFactory
  {
    #region IProtocolFactory
    public IEnumerable<Protocol> GetAll()
    {
      foreach (var type in Enum.GetValues(typeof(FrameProtocol.EnumType)))
      {
        var proto = Get((FrameProtocol.EnumType)type);
        // Frame types for which Get returns null are skipped, so GetAll lists only protocols the
        // factory supplies.
        if (proto != null)
          yield return proto;
      }
    }
    #endregion
  }
}
