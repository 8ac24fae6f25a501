using System;
using System.Collections.Generic;
using System.Linq;
using QuaroFen.Smartcard.Cryptography;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Discovery
{
    /// <summary>
    /// A PICC finder for the ISO15693 standard
    /// </summary>
    public class ISO15693Finder : IPICCFinder
    {
        protected RF_IReader m_reader;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="reader"></param>
        public ISO15693Finder(RF_IReader reader)
        {
            m_reader = reader;
            // privUID and privLengthUID are static, so every instance and call share one search
            // mask; this constructor resets it for all of them.
            privUID = new byte[maxUIDLength];
            privLengthUID = 0;
        }

        private const int maxUIDLength = 8;

        private static byte[] privUID = new byte[maxUIDLength];
        private static byte privLengthUID = 0;

        /// <summary>
        /// Special transceive method used to transmit an ISO 15693 style CRC (CCITT CRC with reversed bytes and inverted output)
        /// </summary>
        private void Transceive_ISO15693(byte[] txData, ushort txLen, byte numTxBits, RF_Flags flags, byte[] rxData,
                            out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus,
                            uint timeout, uint cardError, out uint cardErrorMask)
        {
            if ((flags & RF_Flags.CRC_SEND) != 0)
            {
                ushort crc = Crc16.Compute(0xffff, txData, 0, txLen);
                // The CRC is inverted after computing from 0xffff, as the ISO15693 frame check
                // requires.
                crc = (ushort)~crc; // Compute CCITT (do not allow use of polynomial in the CRC16 class because the shortcuts that it performs

                // The high byte of crc is written first; the comment's "LSB first" refers to the
                // byte order on air after that swap.
                txData[txLen] = (byte)(crc >> 8);     // Insert LSB first
                txLen++;
                txData[txLen] = (byte)(crc);
                txLen++;
            }

            m_reader.Transceive(txData, txLen, numTxBits, 0, rxData, out numRxBytes,
                                out numRxBits, out rxStatus,
                                timeout, cardError, out cardErrorMask);

            // The CRC is checked only when the reader reported status 0; otherwise the reader's
            // own status is kept.
            if (((flags & RF_Flags.CRC_RECV) != 0) && (ushort)rxStatus == 0)
            {
                if (2 < numRxBytes)
                {
                    ushort testCRC;
                    ushort crc;

                    crc = Crc16.Compute(0xffff, rxData, 0, numRxBytes - 2);     // Ignore the CRC bytes in the rx data
                    crc = (ushort)~crc; // Compute CCITT (do not allow use of polynomial in the CRC16 class because the shortcuts that it performs

                    testCRC = Util.GetUInt16(rxData, (ushort)(numRxBytes - 2));   // Get the CRC from received data

                    if (testCRC != crc)
                    {
                        rxStatus = RF_RxStatus.RX_BAD_CRC;        // CRC failed
                    }

                    // The two CRC bytes are stripped from the length even when the check fails, so
                    // callers never count them.
                    numRxBytes -= 2;    // Update byte number - without CRC bytes

                }
                else
                {
                    // Not enough data for the CRC
                    rxStatus = RF_RxStatus.RX_BAD_CRC;
                }
            }
        }

        /// <summary>
        /// Performs an identify
        /// </summary>
        /// <param name="numRxBytes"></param>
        /// <param name="numRxBits"></param>
        /// <param name="output"></param>
        protected RF_RxStatus Identify(out ushort numRxBytes, out byte numRxBits, byte[] output)
        {
            RF_RxStatus rxStatus;

            uint cardError = 0;
            uint cardErrorMsk;
            byte[] txBuffer = new byte[maxUIDLength + 5];
            byte[] rxBuffer = new byte[maxUIDLength + 4];

            txBuffer[0] = (byte)0x26;         // Request flags + command code
            txBuffer[1] = 0x01;         // Follow up with Anti-Col procedure if only 1 PICC responds
            // The mask length is in bits; the loop copies (bits + 7) / 8 mask bytes, so 9 bits
            // copies 2 bytes.
            txBuffer[2] = privLengthUID;   // Mask length

            int i = 0, l = 3;
            for (i = 0; i < (privLengthUID + 7)/8; i++, l++)
            {
                txBuffer[l] = privUID[i];
            }

            const uint SEND_RECV_TIMEOUT = 40000;

            // The three header bytes and the mask bytes copied above make up the frame.
            ushort txFrameLen = (ushort)l;

            RF_Flags rfFlags = RF_Flags.CRC_SEND | RF_Flags.CRC_RECV;

            // Some PICCs put collided bits (unknown value) in the first (or first & 2nd) byte.
            Transceive_ISO15693(txBuffer, txFrameLen, 0, rfFlags,
                                        rxBuffer, out numRxBytes, out numRxBits, out rxStatus,
                                        SEND_RECV_TIMEOUT,
                                        cardError,
                                        out cardErrorMsk);

            // Copy the received info to the output data
            Array.Copy(rxBuffer, output, numRxBytes);

            return rxStatus;
        }

        protected void Halt()
        {
            RF_RxStatus rfRxStatus;
            ushort numRxBytes;
            byte numRxBits;
            uint cardError = 0;
            uint cardErrorMsk;

            // Allocate a structure which will be the command to send to the PICC
            byte[] txBuffer = { 0x00 };
            byte[] rxBuffer = new byte[maxUIDLength + 4];

            const uint SEND_RECV_TIMEOUT = 40000;    
            RF_Flags rfFlags = 0;

            Transceive_ISO15693(txBuffer, (ushort)txBuffer.Length, 0, rfFlags,
                                        rxBuffer, out numRxBytes, out numRxBits, out rfRxStatus,
                                        SEND_RECV_TIMEOUT,
                                        cardError,
                                        out cardErrorMsk);
        }


        /// <summary>
        /// The RF Protocol for this finder
        /// </summary>
        public RF_Protocol Protocol
        {
            get
            {
                return RF_Protocol.ISO15693;
            }
        }

        /// <summary>
        /// Find 15693 PICCs
        /// </summary>
        /// <param name="piccInfo">any found PICCs are added to this list</param>
        public void Find(List<PICCInfo> piccInfo)
        {
            // Reset PICC UID
            privUID = new byte[maxUIDLength];
            privLengthUID = 0;
            bool clearLastBit = false;

            m_reader.SetProtocol(RF_Protocol.NONE); // Need to set the protocol first
            m_reader.SetProtocol(RF_Protocol.ISO15693);
            m_reader.SetSpeed(RF_Speed.BR_26, RF_Speed.BR_26, true);

            byte[] output;
            while(true)
            {
                // Carry out the identify
                ushort rxUIDLengthincludingCRC;
                byte rxUIDBitsIncludingCRC;
                output = new byte[12];
                RF_RxStatus rxStatus = Identify(out rxUIDLengthincludingCRC, out rxUIDBitsIncludingCRC, output);


                // Timeout is tested as a flag, so it wins even if other status bits are also set.
                if ((rxStatus & RF_RxStatus.RX_TIMEOUT) == RF_RxStatus.RX_TIMEOUT)
                {
                    // After a collision, a silent reply means no card matches the mask with the
                    // last bit as is; that bit is flipped and the identify repeated.
                    if (clearLastBit)
                    {
                        // We've had a collision with 1 bit left to determine the mask value. Take the PICC receiving this
                        // problematic bit off the board by assumng it is set to 1 (for now)
                        privUID[(privLengthUID - 1) / 8] ^= (byte)(1 << ((privLengthUID - 1) % 8));
                        clearLastBit = false;
                    }
                    else
                    {
                        // No (more) PICCs in field
                        return;
                    }
                    continue;
                }


                // Process the identify result
                if ((rxStatus & RF_RxStatus.RX_COLLISION) == RF_RxStatus.RX_COLLISION)
                {
                    // Gives up when the mask is already full, or the reply is too short or long to
                    // hold a CRC plus at most eight UID bytes.
                    if (privLengthUID >= privUID.Length * 8 || 
                        rxUIDLengthincludingCRC <= 2 || rxUIDLengthincludingCRC > (2 + privUID.Length))
                    {
                        // Can't accommodate longer UIDs - maybe this is a PICC with a longer UID all responding to their Least Signigicant Byte
                        return;
                    }

                    // Read the bit collision position
                    if (rxUIDBitsIncludingCRC > 0)
                    {
                        // If there are more than zero bits left, some shifting required
                        rxUIDLengthincludingCRC--;
                    }
                    // Collision position in bits past the two-byte header. Example: 5 bytes
                    // received with 3 extra bits gives (4 - 2) * 8 + 3 = 19.
                    privLengthUID = (byte)((rxUIDLengthincludingCRC - 2) * 8 + rxUIDBitsIncludingCRC);          // PICC bit collision position
                    
                    // Copy the UID from the response
                    Array.Copy(output, 2, privUID, 0, Math.Min(privLengthUID / 8 + 1, privUID.Length));

                    // Indicate that we need to clear the last bit hit by a card
                    clearLastBit = true;
                }
                else if (((rxStatus == RF_RxStatus.RX_OK) && (rxUIDLengthincludingCRC == maxUIDLength + 2)))
                {
                    // We have determined a complete UID
                    //   OK received and "CRC_RECV" enabled.  
                    break;
                }
                else
                {
                    // Any other status cannot be resolved by the anticollision walk
                    return;
                }
            }

            // Reads the eight-byte UID from offset 2.
            string uid = QuaroFen.Util.ByteArrayToHexString(output, 2, 8);
            PICCInfo p = new PICCInfo();
            p.Protocol = RF_Protocol.ISO15693;
            p.SerialNumber = uid;
            piccInfo.Add(p);

            // Finished with this card - need to remove from field
            Halt();
        }


        /// <summary>
        /// ISO15693 anticollision automatically selects a PICC (there are no multiple anticollision stages before selecting the PICC)
        /// </summary>
        /// <param name="piccInfo"></param>
        /// <returns>true if the 'selection' was successful</returns>
        public bool Select(PICCInfo piccInfo)
        {
            // Callers must not call Select for this protocol; use RunAnticollision instead.
            throw new NotSupportedException("This protocol does not have a separate selection stage");
        }


        /// <summary>
        /// Returns the PICCInfo representing a card that has been found using anticollision in the ISO15693 standard.
        /// Returns null if no PICC is found or a collision occurrs.
        /// </summary>
        /// <remarks>
        /// In ISO15693, there is no separate anticollision and selection stage, which is why the function name implies
        /// returning a PICCInfo struct (find-and-select) rather than the usual anti-collision function semantics
        /// 
        /// </remarks>
        public PICCInfo RunAnticollision()
        {
            // Reset PICC UID
            privUID = new byte[maxUIDLength];
            privLengthUID = 0;
            bool clearLastBit = false;

            // Same collision walk as Find, but the protocol and speed are not set here, so the
            // reader must already be in ISO15693 mode.
            while (true)
            {
                // Carry out the identify
                ushort rxUIDLengthincludingCRC;
                byte rxUIDBitsIncludingCRC;
                byte[] output = new byte[12];
                RF_RxStatus rxStatus = Identify(out rxUIDLengthincludingCRC, out rxUIDBitsIncludingCRC, output);


                if ((rxStatus & RF_RxStatus.RX_TIMEOUT) == RF_RxStatus.RX_TIMEOUT)
                {
                    if (clearLastBit)
                    {
                        // We've had a collision with 1 bit left to determine the mask value. Take the PICC receiving this
                        // problematic bit off the board by assumng it is set to 1 (for now)
                        privUID[(privLengthUID - 1) / 8] ^= (byte)(1 << ((privLengthUID - 1) % 8));
                        clearLastBit = false;
                    }
                    else
                    {
                        // No (more) PICCs in field
                        break;
                    }
                    continue;
                }


                // Process the identify result
                if ((rxStatus & RF_RxStatus.RX_COLLISION) == RF_RxStatus.RX_COLLISION)
                {
                    if (privLengthUID >= privUID.Length * 8 ||
                        rxUIDLengthincludingCRC <= 2 || rxUIDLengthincludingCRC > (2 + privUID.Length))
                    {
                        // Can't accommodate longer UIDs - maybe this is a PICC with a longer UID all responding to their Least Signigicant Byte
                        break;  // Exit loop
                    }

                    // Read the bit collision position
                    if (rxUIDBitsIncludingCRC > 0)
                    {
                        // If there are more than zero bits left, some shifting required
                        rxUIDLengthincludingCRC--;
                    }
                    privLengthUID = (byte)((rxUIDLengthincludingCRC - 2) * 8 + rxUIDBitsIncludingCRC);          // PICC bit collision position

                    // Copy the UID from the response
                    Array.Copy(output, 2, privUID, 0, Math.Min(privLengthUID / 8 + 1, privUID.Length));

                    // Indicate that we need to clear the last bit hit by a card
                    clearLastBit = true;
                }
                else if (((rxStatus == RF_RxStatus.RX_OK) && (rxUIDLengthincludingCRC == maxUIDLength + 2)))
                {
                    // We have determined a complete UID
                    //   OK received and "CRC_RECV" enabled.  
                    string uid = QuaroFen.Util.ByteArrayToHexString(output, 2, 8);
                    PICCInfo p = new PICCInfo();
                    p.Protocol = RF_Protocol.ISO15693;
                    p.SerialNumber = uid;
                    return p;
                }
                else
                {
                    // Any other status cannot be resolved by the anticollision walk
                    break;
                }
            }

            // No cards found
            return null;
        }
    }
}
