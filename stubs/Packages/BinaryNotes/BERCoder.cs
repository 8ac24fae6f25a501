// Stand-in for the BinaryNotes ASN.1 runtime (org.bn): a BER encoder and decoder that work by
// reflection over the attributes of the generated classes. Tagged elements are IMPLICIT, except
// those whose type is a CHOICE, which are EXPLICIT (a CHOICE has no tag of its own).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using org.bn.attributes;
using org.bn.coders;
using org.bn.metadata;
using org.bn.types;
using org.bn.utils;

namespace org.bn.coders.ber
{
    /// <summary>How one value is coded: its type and the attributes of the property holding it.</summary>
    internal class BerSlot
    {
        public BerSlot(Type type, ICustomAttributeProvider attributes)
        {
            Type = type;
            Attributes = attributes;
            Element = attributes == null ? null
                : (ASN1Element)attributes.GetCustomAttributes(typeof(ASN1Element), false).FirstOrDefault();
        }

        private BerSlot(Type type, ICustomAttributeProvider attributes, ASN1Element element)
        {
            Type = type;
            Attributes = attributes;
            Element = element;
        }

        public Type Type { get; }
        public ICustomAttributeProvider Attributes { get; }
        public ASN1Element Element { get; }

        public bool IsTagged => Element != null && Element.HasTag;

        /// <summary>The slot of a boxed value: its own type and attributes, the outer element's tag.</summary>
        public BerSlot ForBoxedValue(PropertyInfo valueProperty)
        {
            return new BerSlot(valueProperty.PropertyType, valueProperty, Element);
        }

        public bool Has(Type attribute)
        {
            return Attributes != null && Attributes.IsDefined(attribute, false);
        }

        public T Get<T>() where T : Attribute
        {
            return Attributes == null ? null : (T)Attributes.GetCustomAttributes(typeof(T), false).FirstOrDefault();
        }

        public static Type ItemType(Type collectionType)
        {
            if (collectionType.IsArray)
            {
                return collectionType.GetElementType();
            }
            Type generic = collectionType.IsGenericType && collectionType.GetGenericTypeDefinition() == typeof(ICollection<>)
                ? collectionType
                : collectionType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));
            return generic?.GetGenericArguments()[0];
        }

        public bool IsCollection => Type != typeof(byte[]) && Type != typeof(string) && ItemType(Type) != null;

        /// <summary>The universal tag of the value's own type, used when the element has no tag.</summary>
        public BerTag UniversalTag()
        {
            if (ASN1PreparedElementData.IsElementType(Type))
            {
                ASN1PreparedElementData data = ASN1PreparedElementData.For(Type);
                switch (data.Kind)
                {
                    case ASN1ElementKind.Sequence: return new BerTag(TagClasses.Universal, true, UniversalTags.Sequence);
                    case ASN1ElementKind.Set: return new BerTag(TagClasses.Universal, true, UniversalTags.Set);
                    case ASN1ElementKind.Null: return new BerTag(TagClasses.Universal, false, UniversalTags.Null);
                    case ASN1ElementKind.Enumerated: return new BerTag(TagClasses.Universal, false, UniversalTags.Enumerated);
                    case ASN1ElementKind.Boxed: return ForBoxedValue(data.ValueProperty).UniversalTag();
                    default: throw new NotSupportedException("An untagged CHOICE has no tag of its own: " + Type.FullName);
                }
            }
            if (Type == typeof(NullObject) || Has(typeof(ASN1Null))) return new BerTag(TagClasses.Universal, false, UniversalTags.Null);
            if (Type == typeof(byte[])) return new BerTag(TagClasses.Universal, false, UniversalTags.OctetString);
            if (Type == typeof(BitString)) return new BerTag(TagClasses.Universal, false, UniversalTags.BitString);
            if (Type == typeof(bool)) return new BerTag(TagClasses.Universal, false, UniversalTags.Boolean);
            if (Type == typeof(string))
            {
                ASN1String text = Get<ASN1String>();
                return new BerTag(TagClasses.Universal, false, text != null ? text.StringType : UniversalTags.UTF8String);
            }
            if (IsInteger(Type)) return new BerTag(TagClasses.Universal, false, UniversalTags.Integer);
            if (IsCollection)
            {
                ASN1SequenceOf sequenceOf = Get<ASN1SequenceOf>();
                return new BerTag(TagClasses.Universal, true,
                    sequenceOf != null && sequenceOf.IsSetOf ? UniversalTags.Set : UniversalTags.Sequence);
            }
            throw new NotSupportedException("No ASN.1 coding for " + Type.FullName);
        }

        /// <summary>The tag the element carries on the wire; null for an untagged CHOICE.</summary>
        public BerTag? WireTag()
        {
            bool isChoice = ASN1PreparedElementData.IsElementType(Type)
                && ASN1PreparedElementData.For(Type).Kind == ASN1ElementKind.Choice;
            if (IsTagged)
            {
                // A CHOICE is always wrapped in a constructed tag; other types keep their own form.
                bool constructed = isChoice || UniversalTag().Constructed;
                return new BerTag(TagClasses.ContextSpecific, constructed, Element.Tag);
            }
            if (isChoice)
            {
                return null;
            }
            return UniversalTag();
        }

        public static bool IsInteger(Type type)
        {
            return type == typeof(long) || type == typeof(int) || type == typeof(short) || type == typeof(sbyte)
                || type == typeof(ulong) || type == typeof(uint) || type == typeof(ushort) || type == typeof(byte);
        }
    }

    public class BEREncoder : IEncoder
    {
        public void encode<T>(T obj, Stream stream)
        {
            byte[] encoded = Encode(obj, new BerSlot(obj != null ? obj.GetType() : typeof(T), null));
            stream.Write(encoded, 0, encoded.Length);
        }

        private byte[] Encode(object value, BerSlot slot)
        {
            if (value == null)
            {
                throw new ArgumentNullException(slot.Element != null ? slot.Element.Name : slot.Type.Name,
                    "Value of ASN.1 element is not set");
            }

            if (ASN1PreparedElementData.IsElementType(slot.Type))
            {
                ASN1PreparedElementData data = ASN1PreparedElementData.For(slot.Type);
                switch (data.Kind)
                {
                    case ASN1ElementKind.Choice:
                        return EncodeChoice(value, data, slot);
                    case ASN1ElementKind.Sequence:
                    case ASN1ElementKind.Set:
                        return EncodeSequence(value, data, slot);
                    case ASN1ElementKind.Null:
                        return BerWriter.Tlv(slot.WireTag().Value, new byte[0]);
                    case ASN1ElementKind.Enumerated:
                        return BerWriter.Tlv(slot.WireTag().Value, BerWriter.Integer(EnumTag(data.ValueProperty.GetValue(value, null))));
                    case ASN1ElementKind.Boxed:
                        return Encode(data.ValueProperty.GetValue(value, null), slot.ForBoxedValue(data.ValueProperty));
                }
            }

            BerTag tag = slot.WireTag().Value;
            if (slot.Type == typeof(NullObject) || slot.Has(typeof(ASN1Null)))
            {
                return BerWriter.Tlv(tag, new byte[0]);
            }
            if (value is byte[] bytes)
            {
                return BerWriter.Tlv(tag, bytes);
            }
            if (value is BitString bits)
            {
                var content = new byte[bits.Value.Length + 1];
                content[0] = (byte)bits.TrailBitsCnt;
                Array.Copy(bits.Value, 0, content, 1, bits.Value.Length);
                return BerWriter.Tlv(tag, content);
            }
            if (value is bool flag)
            {
                return BerWriter.Tlv(tag, new[] { flag ? (byte)0xFF : (byte)0x00 });
            }
            if (value is string text)
            {
                return BerWriter.Tlv(tag, Encoding.UTF8.GetBytes(text));
            }
            if (BerSlot.IsInteger(slot.Type))
            {
                return BerWriter.Tlv(tag, BerWriter.Integer(Convert.ToInt64(value)));
            }
            if (slot.IsCollection)
            {
                var itemSlot = new BerSlot(BerSlot.ItemType(slot.Type), null);
                var content = new MemoryStream();
                foreach (object item in (IEnumerable)value)
                {
                    byte[] encodedItem = Encode(item, itemSlot);
                    content.Write(encodedItem, 0, encodedItem.Length);
                }
                return BerWriter.Tlv(tag, content.ToArray());
            }
            throw new NotSupportedException("No ASN.1 coding for " + slot.Type.FullName);
        }

        private byte[] EncodeChoice(object value, ASN1PreparedElementData data, BerSlot slot)
        {
            ASN1FieldData selected = data.Fields.FirstOrDefault(f => f.IsSelected(value));
            if (selected == null)
            {
                throw new ArgumentException("The choice '" + data.Type.Name + "' does not have a selected item");
            }
            byte[] content = Encode(selected.Property.GetValue(value, null),
                new BerSlot(selected.Property.PropertyType, selected.Property));
            BerTag? tag = slot.WireTag();
            return tag.HasValue ? BerWriter.Tlv(tag.Value, content) : content;
        }

        private byte[] EncodeSequence(object value, ASN1PreparedElementData data, BerSlot slot)
        {
            var content = new MemoryStream();
            foreach (ASN1FieldData field in data.Fields)
            {
                object fieldValue = field.Property.GetValue(value, null);
                if ((field.Element.IsOptional || field.Element.HasDefaultValue) && (fieldValue == null || !field.IsPresent(value, fieldValue)))
                {
                    continue;
                }
                byte[] encoded = Encode(fieldValue, new BerSlot(field.Property.PropertyType, field.Property));
                content.Write(encoded, 0, encoded.Length);
            }
            return BerWriter.Tlv(slot.WireTag().Value, content.ToArray());
        }

        internal static long EnumTag(object enumValue)
        {
            FieldInfo field = enumValue.GetType().GetField(enumValue.ToString());
            var item = field == null ? null
                : (ASN1EnumItem)field.GetCustomAttributes(typeof(ASN1EnumItem), false).FirstOrDefault();
            return item != null ? item.Tag : Convert.ToInt64(enumValue);
        }
    }

    public class BERDecoder : IDecoder
    {
        public T decode<T>(Stream stream)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            byte[] data = buffer.ToArray();
            BerNode node = BerNode.Read(data, 0, data.Length);
            return (T)Decode(node, new BerSlot(typeof(T), null));
        }

        private object Decode(BerNode node, BerSlot slot)
        {
            BerTag? expected = slot.WireTag();
            if (expected.HasValue && !expected.Value.Matches(node.Tag))
            {
                throw new InvalidDataException("Expected tag " + expected.Value + " for " + slot.Type.Name + " but found " + node.Tag);
            }

            if (ASN1PreparedElementData.IsElementType(slot.Type))
            {
                ASN1PreparedElementData data = ASN1PreparedElementData.For(slot.Type);
                switch (data.Kind)
                {
                    case ASN1ElementKind.Choice:
                        return DecodeChoice(expected.HasValue ? Single(node) : node, data);
                    case ASN1ElementKind.Sequence:
                    case ASN1ElementKind.Set:
                        return DecodeSequence(node, data);
                    case ASN1ElementKind.Null:
                        return Activator.CreateInstance(slot.Type);
                    case ASN1ElementKind.Enumerated:
                    {
                        object result = Activator.CreateInstance(slot.Type);
                        data.ValueProperty.SetValue(result, EnumFromTag(data.ValueProperty.PropertyType, node.IntegerValue), null);
                        return result;
                    }
                    case ASN1ElementKind.Boxed:
                    {
                        object result = Activator.CreateInstance(slot.Type);
                        data.ValueProperty.SetValue(result, Decode(node, slot.ForBoxedValue(data.ValueProperty)), null);
                        return result;
                    }
                }
            }

            if (slot.Type == typeof(NullObject) || slot.Has(typeof(ASN1Null)))
            {
                return new NullObject();
            }
            if (slot.Type == typeof(byte[]))
            {
                return node.Value;
            }
            if (slot.Type == typeof(BitString))
            {
                byte[] content = node.Value;
                var value = new byte[Math.Max(0, content.Length - 1)];
                Array.Copy(content, 1, value, 0, value.Length);
                return new BitString(value, content.Length > 0 ? content[0] : 0);
            }
            if (slot.Type == typeof(bool))
            {
                return node.ValueLength > 0 && node.Value[0] != 0;
            }
            if (slot.Type == typeof(string))
            {
                return Encoding.UTF8.GetString(node.Value);
            }
            if (BerSlot.IsInteger(slot.Type))
            {
                return Convert.ChangeType(node.IntegerValue, slot.Type);
            }
            if (slot.IsCollection)
            {
                Type itemType = BerSlot.ItemType(slot.Type);
                var itemSlot = new BerSlot(itemType, null);
                var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                foreach (BerNode child in node.Children)
                {
                    items.Add(Decode(child, itemSlot));
                }
                if (slot.Type.IsArray)
                {
                    Array array = Array.CreateInstance(itemType, items.Count);
                    items.CopyTo(array, 0);
                    return array;
                }
                return items;
            }
            throw new NotSupportedException("No ASN.1 coding for " + slot.Type.FullName);
        }

        private static BerNode Single(BerNode node)
        {
            if (node.Children.Count != 1)
            {
                throw new InvalidDataException("Tag " + node.Tag + " must hold exactly one CHOICE value");
            }
            return node.Children[0];
        }

        private object DecodeChoice(BerNode node, ASN1PreparedElementData data)
        {
            object result = Activator.CreateInstance(data.Type);
            foreach (ASN1FieldData field in data.Fields)
            {
                var fieldSlot = new BerSlot(field.Property.PropertyType, field.Property);
                BerTag? tag = fieldSlot.WireTag();
                if (tag.HasValue && tag.Value.Matches(node.Tag))
                {
                    // The property setter selects the alternative.
                    field.Property.SetValue(result, Decode(node, fieldSlot), null);
                    return result;
                }
            }
            throw new InvalidDataException("Tag " + node.Tag + " is no alternative of " + data.Type.Name);
        }

        private object DecodeSequence(BerNode node, ASN1PreparedElementData data)
        {
            object result = Activator.CreateInstance(data.Type);
            IList<BerNode> children = node.Children;
            int index = 0;
            foreach (ASN1FieldData field in data.Fields)
            {
                var fieldSlot = new BerSlot(field.Property.PropertyType, field.Property);
                BerTag? tag = fieldSlot.WireTag();
                // This matches a SET's elements in Fields order, as it does for a SEQUENCE. BER
                // lets a SET's elements appear in any order, so a SET that was encoded in another
                // order fails here as a missing element.
                if (index < children.Count && tag.HasValue && tag.Value.Matches(children[index].Tag))
                {
                    field.Property.SetValue(result, Decode(children[index], fieldSlot), null);
                    index++;
                }
                else if (!field.Element.IsOptional && !field.Element.HasDefaultValue)
                {
                    throw new InvalidDataException("Element '" + field.Element.Name + "' of " + data.Type.Name + " is missing");
                }
            }
            return result;
        }

        private static object EnumFromTag(Type enumType, long tag)
        {
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var item = (ASN1EnumItem)field.GetCustomAttributes(typeof(ASN1EnumItem), false).FirstOrDefault();
                if ((item != null ? item.Tag : Convert.ToInt64(field.GetValue(null))) == tag)
                {
                    return field.GetValue(null);
                }
            }
            // A value the enumeration does not name is kept as its number, as a cast would.
            return Enum.ToObject(enumType, tag);
        }
    }
}
