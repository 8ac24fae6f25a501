using System;
using System.Collections.Generic;
using QuaroFen.Smartcard.Reader;


namespace QuaroFen.Smartcard.Discovery
{
    /// <summary>
    /// Finder of ISO14443-A cards.
    /// </summary>
    public class ISO14443_AFinder : IPICCFinder
    {
        /// <summary>
        /// Associated reader.
        /// </summary>
        protected RF_IReader m_reader;

		/// <summary>
		/// Defines if we should stop anticollision communications at level 3 or increase it to level 4 when relevant.
		/// </summary>
		protected Boolean m_stopAtLevel3;

        /// <summary>
        /// ISO14443_AFinder class constructor with a RF_IReader parameter.
        /// </summary>
        /// <param name="reader">RF_IReader instance that will be used to find ISO14443-A cards.</param>
        public ISO14443_AFinder(RF_IReader reader)
		{
			// m_stopAtLevel3 stays false, so ISO14443-4 cards also get RATS.
			m_reader = reader;
		}

		/// <summary>
		/// ISO14443_AFinder class constructor with a stopAtLevel3 parameter.
		/// </summary>
		/// <param name="reader">RF_IReader instance that will be used to find ISO14443-A cards.</param>
		/// <param name="stopAtLevel3">Whether or not to stop anticollision communications at level 3 or increase to level 4 when relevant.</param>
		public ISO14443_AFinder(RF_IReader reader, Boolean stopAtLevel3)
        {
            m_reader = reader;
			m_stopAtLevel3 = stopAtLevel3;
        }

        /// <summary>
        /// Wake up PICCs
        /// </summary>
        protected bool WakeUpAll()
        {
            UInt32 unused;
            UInt32 timeout;

            // WUPA is sent as a 7-bit short frame. It also wakes cards in the HALT state, which
            // ReqA does not.
            byte[] command = QuaroFen.Util.HexStringToByteArray("52");
            byte[] response = new Byte[100];

            timeout = 50000;

            RF_Flags flags = RF_Flags.BufferStartRX |
                RF_Flags.NoRetransmission;

            m_reader.Transceive(command,
                                0, 7,
                                flags, response,
                                out UInt16 nbBytesReceived, out byte lastBitsReceived, out RF_RxStatus rxStatus,
                                timeout, 0, out unused);

            if (nbBytesReceived == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the ReqA command.
        /// </summary>
        /// <param name="pInfo">PICCInfo instance where the received ATQA will be stored.</param>
        protected bool SendReqA(PICCInfo pInfo)
        {
            UInt32 unused;
            RF_RxStatus rxStatus;
            UInt32 timeout;

            // ReqA is a 7-bit short frame that only idle cards answer. The raw ATQA bytes are kept
            // as hex.
            byte[] command = QuaroFen.Util.HexStringToByteArray("26");
            byte[] response = new Byte[100];

            timeout = 80000;

            RF_Flags flags = RF_Flags.BufferStartRX |
                RF_Flags.NoRetransmission;

            m_reader.Transceive(command,
                                0, 7,
                                flags, response,
                                out UInt16 nbBytesReceived, out byte lastBitsReceived, out rxStatus,
                                timeout, 0, out unused);

            if (nbBytesReceived == 0)
            {
                return false;
            }

            pInfo.ATQA = QuaroFen.Util.ByteArrayToHexString(response, 0, nbBytesReceived);

            return true;
        }

        /// <summary>
        /// Convert T=CL ATS to PCSC first ATR bytes
        /// </summary>
        private byte[] GetPCSCATRForTypeA(byte[] ATS)
        {
            byte TO = 0;
            byte TCK = 0;
            Int16 i = 0;

            // The ATS starts at T0 here, with no TL. Its bits 0x10, 0x20 and 0x40 tell which of
            // TA1, TB1 and TC1 follow. Those bytes are skipped and do not go into the ATR.
            TO = ATS[i++];

            /* TA */
            if ((TO & 0x10) == 0x10 && i < ATS.Length)
            {
                byte TA1 = ATS[i++];
            }

            /* TB */
            if ((TO & 0x20) == 0x20 && i < ATS.Length)
            {
                byte TB1 = ATS[i++];
            }

            /* TC */
            if ((TO & 0x40) == 0x40 && i < ATS.Length)
            {
                byte TC1 = ATS[i++];
            }

            /* Number of historical bytes */
            Int16 hbLen = (Int16)(ATS.Length - i);

            /* Take AT and add T0 AT bytes and TAR */
            byte[] atr = new byte[hbLen + 5];

            /* Add T0 and TAR */
            Int16 j = 0;
            atr[j++] = 0x3B;
            // 0x80 + hbLen marks that TD1 is present and gives the count of historical bytes. 0x80
            // then 0x01 are TD1 and TD2, announcing T=1.
            atr[j++] = (byte)(0x80 + hbLen);
            atr[j++] = 0x80;
            atr[j++] = 0x01;

            /* Add historical bytes */
            for (int cpt = 0; cpt < hbLen; cpt++)
            {
                atr[j++] = ATS[cpt + i];
            }

            /* Calc TCK */
            for (int cpt = 1; cpt < atr.Length - 1; cpt++)
            {
                TCK ^= atr[cpt];
            }

            atr[atr.Length - 1] = TCK;

            return atr;
        }

        /// <summary>
        /// Performs anticollision for the different levels offered.
        /// </summary>
        /// <param name="pInfo">PICCInfo instance where info will be stored.</param>
		/// <param name="stopAtLevel3">Whether or not to stop anticollision communications at level 3 or increase to level 4 when relevant.</param>
		protected void PerformAntiCollision(PICCInfo pInfo, Boolean stopAtLevel3)
        {
            RF_RxStatus rxStatus;
            UInt32 unused;
            UInt32 timeout = 50000;
            byte bCascade, bAnticollision;

            byte cmd_anticoll = (byte)0x93;
            byte[] data_3 = new byte[7];

	        byte[] cmd_3 = new byte[22];
	        byte[] uid = new byte[64];
	        int uidLen = 0;
        byte last_bit, tx_last_bits, SAK;
            RF_Flags flags;

            int cpt;
            byte TCK;

	        while (true)
	        {
                flags = RF_Flags.BufferStartRX |
                RF_Flags.NoRetransmission;
		        tx_last_bits = 0;
		        bAnticollision = 0;
		        last_bit = 0;

		        byte last_byte = 0;
		        Boolean first_bit_flips = false;

                while (true)
                {
                    //We perform anticollision for all PICCs in the field

                    timeout = 50000;
                    cmd_3[0] = cmd_anticoll;
                    // The second byte is the NVB: the upper nibble counts the bytes sent (SEL, NVB
                    // and the known UID bytes) and the lower nibble the extra bits of a partial
                    // byte. With 2 known bytes and 3 known bits it is 0x43.
                    cmd_3[1] = (byte)((2 + last_bit) << 4 | bAnticollision);
                    m_reader.Transceive(cmd_3,
                                        (UInt16)(2 + last_bit),
                                        tx_last_bits,
                                        flags, data_3,
                                        last_bit,
                                        out UInt16 nbBytesReceived, out bAnticollision, out rxStatus,
                                        timeout, 0, out unused);
                    bCascade = (byte) nbBytesReceived;

                    // No usable answer: the serial number is left empty
                    if ((rxStatus & RF_RxStatus.Collision) != RF_RxStatus.Collision && rxStatus != RF_RxStatus.Ok)
                    {
                        return;
                    }

                    // The answer has to fit in the remaining part of the UID CLn buffer
                    if (nbBytesReceived > data_3.Length - last_bit)
                    {
                        return;
                    }

                    if (first_bit_flips && bAnticollision > 0)
                    {
                        // This runs only after a collision round and when the answer ends in a
                        // partial byte. It realigns the new bits before they are merged with
                        // last_byte.
                        PartialRxBitReverseShift(bCascade, bAnticollision, data_3, last_bit);
                    }
                    // The bits already known from the previous collision round are ORed back into
                    // the first byte of the new answer.
                    data_3[last_bit] |= last_byte;

                    //Collision detected is normal as there were multiple PICCs. Resend command with the known part of the UID. Data collected are kept in data_3.
                    if ((rxStatus & RF_RxStatus.Collision) == RF_RxStatus.Collision)
                    {
                        Array.Copy(data_3, last_bit, cmd_3, 2 + last_bit, bCascade);
			            if (bAnticollision > 0)
			            {
				            if (bCascade == 0)
				            {
					            return;
				            }
				            // A partial byte is not counted as complete. It stays in last_byte and
				            // is finished by the next round.
				            bCascade--;
			            }
                        if (last_bit + bCascade >= data_3.Length)
                        {
                            return;
                        }
                        last_bit += bCascade;
                        last_byte = data_3[last_bit];

                        if (bAnticollision == 0)
                        {
                            tx_last_bits = 0;
                        }
                        else
                        {
                            // Subtraction binds before the shift, so this is ((8 - bAnticollision)
                            // << 4) | bAnticollision. With 3 valid bits it gives 0x53.
                            tx_last_bits = (byte)(8 - bAnticollision << 4 | bAnticollision);
                        }

                        first_bit_flips = true;
                        continue; //Collision detected
                    }
                    break;
		        }
                last_bit += bCascade;
                tx_last_bits = 0;
                // Fewer than 5 bytes means no full UID CLn with BCC. The loop stops, and the UID
                // gathered so far is still written below.
                if (last_bit < 5)
                {
                    break;
                }
                TCK = 0;
                // The BCC is the XOR of the four bytes before it. A mismatch ends discovery with
                // the UID gathered so far.
                for (cpt = last_bit - 5; cpt < last_bit - 1; cpt++)
                {
                    TCK ^= data_3[cpt];
                }
                if (TCK != data_3[last_bit - 1])
                {
                    break;
                }
                if (uidLen + last_bit > uid.Length)
                {
                    break;
                }
                // 0x88 is the cascade tag, so only 3 UID bytes follow it at this level. For a
                // 7-byte UID, CL1 gives 3 bytes and CL2 gives 4, for 7 in total.
                if (data_3[0] == 0x88)
                {
                    Array.Copy(data_3, 1, uid, uidLen, last_bit - 2);
                    uidLen = uidLen + last_bit - 2;
                }
                else
                {
                    Array.Copy(data_3, 0, uid, uidLen, last_bit - 1);
                    uidLen = uidLen + last_bit - 1;
                }

                flags = RF_Flags.NeverDropRF |
                RF_Flags.BufferStartRX |
                RF_Flags.CRCOff |
                RF_Flags.NoRetransmission;

                timeout = 50000;
                cmd_3[0] = cmd_anticoll;
                // NVB 0x70 means seven whole bytes: SEL, NVB, four UID CLn bytes and the BCC. This
                // turns the anticollision frame into a SELECT.
                cmd_3[1] = 0x70;
                Array.Copy(data_3, 0, cmd_3, 2, last_bit);

                byte[] buf3 = new byte[100];

                m_reader.Transceive(cmd_3,
                                    (UInt16)(2 + last_bit),
                                    tx_last_bits,
                                    flags,
                                    buf3,
                                    out UInt16 nbReceived, out byte lastBitReceived, out rxStatus,
                                    timeout, 0, out unused);
                if (rxStatus != RF_RxStatus.Ok)
                {
                    break;
                }
                SAK = buf3[0];
                pInfo.SAK = SAK;

                // not complet (see SAK)
                if ((SAK & 0x04) == 0x04)
                {
                    cmd_anticoll += 2;
                    continue;
                }
	            else if ((SAK & 0x20) == 0x20 && !stopAtLevel3) // UID complete, PICC compliant with ISO14443-4
	            {
		            // RATS with parameter 0x80 asks for FSDI 8 and CID 0.
		            byte[] cmd2 = Util.HexStringToByteArray("E080");

		            byte[] buf = new Byte[100];
		            m_reader.Transceive(cmd2,
                                    (UInt16)cmd2.Length,
                                    0,
                                    flags, buf,
                                    out nbReceived, out lastBitReceived, out rxStatus,
                                    timeout, 0, out unused);

		            // We have to reorder RF/PC/SC ATS in a T=CL format
                    if (nbReceived > 1 && nbReceived <= buf.Length)
                    {
                        // The first byte of the answer is TL, the length byte, and it is dropped.
                        // This is why the ATR conversion below starts at T0, and why at least 2
                        // received bytes are required.
                        pInfo.ATS = QuaroFen.Util.ByteArrayToHexString(buf, 1, nbReceived - 1);

                        pInfo.PcscAtr = QuaroFen.Util.ByteArrayToHexString(GetPCSCATRForTypeA(Util.HexStringToByteArray(pInfo.ATS)));
                    }
	            }
                break;
	        }
            // This is reached after every break, so levels completed before a failure still set
            // the serial number.
            pInfo.SerialNumber = QuaroFen.Util.ByteArrayToHexString(uid, 0, uidLen);
        }

        /// <summary>
        /// Shifts bits of PICC response to the right according to the number of significant bits received.
        /// </summary>
        /// <param name="bytes">Number of received bytes.</param>
        /// <param name="last_bits">Number of last bits received.</param>
        /// <param name="data">Data to shift.</param>
        /// <param name="offset">Previous number of received bytes.</param>
        protected void PartialRxBitReverseShift(byte bytes, byte last_bits, byte[] data, byte offset)
        {
            byte len;
            // last_bits must be 1 to 7, which the caller ensures. offset + bytes must stay within
            // data.
            byte mask = (byte)(0xFF << (8 - last_bits));
            for (len = bytes; len > 0; len--)
            {
                // Each byte moves up by 8 - last_bits and takes the top bits of the byte below it.
                // With last_bits 3, each byte moves 5 bits and takes the upper 5 bits of the
                // previous byte.
                data[len - 1 + offset] <<= (8 - last_bits);
                if (len > 1)
                {
                    data[len - 1 + offset] |= (byte)(data[len - 2 + offset] >> last_bits);
                }
            }
            // After the loop len is 0, so this masks the first byte at offset and keeps only its
            // top last_bits bits.
            data[len + offset] &= mask;
        }

        /// <summary>
        /// Deselect PICC
        /// </summary>
        /// <param name="p">PICC info</param>
        protected void SendDeselect(PICCInfo p)
        {
            RF_RxStatus rxStatus;
            UInt32 unused;
            UInt32 timeout = 0;

            int retry = 1;
            // The loop runs twice, with retry at 1 and then 0, before throwing.
            while (retry-- >= 0)
            {
                byte[] SelectDeselect = new Byte[2];

                SelectDeselect[0] = 0xC2;
                ushort lenData = 1;

                // We have to add NAD if selected with RATS
                if (String.IsNullOrEmpty(p.ATS) == false)
                {
                    // Setting 0x08 in the PCB announces one extra byte, sent here as 0x00. It is
                    // added only when RATS was answered.
                    SelectDeselect[0] |= 0x08;
                    SelectDeselect[1] = 0x00; /* NAD */
                    lenData++;
                }

                var tempBuffer = new Byte[100];

                timeout = 4833;

                RF_Flags flags = RF_Flags.BufferStartRX |
                RF_Flags.NoRetransmission |
                RF_Flags.CRCOff |
                RF_Flags.NeverDropRF;

                m_reader.Transceive(SelectDeselect,
                                    lenData, 0,
                                    flags, tempBuffer,
                                    out UInt16 nbBytesReceived, out byte lastBitsReceived, out rxStatus,
                                    timeout, 0, out unused);

                // Success requires a clean status and an answer the same length as the request.
                if (((rxStatus == 0)) && (nbBytesReceived == lenData))
                {
                    return; // Good for success
                }
            }
            throw new Exception("Failed at sending Deselect");
        }

        /// <summary>
        /// Sends a HaltA command.
        /// </summary>
        /// <param name="p">PICC info</param>
        protected void SendHaltA(PICCInfo p)
        {
            RF_RxStatus rxStatus;
            UInt32 unused;
            UInt32 timeout;

            // HLTA command
            byte[] command = Util.HexStringToByteArray("5000");
            byte[] response = new Byte[100];

            timeout = 1000;

            RF_Flags flags = RF_Flags.BufferStartRX |
                RF_Flags.NoRetransmission |
                RF_Flags.CRCOff;

            // No answer is expected to HLTA, so the result is ignored.
            m_reader.Transceive(command,
                                (UInt16) command.Length,
                                0,
                                flags, response,
                                out UInt16 nbBytesReceived, out byte lastBitsReceived, out rxStatus,
                                timeout, 0, out unused);
        }

		/// <summary>
		/// Getter/Setter for m_stopAtLevel3.
		/// </summary>
		public bool StopAtLevel3 {
			get => m_stopAtLevel3;
			set => m_stopAtLevel3 = value;
		}

		/// <summary>
		/// Property that gives acces to protocol used by the Finder.
		/// </summary>
		public RF_Protocol Protocol => RF_Protocol.TypeA;

        /// <summary>
        /// Returns a list of all the type A cards in field
        /// </summary>
        /// <param name="piccInfo">List where PICCinfo found will be stored.</param>
        public void Find(List<PICCInfo> piccInfo)
        {
            Find(piccInfo, true);
        }

        /// <summary>
        /// Returns a list of all the type A cards in field
        /// </summary>
        /// <param name="piccInfo">List where PICCinfo found will be stored.</param>
        /// <param name="restartField">tells if the field should be restarted before searching.</param>
        public void Find(List<PICCInfo> piccInfo, bool restartField)
        {
            // Dropping the field returns halted cards to idle, so they answer ReqA again.
            if (restartField)
            {
                // Stop field by setting no protocol
                m_reader.SetProtocol(RF_Protocol.None);
            }
            m_reader.SetProtocol(RF_Protocol.TypeA);

            m_reader.SetSpeed(RF_Speed.rfSpeed_106kHz, RF_Speed.rfSpeed_106kHz, false);

            // Wait for the field to fully come up
            System.Threading.Thread.Sleep(5);

            while (true)
            {
                PICCInfo pInfo = new PICCInfo
                {
                    Protocol = RF_Protocol.TypeA
                };
                // Each found card is halted or deselected below, so it no longer answers ReqA.
                // This makes the next ReqA reach another card. The loop ends when nothing answers.
                if (!SendReqA(pInfo))
                {
                    break;
                }
                PerformAntiCollision(pInfo, m_stopAtLevel3);

                // No card is recorded or halted, and the next ReqA is sent.
                if (string.IsNullOrEmpty(pInfo.SerialNumber))
                {
                    continue;
                }
                if (m_stopAtLevel3)
                {
                    pInfo.Protocol = RF_Protocol.TypeACL1;
                }
                piccInfo.Add(pInfo);
                if (String.IsNullOrEmpty(pInfo.ATS))
                {
                    // If the card is not ATS compliant doesn't support Deselect. So use HLTA to perform a halt
                    SendHaltA(pInfo);
                }
                else
                {
                    // Use Deselect for SAM(s) and smart card(s)
                    SendDeselect(pInfo);
                }
            }
        }

        /// <summary>
        /// Selects a specific PICC.
        /// </summary>
        /// <param name="piccInfo">PICC information, must at least contain the UID</param>
        /// <returns>True if selection succeeded</returns>
        public bool Select(PICCInfo piccInfo)
        {
            return Select(piccInfo, false);
        }

        /// <summary>
        /// Selects a specific PICC.
        /// </summary>
        /// <param name="piccInfo">PICC information, must at least contain the UID</param>
        /// <param name="useWUPA">Use WUPA (not all tags select with wupa)</param>
        /// <returns>True if selection succeeded</returns>
        public bool Select(PICCInfo piccInfo, bool useWUPA)
        {
            if (useWUPA)
            {
                if (!WakeUpAll())
                {
                    return false;
                }
            }
            else
            {
                // Stop field by setting no protocol
                m_reader.SetProtocol(RF_Protocol.None);
                m_reader.SetProtocol(RF_Protocol.TypeA);
                m_reader.SetSpeed(RF_Speed.rfSpeed_106kHz, RF_Speed.rfSpeed_106kHz, false);

                // Wait for the field to fully come up
                System.Threading.Thread.Sleep(5);
            }

            bool firstPass = true;
            while (true)
            {
                PICCInfo pInfo = new PICCInfo
                {
                    Protocol = RF_Protocol.TypeA
                };
                // With WUPA the first pass uses the WUPA sent above and goes straight to
                // anticollision. Later passes send ReqA.
                if (!useWUPA || !firstPass)
                {
                    if (!SendReqA(pInfo))
                    {
                        break;
                    }
                }
                firstPass = false;
                // pInfo was just created with TypeA, so this argument is always false and level 4
                // is always attempted here.
                PerformAntiCollision(pInfo, pInfo.Protocol == RF_Protocol.TypeACL1);

                if (string.IsNullOrEmpty(pInfo.SerialNumber))
                {
                    continue;
                }

                // Found card
                if (pInfo.SerialNumber.Equals(piccInfo.SerialNumber))
                {
                    // The matching card is left selected, with no HLTA or Deselect.
                    return true;
                }

                // both UIDs are randoms, we consider them equal if SAK is the same
                // ex : on Galaxy Nexus the first UID is 08000000 next time it's 08000001
                if (IsRandomUID(pInfo.SerialNumber) && IsRandomUID(piccInfo.SerialNumber) && (
                        pInfo.SAK == piccInfo.SAK
                    )
                )
                {
                    return true;
                }

                if (String.IsNullOrEmpty(pInfo.ATS))
                {
                    // If the card is not ATS compliant doesn't support Deselect. So use HLTA to perform a halt
                    SendHaltA(pInfo);
                }
                else
                {
                    // Use Deselect for SAM(s) and smart card(s)
                    SendDeselect(pInfo);
                }
            }
            return false;
        }

        /// <summary>
        /// Return true if UID is formatted in a random UID format
        /// </summary>
        /// <param name="serialNumber">TypeA serial number</param>
        public static Boolean IsRandomUID(string serialNumber)
        {
            QuaroFen.Guard.NullArgument(serialNumber, nameof(serialNumber));

            // Only 8 hex characters, meaning a 4-byte UID, can qualify. Null is rejected by the
            // guard.
            return (serialNumber.Length == 8 && (serialNumber.StartsWith("08") || serialNumber.StartsWith("40")));
        }

        /// <summary>
        /// Return true if UID is formatted in a random UID format
        /// </summary>
        /// <param name="serialNumber">TypeA serial number</param>
        public static Boolean IsARandomId(byte[] serialNumber)
        {
            QuaroFen.Guard.NullArgument(serialNumber, nameof(serialNumber));

            return ISO14443_AFinder.IsRandomUID(QuaroFen.Util.ByteArrayToHexString(serialNumber));
        }

		/// <summary>
		/// Sends ReqA command and performs anticollision to find a type A PICC in field and wraps the information gathered in return.
		/// </summary>
		/// <returns>A filled PICC info instance.</returns>
		public PICCInfo RunAnticollision()
        {
            PICCInfo piccInfo = new PICCInfo
            {
                Protocol = RF_Protocol.TypeA
            };

            // Find card
            if (!SendReqA(piccInfo))
            {
                // No ATQA means no card and null. Otherwise the info is returned even with an
                // empty serial number, and the card is not halted.
                return null;
            }
            PerformAntiCollision(piccInfo, m_stopAtLevel3);
            if (m_stopAtLevel3)
            {
                piccInfo.Protocol = RF_Protocol.TypeACL1;
            }
            return piccInfo;
        }
    }
}
