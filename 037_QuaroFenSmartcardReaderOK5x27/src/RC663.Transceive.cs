using System;
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
    public partial class RC663
    {
        /* Error-Register bits */
        private const byte RC663_BIT_IntegErr = 0x01;
        private const byte RC663_BIT_ProtErr = 0x02;
        private const byte RC663_BIT_CollDet = 0x04;
        private const byte RC663_BIT_MinFrameErr = 0x10;
        private const byte RC663_BIT_FIFOOvl = 0x20;

        /* RxColl-Register bits */
        private const byte RC663_BIT_CollPosValid = 0x80;
        private const byte RC663_MASK_CollPos = 0x7F;

        /* RxBitCtrl-Register: valid bits of the last received byte */
        private const byte RC663_MASK_RxLastBits = 0x07;

        public RxData Transceive(TxData txData, int maxRxSize)
        {
            RxData rxData = new RxData(maxRxSize);
            ushort numRxBytes;
            byte numRxBits;
            RF_RxStatus rxStatus;
            uint rxFrameTime;

            Transceive(txData.Data, txData.NumBytes, txData.NumBits, txData.Flags, rxData.Data, rxData.Offset, out numRxBytes, out numRxBits, out rxStatus, txData.Timeout, txData.GuardTime, out rxFrameTime);
            rxData.NumBytes = numRxBytes;
            rxData.NumBits = numRxBits;
            rxData.Status = rxStatus;
            rxData.FrameTime = rxFrameTime;
            return rxData;
        }

        /// <summary>
        /// Sends a frame with the Transceive command of the RC663 and reads the answer from the
        /// FIFO. timeOut is in microseconds. Bits 0-2 of numRxTxBits give the valid bits of a last,
        /// partial byte to send, which comes on top of numTxBytes; bits 4-6 the bit position at
        /// which the first received bit is stored. No answer within timeOut gives TIMEOUT.
        /// </summary>
        public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData, int rxOffset, out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime)
        {
            numRxBytes = 0;
            numRxBits = 0;
            rxFrameTime = 0;
            rxStatus = RF_RxStatus.OK;

            // Stop whatever runs and empty the FIFO.
            Dictionary<RC663Register, byte> registersToWrite = new Dictionary<RC663Register, byte>();
            registersToWrite.Add(RC663Register.Command, RC663_VALUE_CMDIdle);
            registersToWrite.Add(RC663Register.FIFOControl, RC663_BIT_FiFoSize_255 | RC663_BIT_FiFoFlush);
            WriteRegisters(registersToWrite);

            RegisterTimeout(timeOut);
            ApplyFrameSettings(flags, numRxTxBits);

            int frameLength = numTxBytes + ((numRxTxBits & RFCONTEXT_TX_BITS_MASK) > 0 ? 1 : 0);
            byte[] frame = new byte[frameLength];
            Array.Copy(txData, frame, frameLength);
            WriteFIFO(frame);

            // Clear the interrupt flags, then start the exchange.
            registersToWrite = new Dictionary<RC663Register, byte>();
            registersToWrite.Add(RC663Register.IRQ0, RC663_BITS_IRQ_SET_CLEAR_ALL);
            registersToWrite.Add(RC663Register.IRQ1, RC663_BITS_IRQ_SET_CLEAR_ALL);
            registersToWrite.Add(RC663Register.Command, RC663_VALUE_CMDTransceive);
            WriteRegisters(registersToWrite);

            // The exchange ends with a received frame, an error, or the timer set by
            // RegisterTimeout running out.
            byte irq0;
            byte irq1;
            do
            {
                irq0 = ReadRegister(RC663Register.IRQ0);
                irq1 = ReadRegister(RC663Register.IRQ1);
            }
            while ((irq0 & (RC663_BIT_RxIRQ | RC663_BIT_ErrIRQ)) == 0 && (irq1 & RC663_BIT_Timer1IRQ) == 0);

            registersToWrite = new Dictionary<RC663Register, byte>();
            registersToWrite.Add(RC663Register.Command, RC663_VALUE_CMDIdle);
            WriteRegisters(registersToWrite);

            if ((irq0 & (RC663_BIT_RxIRQ | RC663_BIT_ErrIRQ)) == 0)
            {
                rxStatus = RF_RxStatus.TIMEOUT;
                rxFrameTime = timeOut;
                return;
            }

            byte error = ReadRegister(RC663Register.Error);
            if ((error & RC663_BIT_CollDet) != 0)
                rxStatus |= RF_RxStatus.COLLISION;
            if ((error & RC663_BIT_IntegErr) != 0)
                rxStatus |= RF_RxStatus.CRC_ERROR;
            if ((error & (RC663_BIT_ProtErr | RC663_BIT_MinFrameErr)) != 0)
                rxStatus |= RF_RxStatus.FRAMING_ERROR;
            if ((error & RC663_BIT_FIFOOvl) != 0)
                rxStatus |= RF_RxStatus.FIFO_OVERRUN;

            byte length = ReadRegister(RC663Register.FIFOLength);
            if (length == 0)
                return;

            byte[] received = ReadFIFO(length);
            numRxBits = (byte)(ReadRegister(RC663Register.RxBitCtrl) & RC663_MASK_RxLastBits);
            int count = received.Length;

            if ((rxStatus & RF_RxStatus.COLLISION) != 0)
            {
                // Only the bits before the first collision are valid.
                byte rxColl = ReadRegister(RC663Register.RxColl);
                if ((rxColl & RC663_BIT_CollPosValid) != 0)
                {
                    int validBits = (rxColl & RC663_MASK_CollPos) + ((numRxTxBits & RFCONTEXT_RX_BITS_MASK) >> 4);
                    numRxBits = (byte)(validBits % 8);
                    count = Math.Min(count, validBits / 8 + (numRxBits > 0 ? 1 : 0));
                }
            }

            numRxBytes = (ushort)Math.Min(count, rxData.Length - rxOffset);
            Array.Copy(received, 0, rxData, rxOffset, numRxBytes);
        }
    }
}
