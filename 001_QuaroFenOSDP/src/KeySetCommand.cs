/*
 * Builds a key set command whose payload is the key type byte, a one-byte key length, then the
 * key.
 */
using System;
using System.Collections.Generic;


namespace QuaroFen.OSDP
{
	[OSDPMessageAttribute(OSDPMessageType.Command)]
	public class KeySetCommand : OSDPMessage
	{
        /// <summary>
        /// A key given alone is sent as the SEC_CHAN_BASE type.
        /// </summary>
        public KeySetCommand(byte[] key)
            :this(OsdpKeyType.SEC_CHAN_BASE, key)
        {
        }
		public KeySetCommand(OsdpKeyType keyType, byte[] key)
			: base((byte)CommandCode.KEY_SET)
		{
			data = new byte[2 + key.Length];
			data[0] = (byte)keyType;
			// Only the low eight bits of the length are kept, so a 256-byte key records length 0.
			data[1] = (byte)key.Length;
			Array.Copy(key, 0, data, 2, key.Length);
		}
		public KeySetCommand()
			: base((byte)CommandCode.KEY_SET)
		{
			data = new byte[1];
		}

		/// <summary>
		/// Key
		/// </summary>
		public byte[] Key
		{
			get
			{
				// The default one-byte payload holds no key, so this returns null until a key is
				// set.
				if (data.Length < 3)
				{
					return null;
				}
				byte[] key = new byte[data.Length-2];
				Array.Copy(data, 2, key, 0, data.Length-2);

				return key;
			}
			set
			{
				// The current type is read before the buffer is replaced, so it survives the
				// reallocation.
				byte head = (byte)KeyType;

				data = new byte[2 + value.Length];
				data[0] = head;
				data[1] = (byte)value.Length;
				value.CopyTo(data, 2);
			}
		}
		/// <summary>
		/// KeyType
		/// </summary>
		public OsdpKeyType KeyType
		{
			get
			{
				return (OsdpKeyType)data[0];
			}
			set
			{
				data[0] = (byte)value;
			}
		}
    }
}
