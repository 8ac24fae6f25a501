/*
 * Drives ReaderConnectorService over a scripted channel to check the bytes it sends to a reader.
 * ScriptedChannel records every message sent and hands out queued reader commands in order, and
 * its maximum PDU length decides when messages must be split. Connect puts the channel, a BLE
 * device and reader info into a DeviceContext, with logging written to TextWriter.Null. The tests
 * cover the operation-selection answer, the admin engine ID, and the chaining of long messages in
 * both directions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.Logging.Abstractions;
using QuaroFen.ArtemisManager;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Services;
using QuaroFen.Asn1.Messaging.Artemis;
using Xunit;

namespace QuaroFen.Tests.ArtemisManager
{
    public class ReaderConnectorServiceTests
    {
        /// <summary>A reader link driven by the test: records what the phone sends, plays the reader's commands.</summary>
        private class ScriptedChannel : ICommunicationChannel
        {
            /// <summary>
            /// ReceiveDataAsync and GetNextCommandAsync both take from this one queue, so commands
            /// are used in the order given, whichever call the service makes.
            /// </summary>
            private readonly Queue<byte[]> _readerCommands;
            /// <summary>
            /// The largest message the service may send in one piece, counting the two status bytes
            /// added to each piece.
            /// </summary>
            private readonly int _maxPdu;
            public readonly List<byte[]> Sent = new List<byte[]>();

            public ScriptedChannel(int maxPdu, params byte[][] readerCommands)
            {
                _maxPdu = maxPdu;
                _readerCommands = new Queue<byte[]>(readerCommands);
            }

            public Task<bool> EstablishConnectionAsync(IDeviceInfo deviceInfo) => Task.FromResult(true);
            public Task<bool> EstablishConnectionAsync(IDeviceInfo deviceInfo, bool isReadBLEModuleVersion) => Task.FromResult(true);
            public Task<bool> ReleaseConnectionAsync(bool immediate = false) => Task.FromResult(true);
            public Task<bool> WaitForSelfDisconnect(IDeviceInfo deviceInfo) => Task.FromResult(true);
            public Task<byte[]> ReceiveDataAsync() => Task.FromResult(_readerCommands.Dequeue());
            public Task<byte[]> GetNextCommandAsync(CancellationToken token = default(CancellationToken)) => Task.FromResult(_readerCommands.Dequeue());
            public Task<bool> SendDataAsync(byte[] response)
            {
                Sent.Add(response);
                return Task.FromResult(true);
            }
            public int GetMaxDeviceToReaderPduLength() => _maxPdu;
        }

        private class BleDevice : IDeviceInfo
        {
            public DeviceCommunicationType DeviceCommunicationType => DeviceCommunicationType.BLE;
            public string Address => "reader";
        }

        private static ReaderConnectorService Connect(ScriptedChannel channel, ReaderInfo readerInfo = null)
        {
            var context = new DeviceContext
            {
                CommunicationChannel = channel,
                DeviceInfo = new BleDevice(),
                ReaderInfo = readerInfo ?? new ReaderInfo(),
            };
            return new ReaderConnectorService(new Plugin.Logging.LogService(TextWriter.Null), context);
        }

        [Theory]
        [InlineData(AdminOperation.EnableInspection, SamBootloadAdditionalParameter.None, "6F0885060201400201009000")]
        [InlineData(AdminOperation.Illegal, SamBootloadAdditionalParameter.None, "6F0C850A020500800000000201009000")]
        [InlineData(AdminOperation.EnterSamBootloadMode, SamBootloadAdditionalParameter.DeleteAllAssemblies, "6F0885060201020201019000")]
        public async Task OperationSelectionAnswerCarriesOperationAndParameter(AdminOperation operation, SamBootloadAdditionalParameter parameter, string expected)
        {
            var channel = new ScriptedChannel(608);

            // Each case checks the whole answer, sent as one message and ending in the 9000 status
            // word.
            await Connect(channel).SendOperationSelectionResponse(operation, parameter);

            Assert.Equal(expected, Util.ByteArrayToHexString(channel.Sent.Single()));
        }

        [Theory]
        [InlineData(CoreBoardRev.EnumType.Rev8, "2B0601040181E438010103051E8F7F")]
        [InlineData(CoreBoardRev.EnumType.Unsupported, null)]
        public async Task EngineIdFollowsTheBoardRevisionAndStaysUnsetForOtherBoards(CoreBoardRev.EnumType board, string expected)
        {
            var readerInfo = new ReaderInfo { SamSerialNumber = new byte[] { 0x07, 0xFF } };
            readerInfo.HardwareInfo.CoreBoardInfo = new CoreBoardInfo { BoardRev = new CoreBoardRev { Value = board } };

            // A Rev8 board gets the expected ID as hex, while an unsupported board leaves it null.
            Assert.Equal(expected, await Connect(new ScriptedChannel(608), readerInfo).GetComputedFinalElbetoAdminEngineId());
        }

        [Fact]
        public async Task LongMessageIsChainedWithGetResponseAcknowledgements()
        {
            // Third byte 00: the reader is not expected to answer, so only the chaining is exchanged.
            var message = new byte[36];
            // Only the first two bytes and the bytes from index 6 on are set, so each piece can be
            // matched by content.
            message[0] = 0x44;
            message[1] = 0x0A;
            for (int i = 6; i < message.Length; i++)
                message[i] = (byte)i;
            // A maximum PDU of 20 leaves 18 message bytes per piece after the two status bytes;
            // the one queued command is a GET RESPONSE (instruction C0) asking for the rest.
            var channel = new ScriptedChannel(20, new byte[] { 0x00, 0xC0, 0x00, 0x00, 0x00 });

            await Connect(channel).ExchangeWithGetResponse(message);

            // The 36 bytes go out as two pieces: the first 18 with 61 00, telling the reader more
            // data follows, and the last 18 with 90 00.
            Assert.Equal(2, channel.Sent.Count);
            Assert.Equal(message.Take(18).Concat(new byte[] { 0x61, 0x00 }).ToArray(), channel.Sent[0]);
            Assert.Equal(message.Skip(18).Concat(new byte[] { 0x90, 0x00 }).ToArray(), channel.Sent[1]);
        }

        [Fact]
        public async Task ChainingStopsWhenTheReaderDoesNotAskForMore()
        {
            var message = new byte[36];
            message[0] = 0x44;
            // The reader answers with instruction A4 instead of C0, so it does not ask for the
            // rest.
            var channel = new ScriptedChannel(20, new byte[] { 0x00, 0xA4, 0x04, 0x00, 0x00 });

            // The exchange must fail after the first piece instead of sending the second.
            await Assert.ThrowsAnyAsync<Exception>(() => Connect(channel).ExchangeWithGetResponse(message));
            Assert.Single(channel.Sent);
        }

        [Fact]
        public async Task ChainedAnswerFromTheReaderIsJoinedIntoOneCommand()
        {
            // 44 0A 44 ...: an answer is expected; the reader sends it in a DA 74 piece and a final DA 75 piece.
            var request = new byte[] { 0x44, 0x0A, 0x44, 0x00, 0x00, 0x00, 0xA0, 0x02, 0x82, 0x00 };
            // In each reader piece the fifth byte is the data length: 03, then 02.
            var channel = new ScriptedChannel(608,
                new byte[] { 0x00, 0xDA, 0x74, 0x00, 0x03, 0xAA, 0xBB, 0xCC },
                new byte[] { 0x00, 0xDA, 0x75, 0x00, 0x02, 0xDD, 0xEE });

            var answer = await Connect(channel).ExchangeWithGetResponse(request);

            // The request fits in 608 bytes, so it is sent once with 90 00, and the reader's first
            // piece is acknowledged with a bare 90 00.
            Assert.Equal(request.Concat(new byte[] { 0x90, 0x00 }).ToArray(), channel.Sent[0]);
            Assert.Equal(new byte[] { 0x90, 0x00 }, channel.Sent[1]);
            // The joined command keeps the 00 DA header with 73 as its third byte, followed by an
            // extended length of 00 00 05 for the 3 + 2 data bytes.
            Assert.Equal(new byte[] { 0x00, 0xDA, 0x73, 0x00, 0x00, 0x00, 0x05, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE }, answer);
        }
    }
}
