/*
 * Drives GlobalPlatformManager against a scripted card that records every command APDU as hex and
 * answers with whatever the test's function returns. Group builds GET STATUS answers so a test
 * controls which AIDs the card reports. The assertions check both the result and the exact APDUs
 * sent. The delete tests show that Delete first asks the card what it holds and sends DELETE only
 * for AIDs it found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaroFen.Smartcard;
using QuaroFen.Smartcard.GlobalPlatform;
using Xunit;

namespace QuaroFen.Tests.GlobalPlatform
{
    public class GlobalPlatformManagerTests
    {
        /// <summary>
        /// A card that answers each command APDU (hex) with response data and a status word.
        /// </summary>
        private class Card : ITransmit
        {
            /// <summary>
            /// Maps the command hex to a pair of response data and status word; each test supplies
            /// its own.
            /// </summary>
            private readonly Func<string, Tuple<string, string>> answer;
            /// <summary>
            /// Every APDU in the order sent, so tests can assert the exact commands.
            /// </summary>
            public readonly List<string> Commands = new List<string>();

            public Card(Func<string, Tuple<string, string>> answer)
            {
                this.answer = answer;
            }

            public string Transmit(string input, out string output)
            {
                Commands.Add(input);
                var reply = answer(input);
                output = reply.Item1;
                return reply.Item2;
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

        private static Tuple<string, string> Reply(string data, string sw) => Tuple.Create(data, sw);

        private const string AppletInstance = "A00000038201";
        private const string Package = "A000000382";

        // GET STATUS answer in TLV form: one E3 group per entry, holding the AID, life cycle and privileges.
        private static string Group(string aid) =>
            "E3" + ((aid.Length / 2) + 2 + 4 + 3).ToString("X2") + "4F" + (aid.Length / 2).ToString("X2") + aid + "9F700107" + "C50100";

        [Fact]
        public void GetStatusListsTheAidsOfTheTlvGroups()
        {
            // The 6-byte instance AID makes the group length 6 + 2 + 4 + 3 = 15 (0F). That covers
            // the 4F tag and length, the 9F70 entry and the C5 entry.
            var card = new Card(apdu => Reply(Group(AppletInstance) + Group("A0000003820202"), "9000"));
            var gp = new GlobalPlatformManager(card, new SecurityDomain());

            var aids = gp.GetStatus(GetStatusSubset.ApplicationsAndSecurityDomains);

            Assert.Equal(new[] { AppletInstance, "A0000003820202" }, aids.Select(a => a.Value));
            // Only one GET STATUS goes out, with P1 0x40 for this subset and a 4F00 filter, and
            // the two groups come back in card order.
            Assert.Equal("80F24002024F00", card.Commands.Single());
        }

        [Theory]
        [InlineData("6A88", null)]
        [InlineData("6985", GPStatus.GetStatusOperationFailed)]
        public void GetStatusTreatsReferencedDataNotFoundAsNothingInstalled(string sw, GPStatus? expected)
        {
            var gp = new GlobalPlatformManager(new Card(apdu => Reply("", sw)), new SecurityDomain());

            // 6A88 means the card has nothing to list, so the result is empty and no exception is
            // thrown. Any other failure, such as 6985, throws GetStatusOperationFailed.
            if (expected == null)
            {
                Assert.Empty(gp.GetStatus(GetStatusSubset.ExecutableLoadFiles));
            }
            else
            {
                var ex = Assert.Throws<GPException>(() => gp.GetStatus(GetStatusSubset.ExecutableLoadFiles));
                Assert.Equal(expected, ex.Status);
            }
        }

        [Theory]
        [InlineData("6A82", GPStatus.ApplicationNotFound)]
        [InlineData("6A86", GPStatus.ApplicationNotFound)]
        [InlineData("6F00", GPStatus.CommunicationFailure)]
        public void FailedSelectTellsMissingApplicationFromOtherFailures(string sw, GPStatus expected)
        {
            var card = new Card(apdu => Reply("", sw));
            var gp = new GlobalPlatformManager(card, new SecurityDomain());

            // The SELECT carries length 06 and the joined AID A00000038201. Only 6A82 and 6A86
            // become ApplicationNotFound; anything else becomes CommunicationFailure.
            var ex = Assert.Throws<GPException>(() => gp.SelectByAid(new AID("A000000382", "01")));

            Assert.Equal(expected, ex.Status);
            Assert.Equal("00A4040006A00000038201", card.Commands.Single());
        }

        [Fact]
        public void DeleteOfListsRemovesOnlyWhatTheCardHolds()
        {
            var card = new Card(apdu =>
            {
                // 80F240 queries applications and 80F220 queries load files. Each reports one
                // entry, so of the two requested instances only the one ending in 01 is on the
                // card.
                if (apdu.StartsWith("80F240")) return Reply(Group(AppletInstance), "9000");
                if (apdu.StartsWith("80F220")) return Reply(Group(Package), "9000");
                return Reply("", "9000");
            });
            var gp = new GlobalPlatformManager(card, new SecurityDomain());
            var instances = new List<AID> { new AID("A000000382", "01"), new AID("A000000382", "02") };
            var packages = new List<AID> { new AID("A000000382", "") };

            // The result is false because the instance ending in 02 was requested but not found.
            // Only the present instance and the package get a DELETE.
            bool all = gp.Delete(instances, packages);

            Assert.False(all);
            // Each DELETE carries tag 4F with the AID length. The instance gives Lc 08 (2 + 6
            // bytes) and the package gives Lc 07 (2 + 5 bytes).
            Assert.Equal(new[] { "80E40000084F06A00000038201", "80E40000074F05A000000382" },
                card.Commands.Where(c => c.StartsWith("80E4")));
        }

        [Fact]
        public void DeleteOfListsRemovesAnAidListedTwiceOnlyOnce()
        {
            // Every GET STATUS reports the same instance, so it shows up in more than one listing
            // but must still be deleted only once.
            var card = new Card(apdu => Reply(apdu.StartsWith("80F2") ? Group(AppletInstance) : "", "9000"));
            var gp = new GlobalPlatformManager(card, new SecurityDomain());

            bool all = gp.Delete(new List<AID> { new AID("A000000382", "01") });

            // The result is true because every requested AID was found.
            Assert.True(all);
            Assert.Equal(new[] { "80E40000084F06A00000038201" }, card.Commands.Where(c => c.StartsWith("80E4")));
        }
    }
}
