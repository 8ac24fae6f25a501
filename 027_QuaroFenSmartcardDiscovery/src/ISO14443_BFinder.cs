using System;
using System.Collections.Generic;
using System.Linq;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Cryptography;
using QuaroFen.Smartcard.Reader.OK5x27;

namespace QuaroFen.Smartcard.Discovery
{
    /// <summary>
    /// A PICC finder for the ISO14443-B protocol
    /// </summary>
    public class ISO14443_BFinder : IPICCFinder
    {
        /// <summary>
        /// The ATQB is held as a hex string, so a full 12-byte answer is 24 characters; every
        /// length check below compares against ATQB_LEN * 2.
        /// </summary>
        protected const int ATQB_LEN = 12;

        protected RF_IReader m_reader;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="reader"></param>
        public ISO14443_BFinder(RF_IReader reader)
        {
            m_reader = reader;
        }

        /// <summary>
        /// The RF Protocol for this finder
        /// </summary>
        public RF_Protocol Protocol
        {
            get
            {
                return RF_Protocol.ISO14443_B;
            }
        }

        /// <summary>
        /// Find some 14443-B PICCs
        /// </summary>
        /// <param name="piccInfo">any found PICCs are added to this list</param>
        public void Find(List<PICCInfo> piccInfo)
        {
            // Some PICCs are spamming responses. The card has to pause for x ms when not doing any com and not in the field
            // to suppress the spam
            bool bFound = false;
            bool bWakeAll = true;

            // Switching through NONE before ISO14443_B makes the reader reconfigure even if it was
            // already set to this protocol.
            m_reader.SetProtocol(RF_Protocol.NONE); // Need to set the protocol first
            m_reader.SetProtocol(RF_Protocol.ISO14443_B);
            m_reader.SetSpeed(RF_Speed.BR_106, RF_Speed.BR_106, false);

            // Need to give the card a little time to cut out
            System.Threading.Thread.Sleep(5);

            // Each pass finds at most one card, records it and halts it with its PUPI, so the next
            // pass only hears cards still active; the loop ends on the first pass that finds
            // nothing.
            do
            {
                bFound = false;
                PICCInfo p = new PICCInfo();
                p.Protocol = RF_Protocol.ISO14443_B;
                // A pass that answers but fails checkATQB halts nothing, so it ends the search.
                bFound = PerformAntiCollision(p, bWakeAll);
                if (bFound)
                {
                    if (checkATQB(p))
                    {
                        p.SerialNumber = GetPupi(p.ATQB);
                        piccInfo.Add(p);

                        SendHaltB(p);

                        // Only wake up all the cards the first time around
                        bWakeAll = false;
                    }
                    else
                    {
                        bFound = false;
                    }
                }
            } while (bFound);
        }


        /// <summary>
        /// Select a PICC
        /// </summary>
        /// <param name="piccInfo"></param>
        /// <returns>true if the selection was successful</returns>
        public bool Select(PICCInfo piccInfo)
        {
            // Only ATTRIB is sent here; its answer must report the 106 kbit/s bitrate code or
            // selection counts as failed.
            if (sendAttrb(piccInfo))
            {
                // Second part of activation sequence
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts the first part of the Type B anticollision/activation sequence
        /// </summary>
        /// <returns>Returns null or the serial number of the found card</returns>
        public PICCInfo RunAnticollision()
        {
            PICCInfo p = new PICCInfo();
            p.Protocol = RF_Protocol.ISO14443_B;

            // Some PICCs are spamming responses. The card has to pause for x ms when not doing any com and not in the field
            // to suppress the spam
            m_reader.SetProtocol(RF_Protocol.NONE); // Need to set the protocol first
            m_reader.SetProtocol(RF_Protocol.ISO14443_B);
            m_reader.SetSpeed(RF_Speed.BR_106, RF_Speed.BR_106, false);

            // Always uses the wake-up form, so halted cards are woken again as well.
            if (!PerformAntiCollision(p, true))
            {
                p = null;
            }
            return p;
        }

        /// <summary>
        /// Characters 2 to 9 of the hex ATQB are bytes 1 to 4, the PUPI. Example: "50AABBCCDD..."
        /// gives "AABBCCDD". Any other length gives an empty string.
        /// </summary>
        protected string GetPupi(string atqb)
        {
            if (atqb.Length == ATQB_LEN * 2)
            {
                return atqb.Substring(1 * 2, 4 * 2);
            }
            else
            {
                return String.Empty;
            }
        }

        protected bool sendAttrb(PICCInfo p)
        {
            ushort numRxBytes;
            byte numRxBits;
            uint cardError = 0;
            uint cardErrorMsk;
            // Nine-byte ATTRIB frame: command, four PUPI bytes, then four parameter bytes; CRC is
            // added by the reader via CRC_SEND.
            byte[] pupi = new byte[9];
            byte[] pupiA;
            byte nadIPCDUMaxLength = 1;
            RF_RxStatus rfRxStatus;

            byte highestBitrate = 1;   // 106 Kbits/s

            byte[] output = new byte[32];

            // Command
            pupi[0] = 0x1d;

            // Copy the 4 byte PUPI portion of the PICC info ATQB in the frame
            if (p.ATQB.Length == ATQB_LEN * 2)
            {
                pupiA = QuaroFen.Util.HexStringToByteArray(GetPupi(p.ATQB));
            }
            else
            {
                // With a short or malformed ATQB the PUPI field is sent as four zero bytes.
                pupiA = new byte[4];
            }
            Array.Copy(pupiA, 0, pupi, 1, 4);

            // Params
            pupi[5] = 0;
            pupi[6] = 8;
            pupi[7] = 1;
            pupi[8] = (byte)(0x0f & nadIPCDUMaxLength);

            const uint SEND_RECV_TIMEOUT = 80000;   // Longer timeout, design issue (more RAM needed in post 6) and mechcanics of getting bits in the coils.

            RF_Flags rfFlags = RF_Flags.CRC_RECV | RF_Flags.CRC_SEND;

            m_reader.Transceive(pupi, (ushort)pupi.Length, 0, rfFlags,
                                        output, 0, out numRxBytes, out numRxBits, out rfRxStatus,
                                        SEND_RECV_TIMEOUT,
                                        cardError,
                                        out cardErrorMsk);

            if (numRxBytes == 0)
            {
                return false;
            }
            // The low nibble of the first answer byte must equal highestBitrate; any other value
            // is treated as a rejected ATTRIB.
            if ((output[0] & 0x0f) != highestBitrate)
            {
                return false;
            }

            return true;
        }

        protected bool checkATQB(PICCInfo p)
        {
            bool checked_ = false;

            // Accepts only a full-length answer whose first byte reads "50" in hex.
            if ((p.ATQB.Length == ATQB_LEN * 2) &&
                 p.ATQB.Substring(0, 2).Contains("50"))
            {
                checked_ = true;
            }
            return checked_;
        }

        protected void SendDeselect(PICCInfo p)
        {
            RF_RxStatus rfRxStatus;
            ushort numRxBytes;
            byte numRxBits;
            uint cardError = 0;
            uint cardErrorMsk;
            uint SEND_RECV_TIMEOUT;
            ushort txFrameLen;
            // One retry is allowed: the frame is sent at most twice before throwing.
            int retries = 1;

            while (true)
            {
                byte[] tx_data_buffer = new byte[2];

                tx_data_buffer[0] = 0xC2;
                txFrameLen = 1;

                // When an ATS is present, the PICC identifier bit is set and a second byte of zero
                // is appended, so the frame becomes two bytes.
                if (!string.IsNullOrEmpty(p.ATS))
                {
                    // PICC Identifier
                    tx_data_buffer[0] |= 0x08;
                    tx_data_buffer[1] = 0x00;

                    txFrameLen++;
                }

                byte[] output = new byte[100];

                SEND_RECV_TIMEOUT = 4833;

                RF_Flags rfFlags = RF_Flags.CRC_RECV | RF_Flags.CRC_SEND;

                m_reader.Transceive(tx_data_buffer, txFrameLen, 0, rfFlags,
                                    output, out numRxBytes, out numRxBits, out rfRxStatus, SEND_RECV_TIMEOUT,
                                    cardError,
                                    out cardErrorMsk);
                // Success needs RX_OK and an echo of exactly as many bytes as were sent.
                if ((rfRxStatus != RF_RxStatus.RX_OK) || numRxBytes != txFrameLen)
                {
                    if (retries <= 0)
                    {
                        throw new Exception("Smartcard.Discovery: Deselect: Failed to get acknowledgement");
                    }
                    retries--;
                }
                else
                {
                    break;
                }
            }
        }

        protected bool SendReqB(PICCInfo pInfo, bool fWakeUp, byte bSlotCode,
                    out RF_RxStatus rxStatus)
        {
            ushort numRxBytes;
            byte numRxBits;
            uint cardError = 0;
            uint cardErrorMsk;
            uint SEND_RECV_TIMEOUT;

            // Allocate a structure which will be the command to send to the PICC
            byte[] byTxPkt = new byte[3];
            byTxPkt[0] = (byte)0x05;        // SOF record type byte

            // Create data for WUPB
            byTxPkt[1] = 0x00;
            // In the third byte, bit 0x08 selects the wake-up form; the low bits carry the slot
            // code. Example: wake-up with slotCode 2 gives 0x0A.
            byTxPkt[2] = (byte)(fWakeUp ? (byte)(0x08 | (byte)bSlotCode) : bSlotCode);

            byte[] atqb = new byte[100];

            SEND_RECV_TIMEOUT = 80000;   // Longer timeout, design issue (more RAM needed in post 6) and mechcanics of getting bits in the coils.

            RF_Flags rfFlags = RF_Flags.CRC_RECV | RF_Flags.CRC_SEND;

            m_reader.Transceive(byTxPkt, (ushort)byTxPkt.Length, 0, rfFlags,
                                        atqb, 0, out numRxBytes, out numRxBits, out rxStatus,
                                        SEND_RECV_TIMEOUT,
                                        cardError,
                                        out cardErrorMsk);

            // An empty reply counts as no answer; the caller then inspects rxStatus to tell a
            // timeout from a garbled collision.
            if (numRxBytes == 0)
            {
                return false;
            }


            // Copy the answer to the ATQB
            pInfo.ATQB = QuaroFen.Util.ByteArrayToHexString(atqb, 0, (int)numRxBytes);

            return true;
        }

        public void SendHaltB(PICCInfo p)
        {
            RF_RxStatus rfRxStatus;
            ushort numRxBytes;
            byte numRxBits;
            uint cardError = 0;
            uint cardErrorMsk;
            uint SEND_RECV_TIMEOUT;

            // Allocate a structure which will be the command to send to the PICC
            byte[] halt = new byte[5];
            byte[] rx_data_buffer = new byte[100];

            // Construct our Halt
            halt[0] = 0x50;                 // Halt
            byte[] pupi;
            // A malformed ATQB gives a zero PUPI, so the halt addresses no real card.
            if (p.ATQB.Length == ATQB_LEN * 2)
            {
                pupi = QuaroFen.Util.HexStringToByteArray(GetPupi(p.ATQB));
            }
            else
            {
                pupi = new byte[4];
            }
            Array.Copy(pupi, 0, halt, 1, 4);   // Copy PUPI from PICC Info

            SEND_RECV_TIMEOUT = 1000;

            RF_Flags rfFlags = RF_Flags.CRC_RECV | RF_Flags.CRC_SEND;

            // No reply is expected or checked; a missed halt just lets that card answer again on
            // the next pass.
            m_reader.Transceive(halt, (ushort)halt.Length, 0, rfFlags,
                                        rx_data_buffer, out numRxBytes, out numRxBits, out rfRxStatus,
                                        SEND_RECV_TIMEOUT,
                                        cardError,
                                        out cardErrorMsk);
        }


        protected void SendSlotMarker(PICCInfo pInfo, byte slot, out RF_RxStatus rxStatus)
        {
            ushort numRxBytes;
            byte numRxBits;
            uint cardError = 0;
            uint cardErrorMsk;
            uint SEND_RECV_TIMEOUT;

            // Allocate a structure which will be the command to send to the PICC
            byte[] SMA = new byte[1];
            byte[] atqb = new byte[100];

            // The frame is sent as built here; the reply status decides whether a card answered in
            // that slot.
            SMA[0] = (byte)(0x05 | ((slot << 4) & 0xf0));

            SEND_RECV_TIMEOUT = 1000;

            RF_Flags rfFlags = RF_Flags.CRC_RECV | RF_Flags.CRC_SEND;

            m_reader.Transceive(SMA, (ushort)SMA.Length, 0, rfFlags,
                                        atqb, out numRxBytes, out numRxBits, out rxStatus,
                                        SEND_RECV_TIMEOUT,
                                        cardError,
                                        out cardErrorMsk);
            // Copy the reply to the ATQB
            pInfo.ATQB = QuaroFen.Util.ByteArrayToHexString(atqb, 0, (int)numRxBytes);
        }

        /// <summary>
        /// Returns true as soon as one card answers cleanly and leaves its reply in pInfo.ATQB. On
        /// a collision the slot code rises and the slot count doubles (1, 2, 4, 8), with at most
        /// four codes tried.
        /// </summary>
        protected bool PerformAntiCollision(PICCInfo pInfo, bool wakeUpAll)
        {
            bool collision;

            byte slotCode = 0;
            byte numSlots = 1;
            byte slot = 1;
            byte retries = 0;       // Some PICCs spam responses to INITIATE_B

            // retries counts quiet rounds at the current slot code; once it reaches numSlots
            // without a collision, the search gives up.
            while (slotCode < 4 && retries < numSlots)
            {
                collision = false;
                // Try to send the WUPB
                RF_RxStatus rxStatus;
                if (SendReqB(pInfo, wakeUpAll, slotCode, out rxStatus))
                {
                    return true;
                }
                else if ((rxStatus == RF_RxStatus.RX_TIMEOUT) && (slotCode == 0))
                {
                    // No cards
                    return false;
                }
                else if (rxStatus != RF_RxStatus.RX_TIMEOUT)
                {
                    // A card could have been in the field
                    collision = true;
                }
                else if (retries == 0)  // Only want to loop over slot markers once
                {
                    // Check if there were more slots to use
                    for (slot = 1; slot < numSlots; slot++)
                    {
                        SendSlotMarker(pInfo, slot, out rxStatus);

                        switch (rxStatus)
                        {
                            case RF_RxStatus.RX_TIMEOUT:
                                {
                                    continue;
                                }
                            case RF_RxStatus.RX_OK:
                                return true;
                            default:
                                {
                                    collision = true;
                                    break;
                                }
                        }
                    }
                }
                if (collision)
                {
                    slotCode++;
                    numSlots = (byte)(1 << slotCode);
                    retries = 0;
                    // Short pause before retrying with more slots, giving colliding cards time to
                    // settle.
                    System.Threading.Thread.Sleep(2);
                }
                else
                {
                    retries++;
                }
            }
            // Exiting function
            return false;
        }
    }
}
