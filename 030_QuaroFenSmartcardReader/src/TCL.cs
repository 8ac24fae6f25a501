/*
 * Carries ISO 14443-4 style block exchanges over an RF_IReader once a card has answered with its
 * RATS bytes. The constructor derives the frame size, timeout index and CID use from those bytes
 * into a Context, and sets CRC and parity flags for type A or B. Transmit cuts a command into
 * frames no longer than fsc and marks all but the last as chained. It hands each frame to the
 * block-level Transceive, which handles error recovery, waiting-time extensions and chained
 * replies through the frame-level Transceive that builds one frame and calls the reader. The block
 * number in Context.pcb and the stored timeout persist across Transmit calls, while frame times,
 * error count and the WTX flag are reset by each.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuaroFen.Smartcard.Reader
{
    /// <summary>
    /// Session parameters negotiated from the card's RATS answer.
    /// </summary>
    internal struct Context
    {
        /// <summary>
        /// Largest INF length per frame: the card frame size minus the overhead bytes GetContext
        /// subtracts.
        /// </summary>
        public ushort fsc;
        /// <summary>
        /// Current block number, 0 or 1. It starts at 0 and is only ever toggled with
        /// BlockNumberBit.
        /// </summary>
        public byte pcb;
        /// <summary>
        /// Sent after the PCB when canSendFrameWithCid is set; it is 0 unless given to the second
        /// constructor.
        /// </summary>
        public byte cid;
        public bool canReceiveFrameWithoutCid;
        public bool canSendFrameWithCid;
        /// <summary>
        /// Upper nibble of the interface byte flagged by 0x20; it indexes timeOutMtab.
        /// </summary>
        public byte mbli;
    }

    public class TCL
    {
        private const byte BlockNumberBit = 0x01;
        private const byte ChainingBit = 0x10;
        private const byte IBlockMask = 0xE2;
        private const byte IBlockValue = 0x02;
        private const byte RBlockMask = 0xE6;
        private const byte RBlockAck = 0xA2;
        private const byte WtxRequestMask = 0xF0;
        private const byte WtxmMask = 0x3F;

        private Context context;
        private byte[] txBuffer;
        private ushort txOffset;
        private byte[] rxBuffer;
        private ushort rxLength;
        private RF_IReader rfReader;
        private RF_Flags flags;
        private RF_Protocol frameProtocol;
        /// <summary>
        /// Zero means the next frame picks a value from timeOutMtab; once picked, it stays until
        /// TimeOut sets it.
        /// </summary>
        private UInt32 timeOut;
        private RF_RxStatus rxStatus;
        private List<UInt32> frameTimeList;
        private bool wtxRequested = false;
        private int errorNumber;

        public TCL(RF_IReader rfReader, RF_Protocol frameProtocol, byte[] RATS)
        {
            this.frameTimeList = new List<uint>();

            this.rfReader = rfReader;

            this.context = GetContext(RATS);

            this.frameProtocol = frameProtocol;

            // Type A frames get CRC and parity in both directions, type B frames CRC only. Any
            // other protocol throws before SetProtocol is called, after the reader and context
            // have already been stored.
            switch (frameProtocol)
            {
                case RF_Protocol.HIDRF_PROTOCOL_ISO14443A:
                    this.flags = RF_Flags.RX_CRC |
                                 RF_Flags.RX_PARITY |
                                 RF_Flags.TX_CRC |
                                 RF_Flags.TX_PARITY;
                    break;

                case RF_Protocol.HIDRF_PROTOCOL_ISO14443B:
                    this.flags = RF_Flags.RX_CRC |
                                 RF_Flags.TX_CRC;
                    break;

                default:
                    throw new NotSupportedException();
            }


            rfReader.SetProtocol(frameProtocol);
        }

        public TCL(RF_IReader rfReader, RF_Protocol frameProtocol, byte[] RATS, byte CID)
            : this(rfReader, frameProtocol, RATS)
        {
            // Overrides the zero CID set by GetContext; the CID is only sent when the RATS bytes
            // enabled canSendFrameWithCid.
            this.context.cid = CID;
        }

        private Context GetContext(byte[] RATS)
        {
            Context ctx = new Context();

            ctx.cid = 0;
            // Without a format byte the card frame size is the default of 32 (FSCI 2).
            ctx.fsc = 32 - 3;

            // Parsed only when the first byte equals the array length and shows bytes beyond
            // itself; any other input keeps the default frame size.
            if (RATS.Length >= 1 && RATS[0] == RATS.Length && RATS[0] > 1)
            {
                // customBytes counts the format byte plus each interface byte already passed, so
                // RATS[1 + customBytes] is the next one to read. Example: {05, 78, 80, 70, 02}:
                // nibble 8 gives 256, minus 3 is 253; 0x10 skips 80; 0x20 reads 70, so mbli is 7;
                // 0x40 reads 02, setting canSendFrameWithCid and leaving fsc at 252.
                byte customBytes = 1;

                switch (RATS[1] & 15)
                {
                    case 0 /* 0000 */: ctx.fsc = 16; break;
                    case 1 /* 0001 */: ctx.fsc = 24; break;
                    case 2 /* 0010 */: ctx.fsc = 32; break;
                    case 3 /* 0011 */: ctx.fsc = 40; break;
                    case 4 /* 0100 */: ctx.fsc = 48; break;
                    case 5 /* 0101 */: ctx.fsc = 64; break;
                    case 6 /* 0110 */: ctx.fsc = 96; break;
                    case 7 /* 0111 */: ctx.fsc = 128; break;
                    case 8 /* 1000 */: ctx.fsc = 256; break;
                    default: throw new NotSupportedException(); // RFU
                }

                ctx.fsc -= 3; // BLE overhead (2) + Checksum (1)

                // The byte flagged by 0x10 is skipped without being read.
                if ((RATS[1] & 16) == 16)
                {
                    customBytes++;
                }

                if ((RATS[1] & 32) == 32)
                {
                    byte specific = RATS[1 + customBytes];
                    ctx.mbli = (byte)(specific >> 4);
                    customBytes++;
                }

                if ((RATS[1] & 64) == 64)
                {
                    byte specific2 = RATS[1 + customBytes];

                    if ((specific2 & 1) == 1)
                    {
                        ctx.canReceiveFrameWithoutCid = true;
                        ctx.fsc -= 1; // NAD
                    }

                    if ((specific2 & 2) == 2)
                    {
                        ctx.canSendFrameWithCid = true;
                        ctx.fsc -= 1; // CID
                    }

                    customBytes++;
                }
            }


            return ctx;
        }

        private void Transceive(RF_Protocol protocol, byte pcb, byte[] input, ushort inOffset, ushort inLength)
        {
            if (this.rxBuffer != null)
                this.rxBuffer = null;

            // The two CRC bytes are counted in the buffer, but the reader is passed txOffset - 2,
            // so they are never sent; with TX_CRC set the reader generates the CRC. Example: 4 INF
            // bytes with CID give txOffset 8 and a 6-byte frame of PCB|0x08, CID and INF.
            this.txOffset = (ushort)(1 + // PCB
                                     inLength + // INF  
                                     2); // CRC

            if (this.context.canSendFrameWithCid)
                this.txOffset++;

            this.txBuffer = new byte[this.txOffset];
            this.txBuffer[0] = pcb;

            byte frameOffset = 1;

            if (this.context.canSendFrameWithCid)
            {
                // Bit 0x08 of the PCB marks that a CID byte follows.
                this.txBuffer[0] |= 1 << 3;
                this.txBuffer[1] = this.context.cid;
                frameOffset++;
            }

            int i = 0;
            while (inLength > 0)
            {
                byte in_ = input[inOffset + i];
                this.txBuffer[frameOffset] = in_;
                frameOffset++;
                i++;
                inLength--;
            }

            this.rxBuffer = new Byte[256];

            // The timeout is picked once: it is stored in the field, so later frames reuse it
            // until TimeOut changes it.
            if (this.timeOut == 0)
                this.timeOut = timeOutMtab[(this.context.mbli & 0xF)];
 
            UInt32 frameTime;
            byte bitsCountFromExtRx;

            rfReader.
                Transceive(this.txBuffer, (ushort)(this.txOffset - 2), 0, flags, rxBuffer, out rxLength, out bitsCountFromExtRx, out rxStatus, timeOut, 0, out frameTime);

            // The air time of every frame, recovery and WTX frames included, is kept for
            // ExecutionTime.
            this.frameTimeList.Add(frameTime);
            this.txBuffer = null;
        }

        private void Transceive(RF_Protocol protocol, byte pcb, byte[] input, ushort inOffset, ushort inLength, byte[] rxBuff, out ushort rxLen)
        {
            rxLen = 0;

            byte retries = 0;
            bool receivingChain = false;
            bool sendFrame = true;

            while (true)
            {
                if (sendFrame)
                {
                    this.Transceive(protocol, pcb, input, inOffset, inLength);
                    sendFrame = false;
                }

                if (this.rxStatus != 0)
                {
                    // Recover with R(ACK) while receiving a chain, R(NAK) otherwise.
                    do
                    {
                        // A run of failures ends after four recovery blocks: retries reaches 4 and
                        // the method returns with rxStatus still set, which Transmit then returns.
                        if (retries > 3)
                        {
                            this.rxBuffer = null;
                            return;
                        }

                        this.errorNumber++;
                        retries++;

                        byte recoveryPcb = receivingChain
                            ? (byte)(this.context.pcb | RBlockAck)
                            : (byte)(this.context.pcb | RBlockAck | ChainingBit);

                        this.Transceive(protocol, recoveryPcb, null, 0, 0);
                    } while (this.rxStatus != 0);

                    // After recovery, an R block carrying a block number other than the current
                    // one makes the loop resend the original frame. Any other reply is handled
                    // below as a normal answer, and the retry count restarts.
                    if (RBlockAck == (RBlockMask & this.rxBuffer[0]) && (BlockNumberBit & this.rxBuffer[0]) != this.context.pcb)
                    {
                        sendFrame = true;
                        continue;
                    }

                    retries = 0;
                }

                byte responsePcb = this.rxBuffer[0];

                // Each WTX request is answered with the same PCB and the card's WTXM value masked
                // to six bits, until a different block arrives. A failed answer goes back to the
                // top, where error recovery takes over.
                if (WtxRequestMask == (WtxRequestMask & responsePcb))
                {
                    byte[] wtxResponse = new byte[1];
                    while (WtxRequestMask == (WtxRequestMask & responsePcb))
                    {
                        this.wtxRequested = true;

                        int wtxmOffset = 1;
                        if (this.context.canSendFrameWithCid)
                            wtxmOffset++;

                        wtxResponse[0] = (byte)(this.rxBuffer[wtxmOffset] & WtxmMask);
                        this.Transceive(protocol, responsePcb, wtxResponse, 0, 1);
                        if (this.rxStatus != 0)
                            break;

                        responsePcb = this.rxBuffer[0];
                    }

                    if (this.rxStatus != 0)
                        continue;
                }

                // With CID in use, a reply's payload starts after the PCB and CID, at offset 2.
                byte payloadOffset = 1;
                if (this.context.canSendFrameWithCid)
                    payloadOffset++;

                responsePcb = this.rxBuffer[0];
                int payloadLength = this.rxLength - payloadOffset;

                // For a chained command frame the card must answer with an R block for the current
                // block number; the number is then toggled and the method returns so Transmit can
                // send the next piece. A stale block number resends the frame, and any other reply
                // is reported as TIMEOUT.
                if ((pcb & ChainingBit) == ChainingBit)
                {
                    // A chained block is acknowledged by an R(ACK) block.
                    if ((responsePcb & RBlockMask) == RBlockAck)
                    {
                        if ((responsePcb & BlockNumberBit) != this.context.pcb)
                        {
                            sendFrame = true;
                            continue;
                        }

                        this.context.pcb ^= BlockNumberBit;
                    }
                    else
                    {
                        this.rxStatus = RF_RxStatus.TIMEOUT;
                    }
                    break;
                }

                if ((responsePcb & IBlockMask) != IBlockValue)
                    break;

                if ((responsePcb & BlockNumberBit) != this.context.pcb)
                {
                    this.rxStatus = RF_RxStatus.TIMEOUT;
                    break;
                }

                // A reply whose payload would not fit in rxBuff after what is already stored is
                // also reported as TIMEOUT.
                if (payloadLength < 0 ||
                    payloadOffset + payloadLength > this.rxBuffer.Length ||
                    rxBuff == null ||
                    rxLen + payloadLength > rxBuff.Length)
                {
                    this.rxStatus = RF_RxStatus.TIMEOUT;
                    break;
                }

                System.Array.Copy(this.rxBuffer, payloadOffset, rxBuff, rxLen, payloadLength);
                rxLen = (ushort)(rxLen + payloadLength);

                this.context.pcb ^= BlockNumberBit;

                // Example without CID: a reply 0x12 with rxLength 11 copies 10 bytes, flips the
                // block number to 1 and sends R(ACK) 0xA3. A following 0x03 with rxLength 6
                // appends 5 bytes, making rxLen 15, and ends the loop.
                receivingChain = (responsePcb & ChainingBit) == ChainingBit;
                if (!receivingChain)
                    break;

                this.Transceive(protocol, (byte)(this.context.pcb | RBlockAck), null, 0, 0);
            }

            this.rxBuffer = null;
        }

        // Maxixmum FWT wait times (PcdFwt) in u-seconds for values 0-14 (MBLI)
        private static UInt32[] timeOutMtab =
        {
            // *1.355 for base * 512 * 2^mbli
            302u, 
            604u, 
            1208u, 
            2417u,
            4833u, 
            9666u, 
            19332u, 
            38664u, 
            77329u, 
            154657u, 
            309314u, 
            618629u, 
            1237000u,
            2475000u, 
            4949000u, 
            4833000u
        };

        /// <summary>
        /// Zero lets the next frame pick a value from timeOutMtab.
        /// </summary>
        public UInt32 TimeOut { 
            set
            {
                this.timeOut = value;
            }
            get
            {
                return this.timeOut;
            }
        }

        /// <summary>
        /// Sums frameTimeList, which Transmit clears, so it covers the frames of the latest
        /// Transmit call.
        /// </summary>
        public UInt32 ExecutionTime
        {
            get
            {
                UInt32 frames = 0;

                foreach (UInt32 frame in this.frameTimeList)
                {
                    frames += frame;
                }

                return frames;
            }
        }

        public List<UInt32> FrameTimeList
        {
            get
            {
                return this.frameTimeList;
            }
        }

        public bool WTXRequested
        {
            get
            {
                return this.wtxRequested;
            }
        }

        /// <summary>
        /// Counts the recovery blocks sent during the latest Transmit.
        /// </summary>
        public int ErrorNumber {
            get
            {
                return this.errorNumber;
            }
        }

        public RF_RxStatus Transmit(byte[] capdu, UInt16 capduLength, byte[] rapdu, out UInt16 rapduLength)
        {
            this.wtxRequested = false;
            this.errorNumber = 0;
            this.frameTimeList.Clear();

            rapduLength = 0;
            UInt16 eachTxOffset = 0;

            // Example with fsc 29 and a 40-byte command: a 29-byte frame with ChainingBit goes
            // first, then an 11-byte frame. A zero length sends nothing and returns the status
            // left from earlier.
            while (capduLength != 0)
            {
                // 0x02 is the I-block PCB; the current block number goes into bit 0.
                byte newPcb = 2 /* 00000010 */;
                newPcb |= this.context.pcb;
                UInt16 frameLen;

                if (capduLength > this.context.fsc)
                {
                    frameLen = this.context.fsc;
                    newPcb |= ChainingBit;
                }
                else
                {
                    frameLen = capduLength;
                }

                // rapduLength is reset by every call, so the value left is the reply gathered for
                // the last, unchained frame.
                this.Transceive(this.frameProtocol, newPcb, capdu, eachTxOffset, frameLen, rapdu, out rapduLength);
                if (this.rxStatus != 0)
                    return this.rxStatus;

                eachTxOffset += frameLen;
                capduLength -= frameLen;
            }

            return this.rxStatus;
        }
    }
}
