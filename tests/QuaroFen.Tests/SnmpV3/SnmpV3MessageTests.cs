/*
 * Exercises the SnmpV3 class on hex messages. It covers the OID helpers, the unsecured discovery
 * request and its report, a full build and parse of an authenticated and encrypted GetRequest, and
 * altered messages, error responses and wrong-digest reports. buildSnmpMessage returns the whole
 * message as hex. AnalyseSnmpAnswer parses such hex into an SnmpV3Message, or throws
 * SecurityException when a check fails. Secured messages need SetConfiguration on both sides with
 * the same keys and engine IDs.
 */
using System.Security;
using QuaroFen.SDI.SnmpV3;
using QuaroFen.SDI.SnmpV3.Helpers;
using Xunit;

namespace QuaroFen.Tests.SnmpV3
{
    /// <summary>
    /// SNMPv3 messages as the reader link carries them: OIDs, the discovery and its report, the
    /// partial read of a configuration item and error answers.
    /// </summary>
    public class SnmpV3MessageTests
    {
        /// <summary>
        /// Engine ID carried by the discovery report. It begins with the encoded OID of the first
        /// theory case below, plus a final 01.
        /// </summary>
        private const string SamEngineId = "2B0601040181E438010103050F01";
        private const string AuthKey = "11121314212223243132333441424344";
        private const string PrivKey = "0102030405060708090A0B0C0D0E0F10";

        /// <summary>
        /// Report to a discovery (RFC 3414 4): usmStatsUnknownEngineIDs.0 = 7, context engine ID
        /// set to the engine's own ID.
        /// </summary>
        private const string DiscoveryReport =
            "3065020103300E020101020300FFE3040100020103041E301C040E2B0601040181E438010103050F01" +
            "02010102012A0400040004003030040E2B0601040181E438010103050F010400A81C02010002010002" +
            "01003011300F060A2B060106030F01010400410107";

        [Theory]
        [InlineData("1.3.6.1.4.1.29240.1.1.3.5.15", "2B0601040181E438010103050F")]
        [InlineData("0.3.1.7.5", "03010705")]
        [InlineData("2.999.3", "883703")]
        public void OidEncodesAndDecodes(string dotName, string der)
        {
            // The first two arcs share one byte, 40 × first + second: 1.3 gives 2B and 0.3 gives
            // 03. For 2.999 the value is 1079, which base 128 splits into 8 and 55, written 88 37
            // with the high bit on all but the last byte. 29240 likewise becomes 81 E4 38 (1, 100,
            // 56).
            Assert.Equal(der, Util.ByteArrayToHexString(SDI.SnmpV3.SnmpV3.OIDEncode(dotName)));
            Assert.Equal(dotName, SDI.SnmpV3.SnmpV3.OIDDecode(Util.HexStringToByteArray(der)));
        }

        [Fact]
        public void BuildOidAddsTagAndLength()
        {
            // BuildOID takes already encoded hex and puts tag 06 and the length 04 in front of the
            // four bytes.
            Assert.Equal("060403000306", SDI.SnmpV3.SnmpV3.BuildOID("03000306"));
        }

        [Fact]
        public void DiscoveryRequestHasNoSecurityAndNoBinding()
        {
            var snmpV3 = new SDI.SnmpV3.SnmpV3();
            snmpV3.SetConfiguration(null, null, null, null);

            // Request id 257 appears as 02 02 01 01 inside the A0 PDU.
            string request = snmpV3.buildSnmpMessage(PDUType.GET_REQUEST, "", "", ProtocolFlags.Reportable, 0, 0, 257, 0, 0, "", "");

            // The security parameters are all empty strings and zero counters. The flags byte is
            // 04, the reportable bit with no auth or priv bit, and the variable list is the empty
            // 30 00.
            Assert.Equal(
                "3037020103300C0201010201000401040201030410300E0400020100020100040004000400" +
                "301204000400A00C020201010201000201003000",
                request);
        }

        [Fact]
        public void DiscoveryReportGivesEngineId()
        {
            // An unsecured report parses without SetConfiguration. Its PDU tag A8 makes it a
            // Report, and the context engine ID is read from the scoped PDU.
            SnmpV3Message report = new SDI.SnmpV3.SnmpV3().AnalyseSnmpAnswer(DiscoveryReport);

            Assert.Equal(PDUType.Report, report.PduType);
            Assert.Equal(SamEngineId, Util.ByteArrayToHexString(report.ContextEngineID));
        }

        /// <summary>
        /// The partial read of ReaderConnectorService: GetRequest on 03000306 with
        /// SEQUENCE { item OID, offset, 128 }, authenticated and encrypted with AES/OMAC (id 1) or
        /// 3DES/SMAC (id 3).
        /// </summary>
        [Theory]
        [InlineData(ConfFactory.AES_CBC)]
        [InlineData(ConfFactory.DES3_CBC)]
        public void SecuredGetRequestIsReadBack(byte privacyAlgorithm)
        {
            // The value sent is a hex SEQUENCE holding the item OID 030107020205, offset 0 and
            // length 128.
            string request = ASN1Util.BuildSequence(SDI.SnmpV3.SnmpV3.BuildOID("030107020205"), ASN1Util.BuildInteger(0), ASN1Util.BuildInteger(128));
            var sender = new SDI.SnmpV3.SnmpV3(1500, privacyAlgorithm);
            sender.SetConfiguration(AuthKey, PrivKey, "03010705", "03010704");
            // A separate receiver with the same keys and engine IDs parses what the sender built.
            var receiver = new SDI.SnmpV3.SnmpV3(1500, privacyAlgorithm);
            receiver.SetConfiguration(AuthKey, PrivKey, "03010705", "03010704");

            string message = sender.buildSnmpMessage(PDUType.GetRequest, "03000306", request, ProtocolFlags.AuthPriv);
            SnmpV3Message read = receiver.AnalyseSnmpAnswer(message);

            // With AuthPriv the scoped PDU goes out encrypted, so the request hex must not appear
            // anywhere in the message.
            Assert.DoesNotContain(request, message);
            Assert.Equal(PDUType.GetRequest, read.PduType);
            Assert.Equal(ErrorStatus.NoError, read.ErrorStatus);
            Assert.Equal("03010705", Util.ByteArrayToHexString(read.ContextEngineID));
            Assert.Single(read.VarBinds);
            // The single binding carries the OID given to buildSnmpMessage with the request as its
            // value. The third SetConfiguration argument comes back as the context engine ID.
            Assert.Equal("03000306", Util.ByteArrayToHexString(read.VarBinds[0].Oid));
            Assert.Equal(request, Util.ByteArrayToHexString(read.VarBinds[0].Value));
        }

        [Fact]
        public void AlteredAuthenticatedMessageIsRejected()
        {
            var sender = new SDI.SnmpV3.SnmpV3();
            sender.SetConfiguration(AuthKey, PrivKey, "03010705", "03010704");
            string message = sender.buildSnmpMessage(PDUType.GetRequest, "030107020205", null, ProtocolFlags.AuthPriv);
            // Switches the last hex byte between 00 and 01. That byte lies inside the part the MAC
            // covers, so the check on parsing fails.
            string altered = message.Substring(0, message.Length - 2) + (message.EndsWith("00") ? "01" : "00");

            // The sender can parse its own message because it holds the same keys; only the
            // changed byte makes it throw.
            Assert.Throws<SecurityException>(() => sender.AnalyseSnmpAnswer(altered));
        }

        [Fact]
        public void ErrorStatusOfResponseIsSurfaced()
        {
            // Response, request-id 5, noSuchName at index 1 on 030107020205.
            const string response =
                "304C020103300E020101020300FFE30401000201030414301204040301070502010102012A04000400" +
                "040030210404030107050400A217020105020102020101300C300A06060301070202050500";

            // An A2 Response with request id 5, error status 2 and error index 1 parses without
            // throwing. The error status and the variable list are kept.
            SnmpV3Message read = new SDI.SnmpV3.SnmpV3().AnalyseSnmpAnswer(response);

            Assert.Equal(ErrorStatus.NoSuchName, read.ErrorStatus);
            Assert.Equal("030107020205", Util.ByteArrayToHexString(read.VarBinds[0].Oid));
        }

        [Fact]
        public void WrongDigestReportThrows()
        {
            // Turns the usmStatsUnknownEngineIDs OID (last arc 4) into usmStatsWrongDigests (last
            // arc 5) with a counter of 1. AnalyseSnmpAnswer throws on this report but parses the
            // unknown-engine report.
            string report = DiscoveryReport.Replace("2B060106030F01010400410107", "2B060106030F01010500410101");

            Assert.Throws<SecurityException>(() => new SDI.SnmpV3.SnmpV3().AnalyseSnmpAnswer(report));
        }
    }
}
