/*
 * Defines a disposable transmitting module with a magstripe node, version and platform queries,
 * reset and node-addressed requests; unlike ISideCar, it has no LCD node.
 */
using System;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Smartcard.Reader.Artemis.Modules.SideCarNodes;

namespace QuaroFen.Smartcard.Reader.Artemis.Modules
{
  public interface ISmartModule : IModule, ITransmit, IDisposable
  {
    // Nodes:
    IMagNode MagNode { get; }

    void SetDestAddr_SerialModule();

    string GetVersion();

    string GetPlatformInfo();

    void Reset();

    string GetMagStripeVersion();

    Payload GetResponse(NodeID.EnumType toNode, Payload innerPayload);
  }
}
