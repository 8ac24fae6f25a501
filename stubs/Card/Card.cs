// Stand-in for a card (a device): a card in a reader's field, a SAM, or an OK5x27 reader with a
// card on it. It answers from its settings file (JSON): "apdus" maps a command APDU to its reply
// (data, then the status word), through ITransmit and the OK5x27 connector; "frames" maps an RF
// frame to the card's answer, through RF_IReader. A frame it does not hold gets no answer (a
// time-out); an APDU it does not hold gets "otherwise" (by default 6D00, instruction not supported).
// As a SAM whose settings file gives it master keys ("keys": key reference to key, hex), it plays
// the SAM's side of the secure channel (SamChannel.cs): the commands sent over the channel are
// looked up in "apdus" as the plain APDUs they carry, and their replies go back over the channel.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using QuaroFen;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Reader.OK5x27;

namespace Card
{
    public class CardStandIn : ITransmit, IOK5x27Connector, RF_IReader
    {
        private readonly Dictionary<string, string> apdus = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> frames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly string otherwise = "6D00";
        private readonly SamChannel sam;

        public CardStandIn(string settingsFile)
        {
            var settings = JsonConvert.DeserializeObject<Settings>(File.ReadAllText(settingsFile));
            foreach (var apdu in settings.Apdus ?? new Dictionary<string, string>())
                apdus.Add(apdu.Key, apdu.Value);
            foreach (var frame in settings.Frames ?? new Dictionary<string, string>())
                frames.Add(frame.Key, frame.Value);
            otherwise = settings.Otherwise ?? otherwise;
            if (settings.Keys != null && settings.Keys.Count > 0)
                sam = new SamChannel(settings.Keys, Answer, otherwise);
        }

        /// <summary>Returns the status word; output gets the data before it.</summary>
        public string Transmit(string input, out string output)
        {
            string reply = sam != null ? sam.Transmit(input) : Answer(input);
            output = reply.Substring(0, reply.Length - 4);
            return reply.Substring(reply.Length - 4);
        }

        private string Answer(string input)
        {
            string reply;
            return apdus.TryGetValue(input, out reply) ? reply : otherwise;
        }

        public string Transmit(string input)
        {
            string output;
            return Transmit(input, out output);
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
            string answer;
            numRxBits = 0;
            rxFrameTime = 0;
            numRxBytes = 0;
            rxStatus = RF_RxStatus.TIMEOUT;
            // A short frame (7 bits, such as REQA) counts as one byte.
            string frame = Util.ByteArrayToHexString(txData, 0, numTxBytes + ((numRxTxBits & 0x07) != 0 && numTxBytes == 0 ? 1 : 0));
            if (frames.TryGetValue(frame, out answer))
            {
                byte[] bytes = Util.HexStringToByteArray(answer);
                Array.Copy(bytes, 0, rxData, rxOffset, bytes.Length);
                numRxBytes = (ushort)bytes.Length;
                rxStatus = RF_RxStatus.OK;
            }
        }

        public RxData Transceive(TxData txData, int maxRxSize)
        {
            RxData rx = new RxData(maxRxSize);
            ushort numBytes;
            byte numBits;
            RF_RxStatus status;
            uint frameTime;
            Transceive(txData.Data, txData.NumBytes, txData.NumBits, txData.Flags, rx.Data, out numBytes, out numBits, out status, txData.Timeout, txData.GuardTime, out frameTime);
            rx.NumBytes = numBytes;
            rx.Status = status;
            return rx;
        }

        public void Dispose()
        {
        }

        private class Settings
        {
            public Dictionary<string, string> Apdus { get; set; }
            public Dictionary<string, string> Frames { get; set; }
            public string Otherwise { get; set; }
            public Dictionary<string, string> Keys { get; set; }
        }
    }
}
