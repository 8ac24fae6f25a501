/*
 * Turns hex-encoded Artemis messages into readable text, where the first 6 bytes (12 hex
 * characters) of a message are a routing header. Each public entry point checks the input and
 * splits off the header. It then decodes the rest as a Payload through MessageBuilder and walks
 * the decoded object graph by reflection. The multi-line output marks nested elements with
 * ((TreeView)) and leaf values with ((Enum)), indenting by depth, while ParseShort produces one
 * bracketed line. The pattern overload instead fills named fields for MessageFormatter, and falls
 * back to raw payload hex when the payload is not decoded.
 */
using QuaroFen;
using QuaroFen.Asn1;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using Jeffijoe.MessageFormat;
using org.bn.coders;
using org.bn.types;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    public class MessageParser : IMessageParser
    {
        public MessageParser()
        {
        }

        /// <summary>
        /// Parses an Artemis message, returning a prettified string.
        /// </summary>
        /// <param name="artemisDer"></param>
        /// <returns></returns>
        public string Parse(string artemisDer)
        {
            Guard.Against<ArgumentException>(
                string.IsNullOrEmpty(artemisDer),
                "Artemis message can not be null or empty.");

            Guard.Against<ArgumentException>(
                !artemisDer.IsValidHexString(),
                "Artemis message must a valid hex string.");

            // Decode<Payload> turns the hex into bytes and skips the 6 header bytes, so the header
            // is read separately from the same string on the next line.
            var payload = MessageBuilder.Create().Decode<Payload>(artemisDer);
            // Header lines come first, followed by the payload tree.
            return GetArtemisMessageHeader(artemisDer) + Parse(payload);
        }

        /// <summary>
        /// Parses an Artemis message, returning a string based on the provided format.
        /// </summary>
        /// <param name="artemisDer"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public string Parse(string artemisDer, string pattern)
        {
            Guard.Against<ArgumentException>(
                string.IsNullOrEmpty(artemisDer),
                "Artemis message can not be null or empty.");

            Guard.Against<ArgumentException>(
                !artemisDer.IsValidHexString(),
                "Artemis message must a valid hex string.");

            var header = GetArtemisHeader(artemisDer);
            var nodeManager = new NodeManager();
            
            var payloadResult = string.Empty;

            // When the secure channel id is nonzero the payload is not decoded and its raw hex is
            // shown; any exception during decoding or formatting also falls back to the raw hex.
            if(header.SecureChannelId == 0)
            {
                try
                {
                    // Newlines are removed so the whole multi-line tree fits into a single
                    // placeholder of the pattern.
                    payloadResult = Parse(MessageBuilder.Create().Decode<Payload>(artemisDer)).Replace(Environment.NewLine, string.Empty);
                }
                catch (Exception)
                {
                    payloadResult = GetPayload(artemisDer);
                }
            }
            else
            {
                payloadResult = GetPayload(artemisDer);
            }
            
            // Node fields go through NodeManager, so the pattern receives display names rather
            // than enum member names; Raw keeps the complete input, header included.
            var data = new ArtemisMessageFormatterData
            {
                To = nodeManager.GetNameFromNode(header.To),
                From = nodeManager.GetNameFromNode(header.From),
                ReplyTo = nodeManager.GetNameFromNode(header.ReplyTo),
                Timeout = header.Timeout,
                SecureChannelId = header.SecureChannelId,
                Payload = payloadResult,
                Raw = artemisDer
            };

            // The pattern's placeholders are resolved against the property names of this data
            // object, such as To, Timeout, Payload or Raw.
            return MessageFormatter.Format(pattern, data);
        }

        /// <summary>
        /// Parses data in the <see cref="Payload"/> into a multi-line friendly
        /// string containing the fields and values.
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        public string Parse(Payload payload)
        {
            Guard.Against<ArgumentNullException>(payload == null, "Decoded Artemis message required.");

            var sb = new StringBuilder();
            // Depth 0 gives top-level properties no leading tabs.
            FormatElement(payload, sb, 0);
            return sb.ToString();
        }

        /// <summary>
        /// Parses data in the <see cref="SamResponseTaggedData"/> into a multi-line 
        /// friendly string containing the fields and values.
        /// </summary>
        /// <param name="taggedData"></param>
        /// <returns></returns>
        public string Parse(SamResponseTaggedData taggedData)
        {
            Guard.Against<ArgumentNullException>(taggedData == null, "SamResponseTaggedData");

            var sb = new StringBuilder("SamResponseTaggedData");
            FormatElement(taggedData, sb, 0);
            return sb.ToString();
        }

        /// <summary>
        /// Parses data in the <see cref="Payload"/> into a single line friendly
        /// string containing the payload structure and data.
        /// </summary>
        /// <param name="artemisDer"></param>
        /// <returns></returns>
        public string ParseShort(string artemisDer)
        {
            Guard.Against<ArgumentException>(
                string.IsNullOrEmpty(artemisDer),
                "Artemis message can not be null or empty.");

            Guard.Against<ArgumentException>(
                !artemisDer.IsValidHexString(),
                "Artemis message must a valid hex string.");

            var payload = MessageBuilder.Create().Decode<Payload>(artemisDer);
            return ParseShort(payload);
        }

        public string ParseShort(Payload payload)
        {
            Guard.Against<ArgumentNullException>(payload == null, "Decoded Artemis message required.");

            // Single-line form such as "Payload [A] [B]", where each nested element adds its type
            // name; an error payload also gets its mapped error message appended.
            var sb = new StringBuilder("Payload");
            FormatElement(payload, sb);
            if(payload.IsError())
            {
                sb.Append(" - Error: " + payload.GetErrorMessage());
            }

            return sb.ToString();
        }

        public string ParseToHex(string artemisDer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Flat walk that visits every non-null property without checking choice selection: nested
        /// elements add their type name and recurse, enums add their value, NullObject markers add
        /// the property name, and all other values, byte arrays included, are left out.
        /// </summary>
        private static void FormatElement(IASN1PreparedElement element, StringBuilder sb)
        {
            foreach (var prop in element.GetType().GetProperties())
            {
                var obj = prop.GetValue(element, null);
                if (obj != null)
                {
                    var prepared = obj as IASN1PreparedElement;
                    if (prepared != null)
                    {
                        sb.Append(String.Format(" [{0}]", prepared.GetType().Name));
                        FormatElement(prepared, sb);
                    }
                    else if (obj.GetType().IsEnum)
                    {
                        sb.Append(String.Format(" [{0}]", obj));
                    }
                    else if (obj is NullObject)
                    {
                        sb.Append(String.Format(" [{0}]", prop.Name));
                    }
                }
            }
        }
        
        /// <summary>
        /// Tree walk used by the multi-line Parse overloads; indentCount is the number of leading
        /// tabs on heading lines and grows by one for each nested level.
        /// </summary>
        private void FormatElement(IASN1PreparedElement element, StringBuilder sb, int indentCount)
        {
            // Logic: Every property that has the ASN1 attribute, is printed on it's own line.
            //		  Every sub element is recursed into inside of a tree view. 
			var tabs = string.Concat(Enumerable.Repeat("\t", indentCount));
            foreach (var prop in element.GetType().GetProperties())
            {
                var obj = prop.GetValue(element, null);
                if (obj != null)
                {
                    // Skips CHOICE alternatives whose is<Name>Selected method returns false; a
                    // property with no such method is always considered.
                    var isValueMethod = element.GetType().GetMethod(
                        ("is" + prop.Name + "Selected").ToLower(), 
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);

                    if (isValueMethod == null)
                    {
                        isValueMethod = element.GetType().GetMethod(
                            ("is" + prop.Name + "selected").ToLower(),
                            BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                    }

                    if (isValueMethod != null && !(bool)isValueMethod.Invoke(element, null))
                    {
                        continue;
                    }

                    var prepared = obj as IASN1PreparedElement;
                    if (prepared != null)
                    {
                        // A nested element prints a heading at the current indent, then its own
                        // properties one level deeper.
                        sb.AppendLine(String.Format(@"{0}((TreeView)){1}", tabs, prop.Name));
                        FormatElement(prepared, sb, indentCount + 1);
                    }
                    else if (obj.GetType().IsEnum)
                    {
                        // Leaf lines repeat tabs+tabs twice, so at depth 1 a heading has one tab
                        // and its leaf values have four.
                        sb.AppendLine(String.Format(@"{0}{0}((Enum)){1}:{2}", tabs + tabs, prop.Name, obj));
                    }
                    else if (obj is NullObject)
                    {
                        sb.AppendLine(String.Format(@"{0}((TreeView)){1}", tabs, prop.Name));
                    }
                    else if (obj is BitString)
                    {
                        // Bit strings show the count of unused trailing bits and the bytes as hex.
                        var val = obj as BitString;
                        sb.AppendLine(String.Format(@"{0}((TreeView)){1}", tabs, prop.Name));
						sb.AppendLine(String.Format(@"{0}{0}((Enum)){1}:{2}", tabs + tabs, "Trail Bits", val.TrailBitsCnt));
						sb.AppendLine(String.Format(@"{0}{0}((Enum)){1}:{2}", tabs + tabs, "Value", val.Value.ByteArrayToHexString()));
                    }     
                    else if(IsAsn1Prop(prop))
                    {
                        // A SamResponse Value is printed raw, then tried as SamResponseTaggedData
                        // and as CardInfo; each attempt is independent and exceptions are
                        // swallowed, so any subset of the three may appear.
                        if ((element is SamResponse) && prop.Name == "Value")
                        {
                            try
                            {
                                var result = obj as byte[];
                                // Non-byte values fall back to ToString.
                                var value = (result == null) ? obj.ToString() : result.ByteArrayToHexString();
                                sb.AppendLine(String.Format(@"{0}{0}((Enum)){1}:{2}", tabs + tabs, "Raw" + prop.Name, value));
                            }
                            catch
                            {

                            }

                            try
                            {
                                // The bytes are decoded as they are, with no header to skip.
                                var answer = MessageBuilder.Create().DecodeAny<SamResponseTaggedData>(obj as byte[]);
                                sb.AppendLine(String.Format(@"{0}((TreeView)){1}", tabs, ("ParsedData")));
                                this.FormatElement(answer, sb, indentCount + 1);
                            }
                            catch
                            {
                            }

                            try
                            {
                                // Unlike the attempt above, the hex goes through
                                // ASN1Util.BuildSequence before being decoded as CardInfo.
                                var taggedData = Util.HexStringToByteArray(ASN1Util.BuildSequence(new string[] { Util.ByteArrayToHexString(obj as byte[]) }));
                                var cardInfo = MessageBuilder.Create().DecodeAny<CardInfo>(taggedData);
                                sb.AppendLine(String.Format(@"{0}((TreeView)){1}", tabs, ("CardInfo")));
                                this.FormatElement(cardInfo, sb, indentCount + 1);
                            }
                            catch
                            {

                            }                            
                        }
                        else
                        {
                            // Other ASN.1-attributed values print byte arrays as hex and anything
                            // else through ToString; properties without such an attribute are not
                            // printed.
                            var result = obj as byte[];
                            var value = (result == null) ? obj.ToString() : result.ByteArrayToHexString();
                            sb.AppendLine(String.Format(@"{0}{0}((Enum)){1}:{2}", tabs + tabs, prop.Name, value));
                        }
                    }
                }
            }
        }
        
        private static string GetArtemisMessageHeader(string artemisDer)
        {
            var nameManager = new NodeManager();
            var sb = new StringBuilder();
            var header = GetArtemisHeader(artemisDer);
            // The header block uses a fixed two-space indent for its values, independent of the
            // payload depth.
            sb.AppendLine(String.Format(@"{0}((TreeView)){1}", string.Empty, "ArtemisMessage"));
            sb.AppendLine(String.Format(@"{0}{0}((Enum)){1}:{2}", " ", "To", nameManager.GetNameFromNode(header.To)));
            sb.AppendLine(String.Format(@"{0}{0}((Enum)){1}:{2}", " ", "From", nameManager.GetNameFromNode(header.From)));
            sb.AppendLine(String.Format(@"{0}{0}((Enum)){1}:{2}", " ", "ReplyTo", nameManager.GetNameFromNode(header.ReplyTo)));
            sb.AppendLine(String.Format(@"{0}{0}((Enum)){1}:{2}", " ", "Priority", header.Priority));
            sb.AppendLine(String.Format(@"{0}{0}((Enum)){1}:{2}", " ", "Timeout", header.Timeout));
            sb.AppendLine(String.Format(@"{0}{0}((Enum)){1}:{2}", " ", "SecureChannelId", header.SecureChannelId));
            return sb.ToString();
        }

        public bool IsAsn1Prop(PropertyInfo p)
        {
            // A property counts as ASN.1 data when any of its attributes is declared in the
            // namespace held by the constant.
            return (p.GetCustomAttributes(false)
                .Any(attribute => attribute.GetType().Namespace == Constants.Artemis.CommonPackageDescription.NamespaceString));
        }

        private static ArtemisHeader GetArtemisHeader(string artemisDer)
        {
            // The first 12 hex characters are the 6 header bytes; a shorter string makes Substring
            // throw ArgumentOutOfRangeException.
            return new ArtemisHeader(artemisDer.Substring(0, 12));
        }

        private static string GetPayload(string artemisDer)
        {
            // Everything after the header; a message of exactly 12 characters yields an empty
            // payload.
            return artemisDer.Substring(12, artemisDer.Length - 12);
        }
    }
}
