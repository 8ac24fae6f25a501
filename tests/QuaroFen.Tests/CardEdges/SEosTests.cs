/*
 * The test checks the select command that SEos sends through an ArtemisReader. A fake link decodes
 * each outgoing Artemis payload and records only the inner T=CL command APDU. It answers every
 * command with an encoded HF response carrying status OK and R-APDU 9000, so the test compares raw
 * APDUs without depending on message framing.
 */
using System.Collections.Generic;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Smartcard;
using QuaroFen.Smartcard.CardEdge.SEos;
using QuaroFen.Smartcard.Reader.Artemis;
using Xunit;

namespace QuaroFen.Tests.CardEdges
{
    public class SEosTests
    {
        /// <summary>
        /// The link to a reader whose card answers every command APDU with 9000.
        /// </summary>
        private class CardInField : ITransmit
        {
            public readonly List<string> Apdus = new List<string>();

            public string Transmit(string input, out string output)
            {
                // Only the C-APDU inside the decoded payload is stored, so the assertion is
                // independent of the Artemis framing around it.
                Apdus.Add(Util.ByteArrayToHexString(MessageBuilder.Create().Decode<Payload>(input).HfCommand.HfCommandTclTransceive.Capdu));
                PcdTclResponse tcl = new PcdTclResponse();
                tcl.Status = new RfStatus();
                tcl.Status.Value = Util.HexStringToByteArray(PcdTclResponse.StatusCodes.OK);
                tcl.Rapdu = Util.HexStringToByteArray("9000");
                HFCommandResponse hf = new HFCommandResponse();
                hf.selectHfCommandResponseTcl(tcl);
                Response response = new Response();
                response.selectHfResponse(hf);
                Payload answer = new Payload();
                answer.selectResponse(response);
                output = MessageBuilder.Create().WithRoute(NodeID.EnumType.HF, NodeID.EnumType.Host, NodeID.EnumType.HF).Build(answer);
                // The link itself reports 9000, and the card's R-APDU travels separately inside
                // the encoded response written to output.
                return "9000";
            }

            public string Transmit(string input)
            {
                string output;
                return Transmit(input, out output);
            }

            public void Dispose()
            {
            }
        }

        [Fact]
        public void SelectByAIDNamesTheSeosApplication()
        {
            CardInField card = new CardInField();
            SEos seos = new SEos(new ArtemisReader(card));

            seos.SelectByAID();

            // Expected APDU: 00 A4 04 00 with Lc 0A, the 10-byte Seos AID, and a trailing 00.
            Assert.Equal(new[] { "00A404000AA000000440000101000100" }, card.Apdus);
        }
    }
}
