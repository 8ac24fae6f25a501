/*
 * Defines a disposable transmitting module with LCD and magstripe nodes, contact-reader calls,
 * APDU byte exchange and node-addressed payload requests.
 */
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.Modules
{
  using System;
  using log4net;
  using BinaryNotes;
  using DataModels;
  using Protocols;
  using SideCarNodes;

  public interface ISideCar : IModule, ITransmit, IDisposable
  {
    // Nodes:
    ILcdNode LcdNode { get; }
    IMagNode MagNode { get; }

    void SetDestAddr_SideCar();

    int CheckTemperature();

    bool IsContactCardPresent();

    string GetContactReaderVersion();

    Smartcard.ATR SendContactReaderColdReset();

    string GetVersion();

    string GetPlatformInfo();

    void Reset();

    string GetMagStripeVersion();

    byte[] ExchangeApdu(byte[] apduToSend);

    /// <summary>
    /// Wraps an inner payload for a chosen NodeID and returns a Payload, with the same signature as
    /// on ISmartModule and IMagNode.
    /// </summary>
    Payload GetResponse(NodeID.EnumType toNode, Payload innerPayload);
  }
}
