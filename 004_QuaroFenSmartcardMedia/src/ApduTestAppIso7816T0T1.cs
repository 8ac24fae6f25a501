/*
 * A separate ISO 7816 T=0/T=1 card type whose constructor only forwards the PICC info to its base.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class ApduTestAppIso7816T0T1 : ISO7816T0T1MediaCard
    {
        public ApduTestAppIso7816T0T1(PICCInfo picc) : base(picc)
        {
        }
    }
}
