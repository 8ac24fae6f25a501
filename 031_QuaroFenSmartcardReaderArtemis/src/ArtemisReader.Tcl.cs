using System;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;

namespace QuaroFen.Smartcard.Reader.Artemis
{
    /// <summary>
    /// APDU exchange with the card in the field (ISO 14443-4 / T=CL), done by the reader's HF
    /// node.
    /// </summary>
    public partial class ArtemisReader : IReader
    {
        /// <summary>
        /// Sends the command APDU (hex) to the card with the given protocol and gives the card's
        /// response APDU (hex, status word included) in rapdu; returns the reader's RF status.
        /// </summary>
        public RfStatus TclTranceive(FrameProtocol.EnumType protocol, string capdu, out string rapdu)
        {
            Payload request = new Payload();
            request.HfCommand = new HFCommand();
            request.HfCommand.HfCommandTclTransceive = new PcdTclCommand();
            request.HfCommand.HfCommandTclTransceive.Protocol = new FrameProtocol();
            request.HfCommand.HfCommandTclTransceive.Protocol.Value = protocol;
            request.HfCommand.HfCommandTclTransceive.Capdu = Util.HexStringToByteArray(capdu);

            Payload response = GetResponse(NodeID.EnumType.HF, request);
            if (!response.isResponseSelected() || !response.Response.isHfResponseSelected()
                || !response.Response.HfResponse.isHfCommandResponseTclSelected())
                throw new ArtemisMessageException(response);

            PcdTclResponse tclResponse = response.Response.HfResponse.HfCommandResponseTcl;
            rapdu = tclResponse.Rapdu == null ? String.Empty : Util.ByteArrayToHexString(tclResponse.Rapdu);
            return tclResponse.Status;
        }

        #region IReader

        public ushort Transmit(byte[] apdu)
        {
            byte[] answer;
            return Transmit(apdu, out answer);
        }

        /// <summary>
        /// Exchanges the APDU with the card; answer gets the response data and the status word
        /// is returned. A status other than OK from the RF layer is thrown.
        /// </summary>
        public ushort Transmit(byte[] apdu, out byte[] answer)
        {
            string rapdu;
            RfStatus status = TclTranceive(FrameProtocol.EnumType.T, Util.ByteArrayToHexString(apdu), out rapdu);
            string statusHex = Util.ByteArrayToHexString(status.Value);
            if (statusHex != PcdTclResponse.StatusCodes.OK)
                throw new ArtemisReaderException(ArtemisReaderStatus.UnknownReaderResponseMessage, "RF status " + statusHex);

            byte[] response = Util.HexStringToByteArray(rapdu);
            if (response.Length < 2)
                throw new ArtemisReaderException(ArtemisReaderStatus.InvalidMessageLength, "No status word in the card response.");

            answer = new byte[response.Length - 2];
            Array.Copy(response, answer, answer.Length);
            return (ushort)((response[response.Length - 2] << 8) | response[response.Length - 1]);
        }

        #endregion
    }
}
