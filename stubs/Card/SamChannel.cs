// The SAM's side of the AES secure channel that 026's ElbetoSecureChannelClient opens, played by
// the card stand-in when its settings file gives the SAM master keys ("keys": key reference to
// key, hex). Every message comes as the APDU 80 20 00 00 Lc <message> 00; a message is a 6-byte
// header (from, to, replyTo, priority, timeout, channel id) and a BER payload (015's Payload).
// - InitAuth naming a key reference the SAM holds: the SAM draws its challenge, derives the
//   session keys as AES-CMAC of the master key over a label (04 encryption, 06 command MAC,
//   07 response MAC) and the context (host challenge, then SAM challenge), and answers with the
//   channel id in header byte 5, its challenge and its cryptogram (CMAC of 00 || context with the
//   command MAC key).
// - ContinueAuth: the host cryptogram (label 01) and its C-MAC (which starts the MAC chaining)
//   are checked; the answer is the response MAC over the chaining.
// - On the open channel a command (header byte 5 the channel id, A0 holding cipher and MAC) has
//   its MAC checked and is decrypted; the plain APDU rebuilt from it (the header as it came) is
//   answered from the settings file, and the inner value of that reply (the value of BD's first
//   object, or BE's content) goes back encrypted and MACed. Terminate closes the channel and is
//   answered plain.
// A key reference the SAM does not hold, a wrong host cryptogram, C-MAC or MAC get the settings
// file's "otherwise" reply; any other message is answered from the settings file as it is.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using QuaroFen;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;

namespace Card
{
    internal class SamChannel
    {
        private const string MessageCommand = "80200000";
        private const byte ChannelId = 0x01;
        private const int MacLength = 8;
        private const int BlockSize = 16;

        private readonly Dictionary<string, string> keys;
        private readonly Func<string, string> answer;
        private readonly string refusal;
        private byte[] context;
        private byte[] encKey;
        private byte[] macKey;
        private byte[] rmacKey;
        private byte[] chaining;
        private uint counter;
        private bool authenticating;
        private bool open;

        /// <param name="keys">Master keys (hex) by key reference (hex).</param>
        /// <param name="answer">The settings file's reply (data, then the status word) to a plain APDU.</param>
        /// <param name="refusal">The reply to a command the SAM refuses.</param>
        public SamChannel(Dictionary<string, string> keys, Func<string, string> answer, string refusal)
        {
            this.keys = new Dictionary<string, string>(keys, StringComparer.OrdinalIgnoreCase);
            this.answer = answer;
            this.refusal = refusal;
        }

        /// <summary>The reply to a command APDU (hex): data, then the status word.</summary>
        public string Transmit(string apdu)
        {
            if (!apdu.StartsWith(MessageCommand, StringComparison.OrdinalIgnoreCase))
                return answer(apdu);
            string message = apdu.Substring(10, apdu.Length - 12);
            byte[] header = Util.HexStringToByteArray(message.Substring(0, 12));
            if (open && header[5] == ChannelId && message.Substring(12, 2) == "A0")
                return Secured(header, message.Substring(12));

            Payload payload = MessageBuilder.Create().Decode<Payload>(message);
            SAMCommand command = payload.isSamCommandSelected() ? payload.SamCommand : null;
            if (command != null && command.isSamCommandSecureChannelInitAuthSelected())
                return InitAuth(header, command.SamCommandSecureChannelInitAuth);
            if (command != null && command.isSamCommandSecureChannelContinueAuthSelected())
                return ContinueAuth(header, command.SamCommandSecureChannelContinueAuth);
            if (command != null && command.isSamCommandSecureChannelTerminateSelected() && header[5] == ChannelId)
            {
                authenticating = open = false;
                return Reply(header, new byte[0]);
            }
            return answer(apdu);
        }

        private string InitAuth(byte[] header, SamCommandSecureChannelInitAuth command)
        {
            string key;
            authenticating = open = false;
            if (!keys.TryGetValue(Util.ByteArrayToHexString(command.MasterKeyReference), out key))
                return refusal;
            byte[] challenge = new byte[8];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(challenge);
            context = command.ClientRandom.Concat(challenge).ToArray();
            byte[] masterKey = Util.HexStringToByteArray(key);
            encKey = Cmac(masterKey, Label(0x04));
            macKey = Cmac(masterKey, Label(0x06));
            rmacKey = Cmac(masterKey, Label(0x07));
            authenticating = true;
            return Reply(header, challenge.Concat(Cmac(macKey, Label(0x00))).ToArray());
        }

        private string ContinueAuth(byte[] header, SamCommandSecureChannelContinueAuth command)
        {
            bool authenticated = authenticating && header[5] == ChannelId
                && command.ClientCryptogram.SequenceEqual(Cmac(macKey, Label(0x01)))
                && command.C_Mac.SequenceEqual(Cmac(macKey, new byte[BlockSize].Concat(command.ClientCryptogram).ToArray()));
            authenticating = false;
            if (!authenticated)
                return refusal;
            chaining = command.C_Mac;
            counter = 0;
            open = true;
            return Reply(header, ResponseMac(new byte[0]));
        }

        /// <summary>A command over the open channel: body is A0 holding the cipher and the MAC.</summary>
        private string Secured(byte[] header, string body)
        {
            byte tag;
            int length;
            byte[] data = Util.HexStringToByteArray(ASN1Util.GetNextObject(body, out tag, out length));
            byte[] cipher = data.Take(Math.Max(0, data.Length - MacLength)).ToArray();
            byte[] mac = Cmac(macKey, chaining.Concat(cipher).ToArray());
            if (cipher.Length == 0 || !mac.Take(MacLength).SequenceEqual(data.Skip(cipher.Length)))
            {
                open = false;
                return refusal;
            }
            chaining = mac;
            counter++;

            string message = Util.ByteArrayToHexString(header) + ASN1Util.Build("A0", Util.ByteArrayToHexString(Crypt(false, cipher, Iv(0x00))));
            Payload payload = MessageBuilder.Create().Decode<Payload>(message);
            if (payload.isSamCommandSelected() && payload.SamCommand.isSamCommandSecureChannelTerminateSelected())
            {
                open = false;
                return Reply(header, new byte[0]);
            }
            return Seal(answer(MessageCommand + (message.Length / 2).ToString("X2") + message + "00"));
        }

        /// <summary>The settings file's reply with the channel id in its header and its inner value
        /// encrypted and MACed.</summary>
        private string Seal(string reply)
        {
            string data = reply.Substring(0, reply.Length - 4);
            if (data.Length <= 12)
                return reply;
            byte[] header = Util.HexStringToByteArray(data.Substring(0, 12));
            header[5] = ChannelId;
            byte tag;
            byte innerTag;
            int length;
            string content = ASN1Util.GetNextObject(data.Substring(12), out tag, out length);
            string sealedBody;
            if (tag == 0xBD)
            {
                string value = ASN1Util.GetNextObject(content, out innerTag, out length);
                sealedBody = ASN1Util.Build("BD", ASN1Util.Build(innerTag.ToString("X2"), Wrap(value)));
            }
            else
                sealedBody = ASN1Util.Build(tag.ToString("X2"), Wrap(content));
            return Util.ByteArrayToHexString(header) + sealedBody + reply.Substring(reply.Length - 4);
        }

        private string Wrap(string value)
        {
            byte[] plain = Util.HexStringToByteArray(value);
            byte[] cipher = plain.Length == 0 ? plain : Crypt(true, plain, Iv(0x80));
            return Util.ByteArrayToHexString(cipher.Concat(ResponseMac(cipher)).ToArray());
        }

        private byte[] ResponseMac(byte[] cipher)
        {
            return Cmac(rmacKey, chaining.Concat(cipher).ToArray()).Take(MacLength).ToArray();
        }

        /// <summary>A SamResponse holding value, routed back to the sender, with the channel id.</summary>
        private static string Reply(byte[] header, byte[] value)
        {
            Payload payload = new Payload();
            payload.Response = new Response();
            payload.Response.SamResponse = new SamResponse();
            payload.Response.SamResponse.Value = value;
            byte[] route = { header[1], header[2], header[0], 0, 0, ChannelId };
            return Util.ByteArrayToHexString(route) + MessageBuilder.Create().WithoutRoute().Build(payload) + "9000";
        }

        private byte[] Label(byte label)
        {
            return new[] { label }.Concat(context).ToArray();
        }

        private byte[] Iv(byte marker)
        {
            byte[] block = new byte[BlockSize];
            block[0] = marker;
            block[BlockSize - 4] = (byte)(counter >> 24);
            block[BlockSize - 3] = (byte)(counter >> 16);
            block[BlockSize - 2] = (byte)(counter >> 8);
            block[BlockSize - 1] = (byte)counter;
            IBlockCipher aes = new AesEngine();
            aes.Init(true, new KeyParameter(encKey));
            byte[] iv = new byte[BlockSize];
            aes.ProcessBlock(block, 0, iv, 0);
            return iv;
        }

        private byte[] Crypt(bool encrypt, byte[] data, byte[] iv)
        {
            PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesEngine()), new ISO7816d4Padding());
            cipher.Init(encrypt, new ParametersWithIV(new KeyParameter(encKey), iv));
            return cipher.DoFinal(data);
        }

        private static byte[] Cmac(byte[] key, byte[] data)
        {
            IMac mac = new CMac(new AesEngine());
            mac.Init(new KeyParameter(key));
            mac.BlockUpdate(data, 0, data.Length);
            byte[] result = new byte[mac.GetMacSize()];
            mac.DoFinal(result, 0);
            return result;
        }
    }
}
