/*
 * Discovers cards over the reader's BPICO protocol through repeated rounds of exchanges on one
 * RF_IReader. Each round sends an opening command, then probes until a reply passes a CRC-16
 * check. It strips the two CRC bytes from that reply to get an anticollision serial and selects
 * the card with it. Find appends each selected card to the caller's list and halts it before the
 * next round, and stops when a probe gets no reply. RunAnticollision returns only the first card
 * it selects. Find sets the protocol and speed before its rounds; RunAnticollision does not.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;

using log4net;

using QuaroFen.Smartcard.PCSC;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Cryptography;

namespace QuaroFen.Smartcard.Discovery
{
    /// <summary>
    /// Anticollision algorithm for ISO14443 Type B
    /// </summary>
    public class PICOISO1443_BFinder : IPICCFinder
    {
        /// <summary>
        /// The reader passed to the constructor; every command helper below sends through it.
        /// </summary>
        protected RF_IReader m_reader;
        public PICOISO1443_BFinder(RF_IReader reader)
        {
            m_reader = reader;
        }
        public RF_Protocol Protocol
        {
            get { return RF_Protocol.BPICO; }
        }
        public void Find(List<PICCInfo> piccInfo)
        {
            // Switching to NONE first means BPICO is always set starting from the same protocol,
            // whatever was active before.
            m_reader.SetProtocol(RF_Protocol.NONE);
            m_reader.SetProtocol(RF_Protocol.BPICO);
            m_reader.SetSpeed(RF_Speed.SPEED_212, RF_Speed.SPEED_212, true);
            // This loop only ends through the return below, which is reached when a probe gets no
            // bytes and no collision. Each selected card is halted so that the next
            // round can answer with a different card.
            while (true)
            {
                ActAll();

                bool receivedValidUid = false;
                string actResp;
                // A collision with zero bits gives an empty hex string, which fails VerifyCrc's
                // length check, so the loop just probes again.
                do
                {
                    Act();
                    ushort numRxBits;
                    byte[] actRespBytes = new byte[12];
                    RF_RxStatus rxStatus = Identify(out numRxBits, actRespBytes);
                    // Zero bits without a collision means no card answered, so discovery stops with
                    // whatever was collected so far.
                    if ((numRxBits == 0) && ((rxStatus & RF_RxStatus.RX_COLLISION) != RF_RxStatus.RX_COLLISION))
                    {
                        return;
                    }
                    // numRxBits is used as a byte count here, so a 12-byte reply gives 24 hex
                    // characters, the last 4 being the CRC.
                    actResp = Util.ByteArrayToHexString(actRespBytes, 0, numRxBits);
                    receivedValidUid = VerifyCrc(actResp);
                } while (receivedValidUid == false);

                string uid;
                // Drops the last four hex characters, which are the two CRC bytes; a 24-character
                // reply leaves a 20-character serial.
                string antiCollisionSerialNumber = actResp.Substring(0, actResp.Length - 4);
                // When select fails the card is not halted, so the next round starts again from
                // ActAll and the same card may answer again.
                bool success = Select(antiCollisionSerialNumber, out uid);
                if (success)
                {
                    PICCInfo piccInfo1 = new PICCInfo();
                    piccInfo1.Protocol = RF_Protocol.BPICO;
                    piccInfo1.SerialNumber = uid;
                    piccInfo.Add(piccInfo1);
                    // short range protocol - request deselect
                    Halt();
                }
            }
        }
        /// <summary>
        /// Treats the last four hex characters as the CRC-16, computed with the seed below, of
        /// everything before them. Fewer than six characters (one data byte plus the CRC) count as
        /// invalid. The exact string comparison needs Crc16.Compute and Util to use the same hex
        /// format.
        /// </summary>
        bool VerifyCrc(string response)
        {
            if (response.Length < 6)
            {
                return false;
            }
            string crc = Crc16.Compute((ushort)0xE012, response.Substring(0, response.Length - 4));
            return crc == response.Substring(response.Length - 4);
        }
        /// <summary>
        /// Sends a one-byte command that opens each round; the reply, count and status are
        /// discarded.
        /// </summary>
        protected void ActAll()
        {
            RF_RxStatus rxStatus;
            ushort numRxBits;
            byte numRxFull;
            uint waitTime = 0;
            uint timeout;
            byte[] txBuffer = new byte[] { 0x0A };
            byte[] rxBuffer = new byte[10];
            RF_Flags flags = RF_Flags.NONE;
            m_reader.Transceive(txBuffer, (ushort)(txBuffer.Length), 0x00, flags, rxBuffer, out numRxBits, out numRxFull, out rxStatus, 360U, waitTime, out timeout);
        }
        /// <summary>
        /// Sends a one-byte probe and copies the received bytes into output. The count goes out
        /// through numRxBytes, and the status is returned so callers can tell silence apart from a
        /// collision.
        /// </summary>
        protected RF_RxStatus Identify(out ushort numRxBytes, byte[] output)
        {
            RF_RxStatus rxStatus;
            byte numRxFull;
            uint waitTime = 0;
            uint timeout;
            byte[] txBuffer = new byte[] { 0x0C };
            byte[] rxBuffer = new byte[10];
            RF_Flags flags = RF_Flags.NONE;
            m_reader.Transceive(txBuffer, (ushort)(txBuffer.Length), 0x00, flags, rxBuffer, out numRxBytes, out numRxFull, out rxStatus, 360U, waitTime, out timeout);
            Array.Copy(rxBuffer, output, numRxBytes);
            return rxStatus;
        }
        /// <summary>
        /// Sends a one-byte command before each Identify probe; its reply is discarded.
        /// </summary>
        protected void Act()
        {
            RF_RxStatus rxStatus;
            ushort numRxBits;
            byte numRxFull;
            uint waitTime = 0;
            uint timeout;
            byte[] txBuffer = new byte[] { 0x8E };
            byte[] rxBuffer = new byte[10];
            RF_Flags flags = RF_Flags.NONE;
            m_reader.Transceive(txBuffer, (ushort)(txBuffer.Length), 0x00, flags, rxBuffer, out numRxBits, out numRxFull, out rxStatus, 360U, waitTime, out timeout);
        }
        /// <summary>
        /// Sends the fixed prefix followed by the serial's bytes. A reply that passes VerifyCrc
        /// gives the uid, which is the reply without its CRC; otherwise uid stays empty and the
        /// method returns false.
        /// </summary>
        protected bool Select(string antiCollisionSerialNumber, out string uid)
        {
            RF_RxStatus rxStatus;
            ushort numRxBits;
            byte numRxFull;
            uint waitTime = 0;
            uint timeout;
            byte[] txBuffer = Util.HexStringToByteArray("8EE300" + antiCollisionSerialNumber);
            byte[] rxBuffer = new byte[100];
            RF_Flags flags = RF_Flags.NONE;
            m_reader.Transceive(txBuffer, (ushort)(txBuffer.Length), 0x00, flags, rxBuffer, out numRxBits, out numRxFull, out rxStatus, 360U, waitTime, out timeout);
            string receivString = Util.ByteArrayToHexString(rxBuffer, 0, numRxBits);
            bool valid = VerifyCrc(receivString);
            uid = string.Empty;
            if (valid)
            {
                uid = receivString.Substring(0, receivString.Length - 4);
            }
            return valid;
        }
        /// <summary>
        /// Sends a one-byte command and ignores the reply; Find calls it only after a successful
        /// select.
        /// </summary>
        protected void Halt()
        {
            RF_RxStatus rxStatus;
            ushort numRxBits;
            byte numRxFull;
            uint waitTime = 0;
            uint timeout;
            byte[] txBuffer = new byte[] { 0x00 };
            byte[] rxBuffer = new byte[10];
            RF_Flags flags = RF_Flags.NONE;
            m_reader.Transceive(txBuffer, (ushort)(txBuffer.Length), 0x00, flags, rxBuffer, out numRxBits, out numRxFull, out rxStatus, 360U, waitTime, out timeout);
        }
        /// <summary>
        /// Returns true only when the select reply passes the CRC and its uid equals the stored
        /// SerialNumber exactly, because that stored value is sent as the anticollision serial.
        /// </summary>
        public bool Select(PICCInfo piccInfo)
        {
            string uid;
            bool success = Select(piccInfo.SerialNumber, out uid);
            if (!success)
            {
                return false;
            }
            if (uid != piccInfo.SerialNumber)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Runs rounds like Find, but returns the first card that selects, or null once a probe
        /// gets no reply. A failed select restarts the round from ActAll. The selected card is not
        /// halted.
        /// </summary>
        public PICCInfo RunAnticollision()
        {
            bool success;
            string uid;
            do
            {
                ActAll();
                bool receivedValidUid = false;
                string actResp;
                do
                {
                    Act();
                    ushort numRxBits;
                    byte[] actRespBytes = new byte[12];
                    RF_RxStatus rxStatus = Identify(out numRxBits, actRespBytes);
                    if ((numRxBits == 0) && ((rxStatus & RF_RxStatus.RX_COLLISION) != RF_RxStatus.RX_COLLISION))
                    {
                        return null;
                    }
                    actResp = Util.ByteArrayToHexString(actRespBytes, 0, numRxBits);
                    receivedValidUid = VerifyCrc(actResp);
                } while (receivedValidUid == false);
                string antiCollisionSerialNumber = actResp.Substring(0, actResp.Length - 4);
                success = Select(antiCollisionSerialNumber, out uid);
            } while (success == false);
            PICCInfo piccInfo1 = new PICCInfo();
            piccInfo1.Protocol = RF_Protocol.BPICO;
            piccInfo1.SerialNumber = uid;
            return piccInfo1;
        }
    }
}
