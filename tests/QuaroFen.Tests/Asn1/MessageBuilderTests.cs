/*
 * Tests MessageBuilder's encoding and decoding of Artemis ASN.1 messages. A builder is configured
 * by chaining WithRoute or WithoutRoute and SetPriority, then encodes a Payload as bytes or hex.
 * Decode expects the routing header in front and reads the payload after it, while DecodeAny
 * expects the payload alone. Fixed requests are compared byte for byte, responses and errors are
 * decoded from hex, and a licence payload is round-tripped through Encoder and Decoder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaroFen.Asn1;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using Xunit;

namespace QuaroFen.Tests.Asn1
{
    public class MessageBuilderTests
    {
        /// <summary>
        /// Builds a payload whose SamCommand choice is set by the action, so the SAM requests
        /// differ only in the selected command.
        /// </summary>
        private static Payload SamRequest(Action<SAMCommand> select)
        {
            var payload = new Payload { SamCommand = new SAMCommand() };
            select(payload.SamCommand);
            return payload;
        }

        /// <summary>
        /// Each row holds the payload, the destination node and the expected bytes; SAM commands go
        /// to Mobile and the core command to Core.
        /// </summary>
        public static IEnumerable<object[]> FixedRequests()
        {
            // The bytes of ReaderConnectorService's GET_SAM_VERSION_MESSAGE, GET_CORE_VERSION_MESSAGE,
            // GET_SAM_SERIAL_NUMBER and GET_FEATURE_OID_MESSAGE (tag 55 in the long tag form).
            yield return new object[]
            {
                SamRequest(c => c.SamCommandGetVersionInfo = new NoArgument()), NodeID.EnumType.Mobile,
                new byte[] { 0x44, 0x0A, 0x44, 0x00, 0x00, 0x00, 0xA0, 0x02, 0x82, 0x00 }
            };
            yield return new object[]
            {
                new Payload { CoreCommand = new CoreCommand { CoreCommandGetVersionInfo = new NoArgument() } }, NodeID.EnumType.Core,
                new byte[] { 0x44, 0x01, 0x44, 0x00, 0x00, 0x00, 0xA5, 0x02, 0x86, 0x00 }
            };
            yield return new object[]
            {
                SamRequest(c => c.SamCommandGetSerialNumber = new NoArgument()), NodeID.EnumType.Mobile,
                new byte[] { 0x44, 0x0A, 0x44, 0x00, 0x00, 0x00, 0xA0, 0x02, 0x96, 0x00 }
            };
            yield return new object[]
            {
                SamRequest(c => c.SamCommandGetSoftChargingFeatureOidValue = new NoArgument()), NodeID.EnumType.Mobile,
                new byte[] { 0x44, 0x0A, 0x44, 0x00, 0x00, 0x00, 0xA0, 0x03, 0x9F, 0x37, 0x00 }
            };
        }

        [Theory]
        [MemberData(nameof(FixedRequests))]
        public void BuildsTheReaderConnectorsFixedRequests(Payload payload, NodeID.EnumType to, byte[] expected)
        {
            // Source and third route node are DisplaySam in every case; only the destination
            // varies.
            var bytes = MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.DisplaySam, to, NodeID.EnumType.DisplaySam)
                .BuildAsByteArray(payload);

            Assert.Equal(expected, bytes);
            // Build returns the same message as hex text, so both outputs must agree.
            Assert.Equal(Util.ByteArrayToHexString(expected), MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.DisplaySam, to, NodeID.EnumType.DisplaySam)
                .Build(payload));
        }

        [Fact]
        public void SamResponseDecodesToTheResponseAlternative()
        {
            // Header, then Payload [29] response holding Response [10] samResponse = 01 02 03.
            var payload = MessageBuilder.Create().Decode<Payload>("0A440A000000" + "BD058A03010203");

            // Only the response alternative is selected, and within it only the SAM response.
            Assert.True(payload.isResponseSelected());
            Assert.False(payload.IsError());
            Assert.True(payload.Response.isSamResponseSelected());
            Assert.False(payload.Response.isCoreResponseSelected());
            Assert.Equal(new byte[] { 1, 2, 3 }, payload.Response.SamResponse.Value);
        }

        [Fact]
        public void ErrorResponseDecodesToTheErrorAlternative()
        {
            var code = ErrorCode.EnumType.AuthenticationFailed;
            // Payload [30] errorResponse: errorCode [0] ENUMERATED, data [1] OCTET STRING 6A 82.
            var hex = "0A440A000000" + "BE07" + "8001" + MessageBuilder.GetEnumTag(code).ToString("X2") + "81026A82";

            var payload = MessageBuilder.Create().Decode<Payload>(hex);

            Assert.True(payload.IsError());
            Assert.False(payload.isResponseSelected());
            Assert.Equal(code, payload.ErrorResponse.ErrorCode.Value);
            // The two data bytes 6A 82 become the exception's status word 0x6A82.
            Assert.Equal(0x6A82, new ArtemisMessageException(payload).StatusWord);
        }

        [Fact]
        public void RoutingHeaderIsWrittenAndOnlyDecodeSkipsIt()
        {
            var payload = SamRequest(c => c.SamCommandGetVersionInfo = new NoArgument());
            var routed = MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.DisplaySam, NodeID.EnumType.Mobile, NodeID.EnumType.Core, 7, 9)
                .SetPriority(3)
                .BuildAsByteArray(payload);
            var bare = MessageBuilder.Create().WithoutRoute().BuildAsByteArray(payload);

            // The first six bytes are the header, ending with priority 3 and the route values 7
            // and 9; the bytes after it equal the unrouted encoding.
            Assert.Equal(new byte[] { 0x44, 0x0A, 0x01, 3, 7, 9 }, routed.Take(6).ToArray());
            Assert.Equal(bare, routed.Skip(6).ToArray());
            Assert.True(MessageBuilder.Create().Decode<Payload>(routed).SamCommand.isSamCommandGetVersionInfoSelected());
            Assert.True(MessageBuilder.Create().DecodeAny<Payload>(bare).SamCommand.isSamCommandGetVersionInfoSelected());
            // DecodeAny does not skip a routing header, so routed bytes fail to decode as a
            // Payload.
            Assert.ThrowsAny<Exception>(() => MessageBuilder.Create().DecodeAny<Payload>(routed));
        }

        [Fact]
        public void SequenceOfAndOptionalElementSurviveARoundTrip()
        {
            var licence = new SoftwareChargingPayload();
            licence.initValue();
            licence.Add(new SoftwareChargingEntry
            {
                HiveCode = new byte[] { 0xB8, 0x04, 0x53, 0x20 },
                Protocol = new List<FrameProtocol>
                {
                    new FrameProtocol { Value = FrameProtocol.EnumType.iso14443A },
                    new FrameProtocol { Value = FrameProtocol.EnumType.DESFire }
                }
            });
            // The second entry leaves Protocol unset, so the optional element is not encoded.
            licence.Add(new SoftwareChargingEntry { HiveCode = new byte[] { 0x58, 0x05 } });

            // Encodes and decodes the payload directly, with no routing header.
            var decoded = Decoder.Decode<SoftwareChargingPayload>(Encoder.EncodeAsByteArray(licence));

            var entries = decoded.Value.ToList();
            Assert.Equal(2, entries.Count);
            Assert.Equal(new byte[] { 0xB8, 0x04, 0x53, 0x20 }, entries[0].HiveCode);
            Assert.True(entries[0].isProtocolPresent());
            Assert.Equal(new[] { FrameProtocol.EnumType.iso14443A, FrameProtocol.EnumType.DESFire },
                entries[0].Protocol.Select(p => p.Value).ToArray());
            Assert.Equal(new byte[] { 0x58, 0x05 }, entries[1].HiveCode);
            // The missing optional element stays missing after the round trip instead of turning
            // into an empty list.
            Assert.False(entries[1].isProtocolPresent());
        }
    }
}
