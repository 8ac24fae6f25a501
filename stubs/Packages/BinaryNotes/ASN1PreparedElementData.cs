// Stand-in for the BinaryNotes ASN.1 runtime (org.bn): the coding metadata of one generated
// class, read once from its attributes and shared by the coder and the class's PreparedData.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using org.bn.attributes;
using org.bn.coders;

namespace org.bn.metadata
{
    public enum ASN1ElementKind
    {
        Choice,
        Sequence,
        Set,
        Null,
        Enumerated,
        Boxed
    }

    /// <summary>One element of a SEQUENCE, SET or CHOICE.</summary>
    public class ASN1FieldData
    {
        internal ASN1FieldData(PropertyInfo property, ASN1Element element, MethodInfo isSelected, MethodInfo isPresent)
        {
            Property = property;
            Element = element;
            IsSelectedMethod = isSelected;
            IsPresentMethod = isPresent;
        }

        public PropertyInfo Property { get; }
        public ASN1Element Element { get; }
        internal MethodInfo IsSelectedMethod { get; }
        internal MethodInfo IsPresentMethod { get; }

        internal bool IsSelected(object owner)
        {
            return IsSelectedMethod != null && (bool)IsSelectedMethod.Invoke(owner, null);
        }

        /// <summary>An optional element is written when its is...Present() says so, or else when it is set.</summary>
        internal bool IsPresent(object owner, object value)
        {
            if (IsPresentMethod != null)
            {
                return (bool)IsPresentMethod.Invoke(owner, null);
            }
            return value != null;
        }
    }

    public class ASN1PreparedElementData : IASN1PreparedElementData
    {
        private static readonly ConcurrentDictionary<Type, ASN1PreparedElementData> cache =
            new ConcurrentDictionary<Type, ASN1PreparedElementData>();

        private ASN1PreparedElementData(Type type)
        {
            Type = type;
            if (type.IsDefined(typeof(ASN1Choice), false))
            {
                Kind = ASN1ElementKind.Choice;
            }
            else if (type.IsDefined(typeof(ASN1Sequence), false))
            {
                Kind = ((ASN1Sequence)type.GetCustomAttributes(typeof(ASN1Sequence), false)[0]).IsSet
                    ? ASN1ElementKind.Set : ASN1ElementKind.Sequence;
            }
            else if (type.IsDefined(typeof(ASN1Null), false))
            {
                Kind = ASN1ElementKind.Null;
            }
            else if (type.IsDefined(typeof(ASN1Enum), false))
            {
                Kind = ASN1ElementKind.Enumerated;
            }
            else if (type.IsDefined(typeof(ASN1BoxedType), false))
            {
                Kind = ASN1ElementKind.Boxed;
            }
            else
            {
                throw new ArgumentException("Type " + type.FullName + " has no ASN.1 type attribute");
            }

            ValueProperty = type.GetProperty("Value", BindingFlags.Public | BindingFlags.Instance);
            Fields = ReadFields(type, Kind);
        }

        public Type Type { get; }
        public ASN1ElementKind Kind { get; }

        /// <summary>The elements in the order they are written: by tag when every element is tagged, else as declared.</summary>
        public IList<ASN1FieldData> Fields { get; }

        /// <summary>Value of a boxed or ENUMERATED class.</summary>
        public PropertyInfo ValueProperty { get; }

        public static ASN1PreparedElementData For(Type type)
        {
            return cache.GetOrAdd(type, t => new ASN1PreparedElementData(t));
        }

        /// <summary>Whether the type is a generated class the coder reads through its attributes.</summary>
        public static bool IsElementType(Type type)
        {
            return type.IsDefined(typeof(ASN1Choice), false) || type.IsDefined(typeof(ASN1Sequence), false)
                || type.IsDefined(typeof(ASN1Null), false) || type.IsDefined(typeof(ASN1Enum), false)
                || type.IsDefined(typeof(ASN1BoxedType), false);
        }

        private static IList<ASN1FieldData> ReadFields(Type type, ASN1ElementKind kind)
        {
            var result = new List<ASN1FieldData>();
            if (kind != ASN1ElementKind.Choice && kind != ASN1ElementKind.Sequence && kind != ASN1ElementKind.Set)
            {
                return result;
            }

            const BindingFlags methodFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                         .OrderBy(p => p.MetadataToken))
            {
                var element = (ASN1Element)property.GetCustomAttributes(typeof(ASN1Element), false).FirstOrDefault();
                if (element == null)
                {
                    continue;
                }
                MethodInfo isSelected = kind == ASN1ElementKind.Choice
                    ? type.GetMethod("is" + property.Name + "Selected", methodFlags, null, Type.EmptyTypes, null)
                    : null;
                MethodInfo isPresent = kind != ASN1ElementKind.Choice
                    ? type.GetMethod("is" + property.Name + "Present", methodFlags, null, Type.EmptyTypes, null)
                    : null;
                result.Add(new ASN1FieldData(property, element, isSelected, isPresent));
            }

            if (result.All(f => f.Element.HasTag))
            {
                result = result.OrderBy(f => f.Element.Tag).ToList();
            }
            return result;
        }
    }
}
