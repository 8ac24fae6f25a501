/*
 * Parses BLE scan response data made of length-tag-value elements and rebuilds it as bytes. The
 * constructor stores the local name as a hex string and decodes the manufacturer-specific element
 * into ManufacturerSpecificData. It keeps every other element verbatim as hex. ReplaceName swaps
 * the name. ToByteArray writes the name, the manufacturer data and the kept elements in that order
 * behind a total length byte, zero-padded to 32 bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Plugin.BLE.Abstractions
{
    public class ScanResponseData
    {
        private const int MAX_SCAN_DATA_SIZE = 32; // HCI Spec 16.5.2
        
        /// <summary>
        /// Each entry is a whole element in hex, length and tag bytes included, ready to append
        /// unchanged.
        /// </summary>
        private List<string> lvElements;

        private const int LOCAL_NAME_TAG = 0x08;

        private string localName;

		public class ManufacturerSpecificData
        {
            private const UInt16 VENDOR_ID = 0x2E01;
            public const int TAG = 0xFF;

            [Flags]
            public enum OpeningMode : byte
            {
                None = 0,
                Tap = 1,
                Twist = 2,
                Seamless = 4,
                AppSpecific = 8,
                AlwaysBT = 16
            }

            /// <summary>
            /// rawData starts after the length and tag bytes. The low four bits of its third byte
            /// decide whether the seamless and app-specific RSSI bytes are read; if not, they stay
            /// 0.
            /// </summary>
            public ManufacturerSpecificData(byte[] rawData)
			{
                int Length = rawData[2] & 0x0F;

                Mode = (OpeningMode)rawData[3];
                TapRSSI = rawData[4];
                TwistRSSI = rawData[5];

                if (Length > 3)
                {
                    SeamlessRSSI = rawData[6];
                }

                if (Length > 4)
                {
                    AppSpecificRSSI = rawData[7];
                } 
			}

            public OpeningMode Mode { get; set; }

            public byte TapRSSI { get; set; }

            public byte TwistRSSI { get; set; }

            public byte SeamlessRSSI { get; set; }

            public byte AppSpecificRSSI { get; set; }

            public byte[] ToByteArray()
            {
                return QuaroFen.Util.HexStringToByteArray(ToHexString());
            }

            public string ToHexString()
            {
                string byteString =
                    ((byte)Mode).ToString("X2") +
                    TapRSSI.ToString("X2") +
                    TwistRSSI.ToString("X2") +
                    SeamlessRSSI.ToString("X2") +
                    AppSpecificRSSI.ToString("X2");

                // ToHexString always writes all five fields after a fixed byte and the vendor id,
                // so the body is 8 bytes and the prefix becomes length 09 followed by tag FF.
                byteString = "15" + byteString;
                string finalString = VENDOR_ID.ToString("X4") + byteString;

                return (finalString.Length / 2 + 1).ToString("X2") + TAG.ToString("X2") + finalString;
            }
        };

        public ManufacturerSpecificData ManufacturerData { get; private set; }

		public ScanResponseData(byte[] rawData)
        {
            lvElements = new List<string>();

            // rawData[0] is the total length of the elements that follow. Each element's first
            // byte counts its tag plus its value, so the loop advances by that count plus one.
            byte remainingLength = rawData[0];
            byte offset = 0x01;

			while (remainingLength > 0)
			{
                if (rawData[offset+1] == LOCAL_NAME_TAG)
				{
                    // The value length is the element length minus the tag byte.
                    localName = QuaroFen.Util.ByteArrayToHexString(rawData, offset + 2, rawData[offset] - 1);
				}
                else if (rawData[offset + 1] == ManufacturerSpecificData.TAG)
				{
					byte[] data = new byte[rawData[offset] - 1];
					Array.Copy(rawData, offset + 2, data, 0, data.Length);
                    ManufacturerData = new ManufacturerSpecificData(data);
				}
				else
				{
                    lvElements.Add(QuaroFen.Util.ByteArrayToHexString(rawData, offset, rawData[offset] + 1));
				}

                // Example: an element 04 08 0A 0B 0C takes 5 bytes, so remainingLength drops by 5
                // and offset moves to the next length byte.
                remainingLength -= (byte)(rawData[offset] + 1);
				offset += (byte)(rawData[offset] + 1);
			}
        }

        /// <summary>
        /// Expects the new name as hex, matching how the constructor stores it.
        /// </summary>
        public void ReplaceName(string hexString)
        {
            localName = hexString;
        }

		public byte[] ToByteArray()
		{
			// The name element's length is its byte count plus the tag byte, so a 3-byte name
			// "0A0B0C" becomes "04080A0B0C".
			string initialDataAsHexString = (localName.Length / 2 + 1).ToString("X2") + LOCAL_NAME_TAG.ToString("X2") + localName;
			StringBuilder cachedData = new StringBuilder();

			cachedData.Append(initialDataAsHexString);
            cachedData.Append(ManufacturerData.ToHexString());

			foreach (string element in lvElements)
			{
				cachedData.Append(element);
			}

            string finalString = cachedData.ToString();
            // The leading byte counts all the element bytes that follow it, not itself.
            finalString = (finalString.Length / 2).ToString("X2") + finalString;

            // Pads until the whole output, length byte included, is 32 bytes.
            while (finalString.Length / 2 < MAX_SCAN_DATA_SIZE)
                finalString += "00";

            return QuaroFen.Util.HexStringToByteArray(finalString);
		}

    }
}
