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
    public class PICO15693Finder : IPICCFinder
    {
        protected RF_IReader m_reader;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="reader"></param>
        public PICO15693Finder(RF_IReader reader)
        {
            m_reader = reader;
        }


        private bool ValidPicoCrc(string antiCollSerNum)
        {
            // At least six hex characters are needed: one byte of data plus the four-character
            // CRC.
            if (antiCollSerNum.Length < 6)
            {
                return false;
            }

            // The last four hex characters are the CRC over the rest; the comparison is a string
            // match, so case must agree with Crc16's output.
            string crc = Crc16.Compute(0xe012, antiCollSerNum.Substring(0, antiCollSerNum.Length - 4));

            return (crc == antiCollSerNum.Substring(antiCollSerNum.Length - 4));
        }


        protected void ActAll()
        {
            RF_RxStatus rfRxStatus;
            ushort numRxBytes;
            byte numRxBits;
            uint cardError = 0;
            uint cardErrorMsk;

            // Allocate a structure which will be the command to send to the PICC
            byte[] txBuffer = { 0x0a };
            byte[] rxBuffer = new byte[10];

            const uint SEND_RECV_TIMEOUT = 360;

            RF_Flags rfFlags = 0;

            m_reader.Transceive(txBuffer, (ushort)txBuffer.Length, 0, rfFlags,
                                        rxBuffer, out numRxBytes, out numRxBits, out rfRxStatus,
                                        SEND_RECV_TIMEOUT,
                                        cardError,
                                        out cardErrorMsk);

        }


        // Perform an identify
        protected RF_RxStatus Identify(out ushort numRxBytes, byte[] output)
        {
            RF_RxStatus rxStatus;
            byte numRxBits;
            uint cardError = 0;
            uint cardErrorMsk;

            const ushort txFrameLen = 1;
            const uint SEND_RECV_TIMEOUT = 360;

            // Allocate a structure which will be the command to send to the PICC
            byte[] txPkt = new byte[txFrameLen];
            txPkt[0] = 0x0c;

            byte[] rxPkt = new byte[10];

            RF_Flags rfFlags = 0;

            m_reader.Transceive(txPkt, (ushort)txPkt.Length, 0, rfFlags,
                                        rxPkt, out numRxBytes, out numRxBits, out rxStatus,
                                        SEND_RECV_TIMEOUT,
                                        cardError,
                                        out cardErrorMsk);

            // Copy the received info to the output data
            Array.Copy(rxPkt, output, numRxBytes);

            return rxStatus;
        }


        protected void Act()
        {
            RF_RxStatus rfRxStatus;
            ushort numRxBytes;
            byte numRxBits;
            uint cardError = 0;
            uint cardErrorMsk;

            // Allocate a structure which will be the command to send to the PICC
            byte[] txBuffer = { 0x8e };
            byte[] rxBuffer = new byte[10];

            const uint SEND_RECV_TIMEOUT = 360;

            RF_Flags rfFlags = 0;

            // ACT command is fire and forget
            m_reader.Transceive(txBuffer, (ushort)txBuffer.Length, 0, rfFlags,
                                        rxBuffer, out numRxBytes, out numRxBits, out rfRxStatus,
                                        SEND_RECV_TIMEOUT,
                                        cardError,
                                        out cardErrorMsk);
        }


        protected bool Select(string antiCollisionSerialNumber, out string uid)
        {
            RF_RxStatus rfRxStatus;
            ushort numRxBytes;
            byte numRxBits;
            uint cardError = 0;
            uint cardErrorMsk;

            // The select frame is command byte 0x52 followed by the anticollision serial number
            // without its CRC.
            byte[] txBuffer = QuaroFen.Util.HexStringToByteArray("52" + antiCollisionSerialNumber);
            byte[] rxBuffer = new byte[100];

            const uint SEND_RECV_TIMEOUT = 360;

            RF_Flags rfFlags = 0;

            m_reader.Transceive(txBuffer, (ushort)txBuffer.Length, 0, rfFlags,
                                        rxBuffer, out numRxBytes, out numRxBits, out rfRxStatus,
                                        SEND_RECV_TIMEOUT,
                                        cardError,
                                        out cardErrorMsk);

            string rxAntiCollisionSerialNumber = QuaroFen.Util.ByteArrayToHexString(rxBuffer, 0, (int)numRxBytes);      // Can include CRC
            bool bValidPCRC = ValidPicoCrc(rxAntiCollisionSerialNumber);     // Test the PICO CRC if included

            uid = string.Empty;
            if (bValidPCRC)
            {
                // We don't return the CRC as part of the ID
                uid = rxAntiCollisionSerialNumber.Substring(0, rxAntiCollisionSerialNumber.Length - 4);
            }

            return bValidPCRC;
        }


        // Remove selected PICC from field
        protected void Halt()
        {
            RF_RxStatus rfRxStatus;
            ushort numRxBytes;
            byte numRxBits;
            uint cardError = 0;
            uint cardErrorMsk;

            // Allocate a structure which will be the command to send to the PICC
            byte[] txBuffer = { 0x00 };
            byte[] rxBuffer = new byte[10];

            const uint SEND_RECV_TIMEOUT = 360;

            RF_Flags rfFlags = 0;

            // Halt command is fire and forget
            m_reader.Transceive(txBuffer, (ushort)txBuffer.Length, 0, rfFlags,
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
                return RF_Protocol.ISO15693_PICO;
            }
        }

        /// <summary>
        /// Find PICO15693 PICCs
        /// </summary>
        /// <param name="piccInfo">any found PICCs are added to this list</param>
        public void Find(List<PICCInfo> piccInfo)
        {
            
            // PICO bits
            m_reader.SetProtocol(RF_Protocol.NONE); // Need to set the protocol first
            m_reader.SetProtocol(RF_Protocol.ISO15693_PICO);
            m_reader.SetSpeed(RF_Speed.BR_26, RF_Speed.BR_26, true);

            // Perform an anticollision, select and halt loop until no more PICCs found
            while (true)
            {
                // Every pass re-activates all cards; halted cards are expected to stay out so each
                // pass finds a new one.
                ActAll();

                // Carry out the identify
                string piccSN;
                // Identify replies that fail the CRC are treated as collisions and the ACT and
                // identify are repeated.
                do
                {
                    // Send ACT/
                    Act();

                    // Carry out the identify
                    ushort respLen;
                    byte[] output = new byte[12];
                    RF_RxStatus rfRxStatus = Identify(out respLen, output);
                    // Zero bytes with no collision flag means no card answered, which ends Find.
                    if (respLen == 0 && ((rfRxStatus & RF_RxStatus.RX_COLLISION) != RF_RxStatus.RX_COLLISION))
                    {
                        // No cards responded to the ACALL or ID commands
                        return;
                    }

                    piccSN = QuaroFen.Util.ByteArrayToHexString(output, 0, (int)respLen);

                } while (!ValidPicoCrc(piccSN));

                string uid;
                bool selected = Select(piccSN.Substring(0, piccSN.Length - 4), out uid);
                // A failed select just restarts the outer loop, so a card that never selects keeps
                // the loop running.
                if (selected)
                {
                    PICCInfo p = new PICCInfo();
                    p.Protocol = RF_Protocol.ISO15693_PICO;
                    p.SerialNumber = uid;
                    piccInfo.Add(p);

                    // Finished with this card - need to remove from field
                    Halt();
                }
            }
        }


        /// <summary>
        /// Select a PICC
        /// </summary>
        /// <param name="piccInfo"></param>
        /// <returns>true if the selection was successful</returns>
        public bool Select(PICCInfo piccInfo)
        {
            string fullSerialNumber;
            if (!Select(piccInfo.SerialNumber, out fullSerialNumber))
            {
                // No response
                return false;
            }

            // Compare response - is the right card selected?
            if (fullSerialNumber != piccInfo.SerialNumber)
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Starts the first part of the Type B anticollision/activation sequence and then does a single card select
        /// </summary>
        /// <returns>Returns null or the serial number of the found card</returns>
        public PICCInfo RunAnticollision()
        {
            // Perform an anticollision, select and halt loop until no more PICCs found
            // There are better ways to do this but let's recycle some code
            bool fValidPCRC;
            // Returns the first card that selects; a card that never selects keeps this loop
            // running.
            while (true)
            {
                ActAll();

                // Carry out the identify
                ushort numRxBytes;
                string piccSerialNumber;
                do
                {
                    // Send ACT/
                    Act();

                    // Now - identity
                    byte[] output = new byte[12];
                    RF_RxStatus rfRxStatus = Identify(out numRxBytes, output);
                    if (numRxBytes == 0 && ((rfRxStatus & RF_RxStatus.RX_COLLISION) != RF_RxStatus.RX_COLLISION))
                    {
                        // No PICCs
                        return null;
                    }

                    piccSerialNumber = QuaroFen.Util.ByteArrayToHexString(output, 0, (int)numRxBytes);
                    fValidPCRC = ValidPicoCrc(piccSerialNumber);
                } while (!fValidPCRC);

                string uid;
                bool selected = Select(piccSerialNumber.Substring(0, piccSerialNumber.Length - 4), out uid);
                if (selected)
                {
                    // Construct information and return in the output struct
                    PICCInfo p = new PICCInfo();
                    p.Protocol = RF_Protocol.ISO15693_PICO;
                    p.SerialNumber = uid;
                    return p;
                }
                // else try again in the loop
            }
        }
    }
}
