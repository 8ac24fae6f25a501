/*
 * Covers the challenge command, which is sent with a security block, and the client cryptogram
 * reply. The command payload is exactly eight challenge bytes. The reply is 32 bytes: client ID
 * (0-7), client challenge (8-15) and cryptogram (16-31).
 */
using System;

namespace QuaroFen.OSDP
{
	[OSDPMessageAttribute(OSDPMessageType.Command)]
	public class ChallengeCommand : OSDPMessage
	{
		public ChallengeCommand(byte[] challenge)
			: this()
		{
			Challenge = challenge;
		}
		public ChallengeCommand()
			: base((byte)CommandCode.CHLNG)
		{
			SecurityBlockPresent = true;
			SCBK = SCBK_TYPE.SCBK_D;
		}
		public byte[] Challenge
		{
			get
			{
				byte[] challengeData = new byte[8];
				Array.Copy(data, challengeData, 8);
				return challengeData;
			}
			set
			{
				data = new byte[8];
				// Copies only the first eight bytes; a shorter array makes Array.Copy throw.
				Array.Copy(value, data, data.Length);
			}
		}
		public SCBK_TYPE SCBK
		{
			set
			{
				byte[] scbkType = new byte[1];
				scbkType[0] = (byte) value;
				// Write-only: the key type becomes the one-byte body of an SCS_11 security block.
				SetSecurityBlock(SecurityBlockType.SCS_11, scbkType);
			}
		}
		
	}

	[OSDPMessageAttribute(OSDPMessageType.Reply)]
	public class ClientCryptReply : OSDPMessage
	{
		public ClientCryptReply()
			: base((byte)ReplyCode.CLIENT_CRYPT)
		{
			data = new byte[32];
		}
		public byte[] ClientID
		{
			get
			{
				byte[] cID = new byte[8];
				Array.Copy(data, 0, cID, 0, cID.Length);
				return cID;
			}
		}
		public byte[] ClientChallenge
		{
			get
			{
				byte[] cC = new byte[8];
				Array.Copy(data, 8, cC, 0, cC.Length);
				return cC;
			}
		}
		public byte[] ClientCryptogram
		{
			get
			{
				byte[] cCrypted = new byte[16];
				Array.Copy(data, 16, cCrypted, 0, cCrypted.Length);
				return cCrypted;
			}
		}
	}

}
