/*
 * Checks how SAM chips are identified and driven through a reader. An ATR maps to a chip state by
 * its historical bytes. GenericSam, MiniLoader and ArtemisSam talk to a FakeReader that records
 * what they send and answers with prepared strings. Tests can then assert the encoded request, the
 * reboot notifications and the number of exchanges. CoreResponse builds the routed reply that
 * carries an ATR back from a reset.
 */
using System;
using System.Collections.Generic;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Smartcard;
using QuaroFen.Smartcard.CardEdge.Artemis;
using QuaroFen.Smartcard.Reader;
using Xunit;

namespace QuaroFen.Tests.SmartcardCardEdgeArtemis
{
    public class SamTests
    {
        [Theory]
        [InlineData("3B05534C453838", SamState.Virgin)]       // SLE88 virgin ATR
        [InlineData("3B024D69", SamState.MiniLoader)]         // historical bytes "Mi"
        [InlineData("3B02536E", SamState.SnmpLoader)]         // "Sn"
        [InlineData("3B024772", SamState.ArtemisSAM)]         // "Gr"
        [InlineData("3BF0960000B1810031FE45DC", SamState.ArtemisSAM)] // no historical bytes, 9 interface bytes, TCK
        [InlineData("3B021450", SamState.Unknown)]
        public void ChipStateComesFromTheAtr(string atr, SamState expected)
        {
            // An ATR with no historical bytes still maps to ArtemisSAM, and historical bytes
            // matching no known pair give Unknown.
            Assert.Equal(expected, SamAtr.GetChipState(new ATR(atr)));
        }

        [Theory]
        [InlineData("3B024772", 1)]
        [InlineData("3B024D69", 0)]
        public void ResetOverAReaderReadsTheAtrAndReportsARebootOnlyForAnArtemisSam(string atr, int reboots)
        {
            var reader = new FakeReader(CoreResponse(Util.HexStringToByteArray(atr)));
            // CreateInstance sends a reset, and the ATR in the core response decides the state.
            // Only an ArtemisSAM triggers RebootEvent.
            GenericSam sam = GenericSam.CreateInstance(reader);

            Assert.Equal(atr, sam.ATR.ToString());
            Assert.Equal(reboots, reader.Reboots);
            // The request went to the SAM processor node with the reset SAM core command.
            Payload request = MessageBuilder.Create().Decode<Payload>(reader.LastInput);
            Assert.True(request.CoreCommand.isCoreCommandResetSamSelected());
        }

        [Fact]
        public void ResetErrorResponseThrowsAndTheNextAtrReadResetsAgain()
        {
            var error = new Payload();
            error.ErrorResponse = new ErrorResponse();
            error.ErrorResponse.ErrorCode = new ErrorCode();
            error.ErrorResponse.ErrorCode.Value = ErrorCode.EnumType.SamRejected;
            error.ErrorResponse.Data = new byte[0];
            var reader = new FakeReader(MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.NID1_SE_S_SEC_Processor_1, NodeID.EnumType.NID_1_Host_0, NodeID.EnumType.NID_1_Host_0)
                .Build(error));
            GenericSam sam = GenericSam.CreateInstance(reader);

            // An error payload where the core response is expected makes Reset throw.
            Assert.Throws<Exception>(() => sam.Reset());
            // Once the reply carries a valid ATR, reading ATR performs a new reset and does not
            // keep the failed state.
            reader.Reply = CoreResponse(Util.HexStringToByteArray("3B024D69"));
            Assert.Equal("3B024D69", sam.ATR.ToString());
        }

        [Fact]
        public void MiniLoaderBehindAReaderUnwrapsTheResponseApdu()
        {
            // Header, then an OCTET STRING holding data 0102 and status word 6381.
            var reader = new FakeReader("022802000000" + "040401026381");
            var loader = new MiniLoader(reader);

            string data;
            // The APDU goes out as a direct-transmit command wrapping an OCTET STRING: tag 04,
            // length 05, then the five APDU bytes. The reply's OCTET STRING splits into data and
            // the final two-byte status word.
            string sw = loader.Transmit("A0DA080005", out data);

            Assert.Equal("6381", sw);
            Assert.Equal("0102", data);
            Assert.Equal(PCSCConstants.READER_DIRECT_TRANSMIT_COMMAND + "0405A0DA080005", reader.LastInput);
        }

        [Fact]
        public void AnUnstableStateErrorIsReplayedOnce()
        {
            var error = new Payload();
            error.ErrorResponse = new ErrorResponse();
            error.ErrorResponse.ErrorCode = new ErrorCode();
            error.ErrorResponse.ErrorCode.Value = ErrorCode.EnumType.errorCatsSAMErr;
            error.ErrorResponse.Data = Util.HexStringToByteArray("4211");
            var kcv = new Payload();
            kcv.Response = new Response();
            kcv.Response.SamResponse = new SamResponse();
            kcv.Response.SamResponse.Value = Util.HexStringToByteArray("A1B2C3");
            var reader = new FakeReader(MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.store, NodeID.EnumType.Host, NodeID.EnumType.Host)
                .Build(kcv));
            // The queue is read before Reply, so the first exchange gets the error and the second
            // gets the KCV response.
            reader.Replies.Enqueue(MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.store, NodeID.EnumType.Host, NodeID.EnumType.Host)
                .Build(error));

            Assert.Equal("A1B2C3", new ArtemisSam(reader).GetGlobalKCV());
            // Two exchanges show that the error is replayed exactly once.
            Assert.Equal(2, reader.Inputs);
        }

        /// <summary>
        /// Wraps the bytes as a core response in a payload routed with the SAM processor and host
        /// node IDs, the shape a reset reply takes.
        /// </summary>
        private static string CoreResponse(byte[] value)
        {
            var payload = new Payload();
            payload.Response = new Response();
            payload.Response.CoreResponse = new CoreResponse(value);
            return MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.NID1_SE_S_SEC_Processor_1, NodeID.EnumType.NID_1_Host_0, NodeID.EnumType.NID_1_Host_0)
                .Build(payload);
        }

        /// <summary>
        /// Answers string transmits from Replies first and then from Reply, counting inputs and
        /// reboots. The byte-array overloads throw, so any use of them fails the test.
        /// </summary>
        private class FakeReader : IReader
        {
            public FakeReader(string reply)
            {
                Reply = reply;
            }

            public string Reply;
            public readonly Queue<string> Replies = new Queue<string>();
            public string LastInput;
            public int Inputs;
            public int Reboots;

            public string Transmit(string input, out string output)
            {
                LastInput = input;
                Inputs++;
                output = Replies.Count > 0 ? Replies.Dequeue() : Reply;
                // The status return is always empty; callers read the answer from output.
                return string.Empty;
            }

            public string Transmit(string input)
            {
                string output;
                return Transmit(input, out output);
            }

            public void RebootEvent(bool commSpeedAutoDetectionRequested, bool maxSpeedActivationRequested)
            {
                Reboots++;
            }

            public ushort Transmit(byte[] apdu)
            {
                throw new NotSupportedException();
            }

            public ushort Transmit(byte[] apdu, out byte[] answer)
            {
                throw new NotSupportedException();
            }

            public void Dispose()
            {
            }
        }
    }
}
