using System;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.CardEdge.Artemis
{
    /// <summary>
    /// The SAM in its miniloader state: plain APDUs. Behind a reader each APDU is handed to the
    /// SAM in a direct transmit message and the response APDU is taken out of the reply.
    /// </summary>
    public class MiniLoader : GenericSam
    {
        public MiniLoader(ITransmit transmitInterface)
            : base(transmitInterface)
        {
        }

        /// <summary>
        /// Sends the APDU (hex); output gets the response data and the status word is returned.
        /// </summary>
        public override String Transmit(String input, out String output)
        {
            if (m_transmitInterface is IReader)
            {
                String answer;
                m_transmitInterface.Transmit(PCSCConstants.READER_DIRECT_TRANSMIT_COMMAND + ASN1Util.BuildOctectString(input), out answer);
                // The reply's 6-byte header is skipped; the OCTET STRING after it holds the
                // response APDU.
                byte tag;
                int length;
                String rapdu = ASN1Util.GetNextObject(answer.Remove(0, 12), out tag, out length);
                output = rapdu.Substring(0, rapdu.Length - 4);
                return rapdu.Substring(rapdu.Length - 4);
            }
            return m_transmitInterface.Transmit(input, out output);
        }

        public override String Transmit(String input)
        {
            String output;
            return Transmit(input, out output);
        }
    }
}
