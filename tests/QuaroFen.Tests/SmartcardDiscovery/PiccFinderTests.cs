/*
 * Tests the contactless card discovery layer: PiccFinderFactory picking a finder per RF_Protocol,
 * PICCInfo.IsRandomId, and the anticollision of each finder. The finders run against RF_IReader
 * classes defined here, which answer frames from fixed data. A finder drives its reader only
 * through Transceive and SetProtocol. The tests then check the PICCInfo entries added to a list by
 * Find or returned by RunAnticollision. The readers keep state between frames: OneTypeACard
 * remembers Halted, and PicoTypeBField keeps a collided flag and a queue of serials. Tests whose
 * finder might keep retrying run under Task.Run with a 5-second Wait, so a hang fails the test
 * instead of blocking the run.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;
using Xunit;

namespace QuaroFen.Tests.SmartcardDiscovery
{
    public class PiccFinderTests
    {
        [Theory]
        [InlineData(RF_Protocol.MIFARE, typeof(ISO14443_AFinder), false)]
        [InlineData(RF_Protocol.PROXIMITY, typeof(ISO14443_AFinder), true)]
        [InlineData(RF_Protocol.ISO14443_B, typeof(ISO14443_BFinder), false)]
        [InlineData(RF_Protocol.ISO15693, typeof(ISO15693Finder), false)]
        [InlineData(RF_Protocol.ISO15693_PICO, typeof(PICO15693Finder), false)]
        [InlineData(RF_Protocol.ISO7816_T0T1, typeof(ISO7816T0T1Finder), false)]
        [InlineData(RF_Protocol.PICO_ISO14443_B, typeof(PICOISO1443_BFinder), false)]
        [InlineData(RF_Protocol.FELICA_OCTO_C, typeof(PICOISO1443_BFinder), false)]
        public void FactoryPicksTheFinderOfTheProtocol(RF_Protocol protocol, Type finderType, bool stopsAtLevel3)
        {
            // The same Type A card is passed for every protocol because only the type of the
            // returned finder is checked.
            IPICCFinder finder = PiccFinderFactory.Create(protocol, new OneTypeACard("01020304", 0x08, null));

            Assert.IsType(finderType, finder);
            // StopAtLevel3 exists only on ISO14443_AFinder; both MIFARE and PROXIMITY get that
            // finder, and only PROXIMITY expects it to be true.
            if (finder is ISO14443_AFinder)
                Assert.Equal(stopsAtLevel3, ((ISO14443_AFinder)finder).StopAtLevel3);
        }

        [Theory]
        [InlineData(RF_Protocol.TypeA, "08123456", true)]
        [InlineData(RF_Protocol.TypeA, "04123456", false)]
        [InlineData(RF_Protocol.TypeA, "08123456789ABC", false)]
        [InlineData(RF_Protocol.TypeACL1, "08123456", false)]
        public void OnlyFourByteTypeAUidsStartingWith08AreRandom(RF_Protocol protocol, string serialNumber, bool random)
        {
            // Per the cases, only a TypeA card with a 4-byte UID whose first byte is 08 is random.
            // A 04 prefix, a 7-byte UID, or the TypeACL1 protocol each give false.
            var picc = new PICCInfo { Protocol = protocol, SerialNumber = serialNumber };

            Assert.Equal(random, picc.IsRandomId);
        }

        [Fact]
        public void TypeAFinderReadsAFourByteUidAndHaltsTheCard()
        {
            var card = new OneTypeACard("A1B2C3D4", 0x08, null);
            var found = new List<PICCInfo>();

            // A 4-byte UID fits in one cascade level, so the card answers ATQA 04 00 (expected as
            // "0400") and then its SAK 0x08.
            new ISO14443_AFinder(card).Find(found);

            var picc = Assert.Single(found);
            Assert.Equal("A1B2C3D4", picc.SerialNumber);
            Assert.Equal("0400", picc.ATQA);
            Assert.Equal(0x08, picc.SAK);
            Assert.Null(picc.ATS);
            Assert.True(card.Halted);
        }

        [Fact]
        public void TypeAFinderCascadesToSevenByteUidAndBuildsThePcscAtr()
        {
            // With a 7-byte UID, level 1 answers 88 04 A2 24 and BCC 0A, with SAK 0x04 forcing
            // level 2. Level 2 answers C2 15 5E 80 and BCC 09, with SAK 0x20. The ATS reply starts
            // with its length byte 06, which the expected ATS string leaves out.
            var card = new OneTypeACard("04A224C2155E80", 0x20, "067577810280");
            var found = new List<PICCInfo>();

            new ISO14443_AFinder(card).Find(found);

            var picc = Assert.Single(found);
            Assert.Equal("04A224C2155E80", picc.SerialNumber);
            Assert.Equal(0x20, picc.SAK);
            Assert.Equal("7577810280", picc.ATS);
            Assert.Equal("3B8180018080", picc.PcscAtr);
            // Halted is set only by an HLTA or a DESELECT sent with TX_CRC, so the finder must
            // have ended with one of them.
            Assert.True(card.Halted);
        }

        [Fact]
        public void TypeASelectWithWupaEndsWhenTheOnlyCardDoesNotMatch()
        {
            var card = new OneTypeACard("A1B2C3D4", 0x08, null);
            bool selected = true;

            // selected starts true, so a Select that never assigns it cannot pass. The card
            // answers a wake-up even when halted, so without ending on the UID mismatch this call
            // could loop; Wait bounds it.
            Assert.True(Task.Run(() => selected = new ISO14443_AFinder(card).Select(new PICCInfo { SerialNumber = "11223344" }, true)).Wait(5000));
            Assert.False(selected);
        }

        [Fact]
        public void TypeBFinderEndsOnAnAnswerThatIsNoAtqb()
        {
            var found = new List<PICCInfo>();

            // FixedReply answers every frame with the same three bytes, so a finder that retried
            // on this answer would never return; the 5-second Wait turns that into a failure.
            Assert.True(Task.Run(() => new ISO14443_BFinder(new FixedReply("500102")).Find(found)).Wait(5000));
            Assert.Empty(found);
        }

        [Fact]
        public void Iso15693FinderReadsTheEightByteUid()
        {
            var found = new List<PICCInfo>();

            // The reply is two leading bytes, the 8 UID bytes and a valid CRC; the serial expected
            // is the 8 bytes after the first two, in the order they were sent.
            new ISO15693Finder(new FixedReply(Iso15693Reply("0000E004010012345678", true))).Find(found);

            Assert.Equal("E004010012345678", Assert.Single(found).SerialNumber);
        }

        [Fact]
        public void Iso15693FinderEndsOnAReplyWithABadCrc()
        {
            var found = new List<PICCInfo>();

            // With the CRC complemented, every bit is wrong; the finder must drop the reply and
            // stop rather than retry forever.
            Assert.True(Task.Run(() => new ISO15693Finder(new FixedReply(Iso15693Reply("0000E004010012345678", false))).Find(found)).Wait(5000));
            Assert.Empty(found);
        }

        [Fact]
        public void PicoTypeBFinderRetriesAnIdentifyThatCollided()
        {
            var found = new List<PICCInfo>();

            // The first identify collides; later identifies get the head of the queue and each
            // select removes it, so the serials are expected in queue order. After the last one,
            // identify times out and Find ends.
            new PICOISO1443_BFinder(new PicoTypeBField("1122334455667788", "8877665544332211")).Find(found);

            Assert.Equal(new[] { "1122334455667788", "8877665544332211" }, found.ConvertAll(p => p.SerialNumber).ToArray());
        }

        [Fact]
        public void PicoTypeBAnticollisionRetriesAnIdentifyThatCollided()
        {
            // The null-conditional lets a null result fail the assertion instead of throwing
            // NullReferenceException.
            PICCInfo picc = new PICOISO1443_BFinder(new PicoTypeBField("1122334455667788")).RunAnticollision();

            Assert.Equal("1122334455667788", picc?.SerialNumber);
        }

        [Fact]
        public void ContactFinderReadsTheAtrOfTheCardInAContactReader()
        {
            // In the PC/SC stand-in's readers (winscard.json) only the SAM in the contact reader is
            // in from the start.
            PICCInfo picc = new ISO7816T0T1Finder(null).RunAnticollision();

            // The contact card's ATR is reported through the ATS property.
            Assert.Equal("3B83800153414D5D", picc?.ATS);
        }

        /// <summary>
        /// An inventory reply followed by its ISO 15693 CRC, or by a wrong one.
        /// </summary>
        private static string Iso15693Reply(string data, bool goodCrc)
        {
            byte[] bytes = Util.HexStringToByteArray(data);
            // CRC-16 with preset 0xFFFF, complemented as ISO 15693 requires; the bad variant
            // complements it again, so it differs in all 16 bits.
            ushort crc = (ushort)~Crc16.Compute(0xffff, bytes, 0, bytes.Length);
            // X4 writes the CRC as four hex digits, high byte first, after the data.
            return data + (goodCrc ? crc : (ushort)~crc).ToString("X4");
        }

        /// <summary>
        /// A reader in whose field something answers every frame with the same bytes.
        /// </summary>
        private class FixedReply : RF_IReader
        {
            /// <summary>
            /// Decoded once in the constructor; every frame, whatever it contains, gets this whole
            /// array copied back.
            /// </summary>
            private readonly byte[] reply;

            public FixedReply(string reply)
            {
                this.reply = Util.HexStringToByteArray(reply);
            }

            public void SetProtocol(RF_Protocol protocol)
            {
            }

            public void SetSpeed(RF_Speed txSpeed, RF_Speed rxSpeed, bool disableFraming)
            {
            }

            /// <summary>
            /// This overload forwards with offset 0, so both byte-array overloads share one body.
            /// </summary>
            public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData, out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime)
            {
                Transceive(txData, numTxBytes, numRxTxBits, flags, rxData, 0, out numRxBytes, out numRxBits, out rxStatus, timeOut, guardTime, out rxFrameTime);
            }

            public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData, int rxOffset, out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime)
            {
                Array.Copy(reply, 0, rxData, rxOffset, reply.Length);
                numRxBytes = (ushort)reply.Length;
                // Zero received bits means the answer is whole bytes only.
                numRxBits = 0;
                rxStatus = RF_RxStatus.OK;
                rxFrameTime = 0;
            }

            /// <summary>
            /// A finder that used this overload would fail the test with NotSupportedException.
            /// </summary>
            public RxData Transceive(TxData txData, int maxRxSize)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// PicoPass cards in a Type B field: the first identify collides, each later one is answered
        /// by the next card, and a select gets the serial number back. Once all cards answered, the
        /// field stays silent.
        /// </summary>
        private class PicoTypeBField : RF_IReader
        {
            /// <summary>
            /// Queue order is answer order; each select removes one card.
            /// </summary>
            private readonly Queue<string> serials;
            /// <summary>
            /// Makes only the very first identify collide, so the finder must retry at least once.
            /// </summary>
            private bool collided;

            public PicoTypeBField(params string[] serials)
            {
                this.serials = new Queue<string>(serials);
            }

            public void SetProtocol(RF_Protocol protocol)
            {
            }

            public void SetSpeed(RF_Speed txSpeed, RF_Speed rxSpeed, bool disableFraming)
            {
            }

            public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData, out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime)
            {
                Transceive(txData, numTxBytes, numRxTxBits, flags, rxData, 0, out numRxBytes, out numRxBits, out rxStatus, timeOut, guardTime, out rxFrameTime);
            }

            public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData, int rxOffset, out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime)
            {
                numRxBits = 0;
                rxFrameTime = 0;
                numRxBytes = 0;
                // Defaults to TIMEOUT, so any frame not handled below reads as silence.
                rxStatus = RF_RxStatus.TIMEOUT;
                string answer = null;
                if (txData[0] == 0x0C && !collided)
                {
                    collided = true;
                    rxStatus = RF_RxStatus.COLLISION;
                    return;
                }
                // Identify (0x0C) only peeks, so repeated identifies name the same card until a
                // select (0x8E with more than the command byte) removes it.
                if (txData[0] == 0x0C && serials.Count > 0)
                    answer = serials.Peek();
                else if (txData[0] == 0x8E && numTxBytes > 1)
                    answer = serials.Dequeue();
                if (answer == null)
                    return;
                // The CRC with preset 0xE012 is appended to the hex string before decoding, so the
                // finder sees serial and CRC as one frame.
                byte[] frame = Util.HexStringToByteArray(answer + Crc16.Compute(0xE012, answer));
                Array.Copy(frame, 0, rxData, rxOffset, frame.Length);
                numRxBytes = (ushort)frame.Length;
                rxStatus = RF_RxStatus.OK;
            }

            public RxData Transceive(TxData txData, int maxRxSize)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// One ISO 14443-A card in the field of a reader: answers REQA, anticollision, SELECT
        /// (cascade levels 1 and 2), RATS, HLTA and DESELECT. Frames that need a CRC get no answer
        /// unless the reader is asked to add it.
        /// </summary>
        private class OneTypeACard : RF_IReader
        {
            private readonly byte[] uid;
            private readonly byte sak;
            private readonly byte[] ats;
            /// <summary>
            /// Public so tests can check that the finder halted the card; SetProtocol(None) clears
            /// it.
            /// </summary>
            public bool Halted;

            public OneTypeACard(string uid, byte sak, string ats)
            {
                this.uid = Util.HexStringToByteArray(uid);
                this.sak = sak;
                this.ats = ats == null ? null : Util.HexStringToByteArray(ats);
            }

            public void SetProtocol(RF_Protocol protocol)
            {
                if (protocol == RF_Protocol.None)
                    Halted = false;
            }

            public void SetSpeed(RF_Speed txSpeed, RF_Speed rxSpeed, bool disableFraming)
            {
            }

            public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData, out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime)
            {
                Transceive(txData, numTxBytes, numRxTxBits, flags, rxData, 0, out numRxBytes, out numRxBits, out rxStatus, timeOut, guardTime, out rxFrameTime);
            }

            public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData, int rxOffset, out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime)
            {
                numRxBits = 0;
                rxFrameTime = 0;
                // Whether the reader was asked to add a CRC decides if CRC-protected commands get
                // any answer.
                byte[] answer = Answer(txData, numTxBytes, numRxTxBits, (flags & RF_Flags.TX_CRC) != 0);
                if (answer == null)
                {
                    numRxBytes = 0;
                    rxStatus = RF_RxStatus.TIMEOUT;
                    return;
                }
                Array.Copy(answer, 0, rxData, rxOffset, answer.Length);
                numRxBytes = (ushort)answer.Length;
                rxStatus = RF_RxStatus.OK;
            }

            public RxData Transceive(TxData txData, int maxRxSize)
            {
                throw new NotSupportedException();
            }

            private byte[] Answer(byte[] tx, int length, byte bits, bool crc)
            {
                bool uid7 = uid.Length == 7;
                // A 7-bit frame is REQA (0x26) or WUPA (0x52). WUPA wakes a halted card, REQA does
                // not. ATQA is 44 00 for a 7-byte UID and 04 00 for a 4-byte one.
                if ((bits & 0x07) == 7)
                    return tx[0] == 0x52 || (tx[0] == 0x26 && !Halted) ? new byte[] { uid7 ? (byte)0x44 : (byte)0x04, 0x00 } : null;
                if (Halted)
                    return null;
                // Anticollision (NVB 0x20) needs no CRC; 0x95 marks cascade level 2.
                if ((tx[0] == 0x93 || tx[0] == 0x95) && tx[1] == 0x20)
                    return Level(tx[0] == 0x95 ? 2 : 1);
                if (!crc)
                    return null;
                // SELECT (NVB 0x70): on a 7-byte card at level 1, SAK 0x04 signals that the UID
                // continues at level 2. Otherwise the card's own SAK is returned.
                if ((tx[0] == 0x93 || tx[0] == 0x95) && tx[1] == 0x70)
                {
                    bool cascade = uid7 && tx[0] == 0x93;
                    return new byte[] { cascade ? (byte)0x04 : sak };
                }
                // A card built without an ATS returns null here, so RATS times out.
                if (tx[0] == 0xE0)
                    return ats;
                // HLTA (50 00) halts the card and is never answered.
                if (tx[0] == 0x50 && tx[1] == 0x00)
                {
                    Halted = true;
                    return null;
                }
                // The mask ignores bit 3, so both 0xC2 and 0xCA are treated as DESELECT; the card
                // echoes the frame and halts.
                if ((tx[0] & 0xF7) == 0xC2)
                {
                    Halted = true;
                    byte[] echo = new byte[length];
                    Array.Copy(tx, echo, length);
                    return echo;
                }
                return null;
            }

            /// <summary>
            /// The UID bytes of a cascade level and their BCC.
            /// </summary>
            private byte[] Level(int level)
            {
                // A 4-byte UID fills the same 4 bytes at any level. A 7-byte UID sends tag 0x88
                // and bytes 0-2 at level 1, then bytes 3-6 at level 2.
                byte[] part = new byte[5];
                if (uid.Length == 4)
                    Array.Copy(uid, part, 4);
                else if (level == 1)
                {
                    part[0] = 0x88;
                    Array.Copy(uid, 0, part, 1, 3);
                }
                else
                    Array.Copy(uid, 3, part, 0, 4);
                // BCC is the XOR of the four bytes. For example, 88 ^ 04 ^ A2 ^ 24 = 0A for the
                // first level of 04A224C2155E80.
                part[4] = (byte)(part[0] ^ part[1] ^ part[2] ^ part[3]);
                return part;
            }
        }
    }
}
