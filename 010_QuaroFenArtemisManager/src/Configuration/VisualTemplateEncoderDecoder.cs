/*
 * Converts between a hex string of visual option records and a list of VisualTemplateEvent
 * objects. Each record is a type byte, a length byte and that many value bytes, covering LED
 * color, beeper and sleep options. An empty or null list is written as a single zero byte, and
 * Decode reads that byte back as no events. Decode walks the bytes with one running index, and
 * Encode writes the same layout that Decode reads.
 */
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Configuration
{
    public static class VisualTemplateEncoderDecoder
    {
        public static List<VisualTemplateEvent> Decode(string value)
        {
            var events = new List<VisualTemplateEvent>();
            var bytes = Util.HexStringToByteArray(value);
            // A lone zero byte, as Encode writes for null or empty input, means no events.
            if (bytes.Length == 1 && bytes[0] == 0)
                return events;

            int i = 0;
            while (i < bytes.Length)
            {
                VisualOptionType b = (VisualOptionType)bytes[i++];
                switch (b)
                {
                    case VisualOptionType.SetLedColor:
                        // Only the first value byte is taken as the color; the index then skips
                        // the whole declared length.
                        int lenColor = bytes[i++];
                        LedColor ledColor = (LedColor)bytes[i];
                        events.Add(new VisualTemplateEvent() { Option = VisualOptionType.SetLedColor, LedColor = ledColor });
                        i += lenColor;
                        break;
                    case VisualOptionType.SetBeeper:
                        // Steps over the length byte without reading it, so exactly one value byte
                        // is read as the on/off flag, and any nonzero value means on.
                        i++;
                        events.Add(new VisualTemplateEvent() { Option = VisualOptionType.SetBeeper, BeeperOn = bytes[i] != 0 });
                        i++;
                        break;
                    case VisualOptionType.SleepMilliseconds:
                        int lenDelay = bytes[i];
                        i++;
                        // The length bytes are read as one big-endian number: length 2 with bytes
                        // 01 2C gives 300 ms.
                        int miliseconds = System.Convert.ToInt32(Util.ByteArrayToHexString(bytes, i, lenDelay), 16);
                        events.Add(new VisualTemplateEvent() { Option = VisualOptionType.SleepMilliseconds, SleepTimeInMs = miliseconds });
                        i += lenDelay;
                        break;
                }
            }
            return events;
        }

        public static string Encode(List<VisualTemplateEvent> events)
        {
            if (events == null || events.Count == 0)
                return "00";

            var sb = new System.Text.StringBuilder();
            foreach (VisualTemplateEvent item in events)
            {
                switch (item.Option)
                {
                    case VisualOptionType.SetLedColor:
                        sb.Append(((byte)VisualOptionType.SetLedColor).ToString("X2") + "01" + ((byte)item.LedColor).ToString("X2"));
                        break;
                    case VisualOptionType.SetBeeper:
                        sb.Append(((byte)VisualOptionType.SetBeeper).ToString("X2") + "01" + (item.BeeperOn ? "01" : "00"));
                        break;
                    case VisualOptionType.SleepMilliseconds:
                        // X4 pads to at least four hex digits, so 300 becomes "012C" with length
                        // byte "02", which matches the Decode example.
                        string hexDelay = item.SleepTimeInMs.ToString("X4");
                        sb.Append(((byte)VisualOptionType.SleepMilliseconds).ToString("X2") + (hexDelay.Length / 2).ToString("X2") + hexDelay);
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
