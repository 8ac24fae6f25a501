/*
 * Lists four classes: high frequency, low frequency, contact and mag stripe.
 */
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Smartcard.Reader.Artemis.DataModels;

namespace QuaroFen.Smartcard.Reader.Artemis.Protocols
{
  public enum Classification
  {
    HighFrequency,
    LowFrequency,
    Contact,
    MagStripe
  }
}
