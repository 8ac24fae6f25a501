/*
 * Tests for OSDPSoftCryptoProvider's secure channel, each against values worked out here with
 * plain AES. Session plays the panel side of the handshake: it takes the provider's challenge,
 * derives the session keys, hands the provider the reader cryptogram, and seeds the MAC chain with
 * the initial RMAC. The tests then build polls, key sets and reader replies. They check the MACs
 * and ciphertext in those frames and the CMAC and RMAC values the provider keeps between messages.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using QuaroFen.OSDP;
using Xunit;

namespace QuaroFen.Tests.OSDP
{
    /// <summary>
    /// The secure channel of OSDPSoftCryptoProvider checked against the OSDP rules computed here
    /// with AES directly: session keys S-ENC (01 82), S-MAC1 (01 01), S-MAC2 (01 02) from the
    /// first six bytes of the panel challenge; cryptograms AES(S-ENC, one challenge || other);
    /// MAC = AES-CBC over the 0x80-padded frame, all blocks but the last under S-MAC1, the last
    /// under S-MAC2, chained from the last MAC of the other side; data under S-ENC with the
    /// complement of that MAC as IV.
    /// </summary>
    public class OSDPSecureChannelTests
    {
        /// <summary>
        /// The base key the provider is expected to use when built without a key.
        /// </summary>
        private static readonly byte[] SCBK_D =
            { 0x30, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3A, 0x3B, 0x3C, 0x3D, 0x3E, 0x3F };
        private static readonly byte[] ReaderChallenge = { 0xB0, 0xB1, 0xB2, 0xB3, 0xB4, 0xB5, 0xB6, 0xB7 };
        private static readonly byte[] ReaderUid = { 0x5C, 0x26, 0x23, 0x01, 0x11, 0x22, 0x33, 0x44 };

        /// <summary>
        /// CBC without padding, so the slice length must be a multiple of 16.
        /// </summary>
        private static byte[] Aes(byte[] key, byte[] iv, byte[] input, int offset, int length, bool decrypt = false)
        {
            using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.None;
                using (ICryptoTransform t = decrypt ? aes.CreateDecryptor(key, iv) : aes.CreateEncryptor(key, iv))
                {
                    return t.TransformFinalBlock(input, offset, length);
                }
            }
        }

        /// <summary>
        /// With a zero IV and one block, this is a plain AES encryption of the first 16 bytes.
        /// </summary>
        private static byte[] Block(byte[] key, byte[] input)
        {
            return Aes(key, new byte[16], input, 0, 16);
        }

        private static byte[] Concat(byte[] a, byte[] b)
        {
            return a.Concat(b).ToArray();
        }

        /// <summary>
        /// Always adds at least the 0x80 marker: 8 bytes pad to 16, 16 pad to 32, and 18 pad to 32,
        /// with zeros after the marker.
        /// </summary>
        private static byte[] Pad(byte[] input, int length)
        {
            byte[] padded = new byte[(length + 1 + 15) / 16 * 16];
            Array.Copy(input, padded, length);
            padded[length] = 0x80;
            return padded;
        }

        /// <summary>
        /// The complement serves both as the encryption IV and for master-key diversification.
        /// </summary>
        private static byte[] Not(byte[] value)
        {
            return value.Select(b => (byte)~b).ToArray();
        }

        private sealed class Session
        {
            public OSDPSoftCryptoProvider Provider;
            public byte[] PanelChallenge;
            public byte[] SEnc, SMac1, SMac2;
            public byte[] ServerCryptogram;
            public byte[] RmacI;

            /// <summary>Runs the handshake of the panel side against the given base key.</summary>
            public Session(OSDPSoftCryptoProvider provider, byte[] baseKey)
            {
                Provider = provider;
                // The challenge has to exist before the session keys, because SessionInput copies
                // its first six bytes.
                PanelChallenge = provider.GeneratePanelChallenge();
                SEnc = Block(baseKey, SessionInput(0x82));
                SMac1 = Block(baseKey, SessionInput(0x01));
                SMac2 = Block(baseKey, SessionInput(0x02));
                // The reader's cryptogram puts the panel challenge first. The server cryptogram
                // checked in the first test uses the reverse order.
                byte[] clientCryptogram = Block(SEnc, Concat(PanelChallenge, ReaderChallenge));
                ServerCryptogram = provider.GeneratePanelCryptogram(ReaderUid, ReaderChallenge, clientCryptogram);
                // The initial RMAC is the server cryptogram encrypted under S-MAC1 and then under
                // S-MAC2. The provider gets the same value, so both sides chain from it.
                RmacI = Block(SMac2, Block(SMac1, ServerCryptogram));
                provider.SetInitialMAC(RmacI);
            }

            private byte[] SessionInput(byte selector)
            {
                byte[] input = new byte[16];
                input[0] = 0x01;
                input[1] = selector;
                Array.Copy(PanelChallenge, 0, input, 2, 6);
                return input;
            }

            /// <summary>
            /// An 8-byte frame pads to 16 and takes only the S-MAC2 step. A 40-byte frame pads to
            /// 48: its first 32 bytes run under S-MAC1, and the last block runs under S-MAC2 with
            /// the last S-MAC1 block as its IV. All 16 bytes are returned, and frames carry the
            /// first four.
            /// </summary>
            public byte[] Mac(byte[] iv, byte[] frame, int length)
            {
                byte[] padded = Pad(frame, length);
                if (padded.Length > 16)
                {
                    byte[] first = Aes(SMac1, iv, padded, 0, padded.Length - 16);
                    iv = first.Skip(first.Length - 16).ToArray();
                }
                return Aes(SMac2, iv, padded, padded.Length - 16, 16);
            }

            /// <summary>
            /// A reply of the reader (address 0x80, SQN 0, checksum) with an SCB of length 2 and
            /// its MAC chained from the given command MAC.
            /// </summary>
            public byte[] Reply(byte[] cmac, SecurityBlockType type, byte code, params byte[] field)
            {
                // The four zero bytes hold the place of the MAC until it is computed.
                byte[] body = new byte[] { 0x02, (byte)type, code }.Concat(field).Concat(new byte[4]).ToArray();
                byte[] frame = OSDPFrameTests.ChecksumFrame(0x80, 0x08, body);
                // The MAC covers everything before its own four bytes, which sit just ahead of the
                // final checksum byte.
                int macAt = frame.Length - 5;
                Array.Copy(Mac(cmac, frame, macAt), 0, frame, macAt, 4);
                // Writing the MAC changes bytes the checksum covers, so the checksum is set again
                // afterwards.
                OSDPFrameTests.SetChecksum(frame);
                return frame;
            }

            /// <summary>
            /// Each poll MACed by the provider replaces its CMAC.
            /// </summary>
            public byte[] SendPoll()
            {
                PollCommand poll = new PollCommand();
                poll.SetSecurityBlock(SecurityBlockType.SCS_15);
                return poll.GetMessage(Provider);
            }
        }

        [Theory]
        [InlineData("default")]
        [InlineData("scbk")]
        [InlineData("master")]
        public void Handshake_ReturnsServerCryptogramUnderTheChosenBaseKey(string keySource)
        {
            byte[] key = Enumerable.Range(0x40, 16).Select(i => (byte)i).ToArray();
            OSDPSoftCryptoProvider provider;
            byte[] baseKey;
            switch (keySource)
            {
                case "default":
                    provider = new OSDPSoftCryptoProvider();
                    baseKey = SCBK_D;
                    break;
                case "scbk":
                    provider = new OSDPSoftCryptoProvider(key);
                    baseKey = key;
                    break;
                default:
                    provider = new OSDPSoftCryptoProvider(key, ReaderUid);
                    // The diversified base key is one block of the master key over the 8-byte UID
                    // followed by its 8-byte complement.
                    baseKey = Block(key, Concat(ReaderUid, Not(ReaderUid)));
                    break;
            }

            Session session = new Session(provider, baseKey);

            // The panel's cryptogram reverses the reader's order: reader challenge, then panel
            // challenge.
            Assert.Equal(Block(session.SEnc, Concat(ReaderChallenge, session.PanelChallenge)), session.ServerCryptogram);
        }

        [Fact]
        public void Handshake_WrongReaderCryptogram_Throws()
        {
            OSDPSoftCryptoProvider provider = new OSDPSoftCryptoProvider();
            // A challenge is issued first, so the all-zero reader cryptogram is compared and
            // refused.
            provider.GeneratePanelChallenge();

            Assert.Throws<OSDPSecurityException>(
                () => provider.GeneratePanelCryptogram(ReaderUid, ReaderChallenge, new byte[16]));
        }

        [Fact]
        public void SecuredPoll_CarriesMacChainedFromInitialRmac()
        {
            Session session = new Session(new OSDPSoftCryptoProvider(), SCBK_D);

            byte[] frame = session.SendPoll();

            // 53 00 0E 00 0C | 02 15 | 60 | MAC(4) | CRC(2)
            Assert.Equal(14, frame.Length);
            Assert.Equal(new byte[] { 0x53, 0x00, 0x0E, 0x00, 0x0C, 0x02, 0x15, 0x60 }, frame.Take(8).ToArray());
            // The first 8 bytes pad to a single block, so only the S-MAC2 step applies. With no
            // reply yet, the chain starts from the initial RMAC.
            byte[] mac = session.Mac(session.RmacI, frame, 8);
            Assert.Equal(mac.Take(4).ToArray(), frame.Skip(8).Take(4).ToArray());
            // The provider keeps the full 16-byte MAC as its CMAC, for checking the next reply.
            Assert.Equal(mac, session.Provider.CMAC);
            OSDPDecoder.ValidateIntegrity(frame);
        }

        [Fact]
        public void EncryptedKeySet_PadsEncryptsAndMacsOverTwoStages()
        {
            Session session = new Session(new OSDPSoftCryptoProvider(), SCBK_D);
            byte[] newKey = Enumerable.Range(0x60, 16).Select(i => (byte)i).ToArray();
            KeySetCommand keySet = new KeySetCommand(newKey);
            keySet.SetSecurityBlock(SecurityBlockType.SCS_17);

            byte[] frame = keySet.GetMessage(session.Provider);

            // The 18 plain bytes pad to 32 and are encrypted under S-ENC. The IV is the complement
            // of the initial RMAC, the last MAC from the other side.
            byte[] plain = new byte[] { 0x01, 0x10 }.Concat(newKey).ToArray();
            byte[] cipher = Aes(session.SEnc, Not(session.RmacI), Pad(plain, plain.Length), 0, 32);
            // 46 bytes = 5 header + 3 security block and code + 32 ciphertext + 4 MAC + 2 CRC.
            Assert.Equal(46, frame.Length);
            Assert.Equal(new byte[] { 0x02, 0x17, 0x75 }, frame.Skip(5).Take(3).ToArray());
            Assert.Equal(cipher, frame.Skip(8).Take(32).ToArray());
            // The 40 MACed bytes pad to 48, so both MAC keys are used.
            Assert.Equal(session.Mac(session.RmacI, frame, 40).Take(4).ToArray(), frame.Skip(40).Take(4).ToArray());
        }

        [Fact]
        public void EncryptedReply_IsVerifiedDecryptedAndBecomesTheRmac()
        {
            Session session = new Session(new OSDPSoftCryptoProvider(), SCBK_D);
            session.SendPoll();
            byte[] cmac = (byte[])session.Provider.CMAC.Clone();
            // The eight card-data bytes pad to one block, encrypted with the complement of the
            // poll's CMAC as IV. The decoder is expected to report 26 bits and the last four bytes
            // as card data.
            byte[] card = { 0x00, 0x00, 0x1A, 0x00, 0xC1, 0xC2, 0xC3, 0xC4 };
            byte[] cipher = Aes(session.SEnc, Not(cmac), Pad(card, card.Length), 0, 16);

            byte[] reply = session.Reply(cmac, SecurityBlockType.SCS_18, 0x50, cipher);
            OSDPMessage message = OSDPDecoder.Decode(session.Provider, reply);

            RawBitArrayCardDataReport report = Assert.IsType<RawBitArrayCardDataReport>(message);
            Assert.Equal(26, report.BitCount);
            Assert.Equal(new byte[] { 0xC1, 0xC2, 0xC3, 0xC4 }, report.CardData);
            // Once verified, the reply's full MAC becomes the provider's RMAC.
            Assert.Equal(session.Mac(cmac, reply, reply.Length - 5), session.Provider.RMAC);
        }

        [Fact]
        public void ReplyWithWrongMac_ThrowsAndKeepsRmac()
        {
            Session session = new Session(new OSDPSoftCryptoProvider(), SCBK_D);
            session.SendPoll();
            byte[] reply = session.Reply(session.Provider.CMAC, SecurityBlockType.SCS_16, 0x40);
            // Flips a bit in the last MAC byte, then fixes the checksum, so only the MAC check can
            // fail.
            reply[reply.Length - 2] ^= 0x01;
            OSDPFrameTests.SetChecksum(reply);

            Assert.Throws<OSDPSecurityInvalidMacException>(() => OSDPDecoder.Decode(session.Provider, reply));
            // A rejected reply leaves RMAC unchanged.
            Assert.Equal(session.RmacI, session.Provider.RMAC);
        }

        [Theory]
        [InlineData(0x01, true)]
        [InlineData(0x03, false)]
        public void NakChainedFromEarlierCommand_AcceptedOnlyForFormatOrChecksumError(int errorCode, bool accepted)
        {
            Session session = new Session(new OSDPSoftCryptoProvider(), SCBK_D);
            session.SendPoll();
            // The first poll's CMAC is kept; the second poll then moves the provider past it.
            byte[] firstCmac = (byte[])session.Provider.CMAC.Clone();
            OSDPDecoder.Decode(session.Provider, session.Reply(firstCmac, SecurityBlockType.SCS_16, 0x40));
            session.SendPoll();

            // The NAK is chained from the earlier command rather than the latest one.
            byte[] nak = session.Reply(firstCmac, SecurityBlockType.SCS_16, 0x41, (byte)errorCode);

            if (accepted)
            {
                NegativeAcknowledgeReply reply = Assert.IsType<NegativeAcknowledgeReply>(OSDPDecoder.Decode(session.Provider, nak));
                Assert.Equal(NegativeAcknowledge.CheckSumError, reply.ErrorCode);
                // Accepting such a NAK sets the provider's CMAC back to that of the earlier
                // command.
                Assert.Equal(firstCmac, session.Provider.CMAC);
            }
            else
            {
                Assert.Throws<OSDPSecurityInvalidMacException>(() => OSDPDecoder.Decode(session.Provider, nak));
            }
        }

        [Fact]
        public void BusyReply_IsDecodedWithoutMacCheck()
        {
            Session session = new Session(new OSDPSoftCryptoProvider(), SCBK_D);
            // A busy reply with no security block is decoded, and RMAC stays at its initial value.
            byte[] busy = OSDPFrameTests.ChecksumFrame(0x80, 0x00, 0x79);

            Assert.IsType<PDBusyReply>(OSDPDecoder.Decode(session.Provider, busy));
            Assert.Equal(session.RmacI, session.Provider.RMAC);
        }
    }
}
