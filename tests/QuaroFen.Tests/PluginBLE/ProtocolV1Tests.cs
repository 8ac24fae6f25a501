/*
 * Tests both directions of V1 fragmentation for BLE payloads. ProtocolV1FragmentList cuts a
 * payload into Encoded arrays, each with one header byte and up to 19 payload bytes.
 * ProtocolV1PayloadBuilder takes those arrays one at a time and returns true from ProcessFragment
 * once a payload is complete. GetPayloadAndReset then hands the payload over and clears the
 * builder. In the data here, 0x80 marks the first fragment, 0x40 the last, and the low five bits
 * count the fragments still to come. Extension and end-of-transaction frames are handled apart
 * from that counting.
 */
using System;
using System.Linq;
using Plugin.BLE.Abstractions;
using Xunit;

namespace QuaroFen.Tests.PluginBLE
{
    public class ProtocolV1Tests
    {
        /// <summary>
        /// Gives bytes 0, 1, 2 and so on. The cast keeps the low eight bits, so past 255 the values
        /// wrap, and the round-trip checks still compare position by position.
        /// </summary>
        private static byte[] Payload(int length)
        {
            return Enumerable.Range(0, length).Select(i => (byte)i).ToArray();
        }

        /// <summary>
        /// Runs one ComputeProtocolV1FragmentList on a fresh list, so Fragments holds only this
        /// payload's pieces.
        /// </summary>
        private static ProtocolV1FragmentList Fragment(byte[] payload, bool isExtension = false)
        {
            var list = new ProtocolV1FragmentList();
            list.ComputeProtocolV1FragmentList(payload, isExtension);
            return list;
        }

        [Fact]
        public void LongPayloadIsCutInto19ByteFragmentsCountingDownTheRemainingOnes()
        {
            byte[] payload = Payload(45);

            var fragments = Fragment(payload).Fragments;

            // 45 bytes split as 19 + 19 + 7. The first header 0x82 is the first-fragment bit with
            // two still to come. The middle header 0x01 has one still to come. The last header
            // 0x40 has the final bit and no count.
            Assert.Equal(new byte[] { 0x82, 0x01, 0x40 }, fragments.Select(f => f.Encoded[0]).ToArray());
            // Each length is the payload share plus the header byte: 20, 20 and 8.
            Assert.Equal(new[] { 20, 20, 8 }, fragments.Select(f => f.Encoded.Length).ToArray());
            // Dropping each header byte and joining the rest in order must give back the payload
            // exactly.
            Assert.Equal(payload, fragments.SelectMany(f => f.Encoded.Skip(1)).ToArray());
        }

        [Theory]
        [InlineData(19, 0xC0)]   // fits in one fragment
        [InlineData(608, 0x9F)]  // 32 fragments: 31 more follow the first
        [InlineData(609, 0x80)]  // 33 fragments: the count no longer fits in five bits
        public void FirstFragmentHeaderCarriesTheRemainingCountWhileItFits(int length, int header)
        {
            // The fragment count is ceil(length / 19). 19 bytes make one fragment, so the header
            // is 0x80 | 0x40 = 0xC0. 608 = 32 × 19 leaves 31 to come, so the header is 0x80 | 0x1F
            // = 0x9F. 609 needs 33 fragments, and 32 to come does not fit in five bits, so the
            // header keeps only 0x80.
            var fragments = Fragment(Payload(length)).Fragments;

            Assert.Equal((byte)header, fragments[0].Encoded[0]);
        }

        [Fact]
        public void BuilderReassemblesTheFragmentsOfALongPayload()
        {
            byte[] payload = Payload(100);
            var builder = new ProtocolV1PayloadBuilder();

            // 100 bytes make six fragments, five of 19 bytes and one of 5. ProcessFragment answers
            // false until the last one; the answers are collected in order.
            var complete = Fragment(payload).Fragments.Select(f => builder.ProcessFragment(f.Encoded)).ToList();

            Assert.Equal(new[] { false, false, false, false, false, true }, complete);
            Assert.Equal(ProtocolV1FragmentType.Final, builder.LastProcessedFragmentType);
            Assert.Equal(payload, builder.GetPayloadAndReset());
        }

        [Fact]
        public void ExtensionFragmentIsSentRawAndReceivedWholeDroppingAnUnfinishedPayload()
        {
            byte[] extension = { 0xE2, 0x02 };
            var builder = new ProtocolV1PayloadBuilder();
            // Leaves the builder halfway through a 30-byte, two-fragment payload before the
            // extension arrives.
            builder.ProcessFragment(Fragment(Payload(30)).Fragments[0].Encoded);

            var sent = Fragment(extension, isExtension: true).Fragments.Single();
            bool complete = builder.ProcessFragment(sent.Encoded);

            // With isExtension the single fragment's Encoded is the extension bytes exactly as
            // given. No header byte is added.
            Assert.Equal(extension, sent.Encoded);
            Assert.True(complete);
            Assert.Equal(ProtocolV1FragmentType.Extension, builder.LastProcessedFragmentType);
            // Only the extension comes back; the half-received 30-byte payload is gone.
            Assert.Equal(extension, builder.GetPayloadAndReset());
        }

        [Fact]
        public void EndOfTransactionFragmentKeepsItsCodeAsThePayload()
        {
            var builder = new ProtocolV1PayloadBuilder();

            // A two-byte end-of-transaction frame completes at once, with no earlier fragments.
            bool complete = builder.ProcessFragment(new byte[] { 0xE1, 0x05 });
            byte[] payload = builder.GetPayloadAndReset();

            Assert.True(complete);
            Assert.Equal(ProtocolV1FragmentType.END_OF_TRANSACTION, builder.LastProcessedFragmentType);
            // The kept payload, read by QuaroFen.Util.GetUInt16, must equal the FragmentTimeout
            // code.
            Assert.Equal(EndOfTransactionMessage.FragmentTimeout, (EndOfTransactionMessage)QuaroFen.Util.GetUInt16(payload));
        }

        [Fact]
        public void PayloadLongerThanTheBuilderBufferIsRefusedAndDropped()
        {
            var builder = new ProtocolV1PayloadBuilder();
            // 4200 bytes make 222 fragments. Somewhere in the loop the builder throws
            // ArgumentException once the data outgrows its buffer.
            var fragments = Fragment(Payload(4200)).Fragments;

            Assert.Throws<ArgumentException>(() =>
            {
                foreach (var fragment in fragments)
                    builder.ProcessFragment(fragment.Encoded);
            });
            // After the refusal nothing partial is left, and the builder hands back an empty
            // payload.
            Assert.Empty(builder.GetPayloadAndReset());
        }

        [Fact]
        public void HeaderWithOnlyBit5SetIsNoFragmentType()
        {
            // GetFragmentType throws for a header that maps to no fragment type. 0x20 has no count
            // bits and neither 0x80 nor 0x40.
            Assert.Throws<ArgumentException>(() => ProtocolV1Fragment.GetFragmentType(0x20));
        }
    }
}
