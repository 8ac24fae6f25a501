// Stand-in for the BinaryNotes ASN.1 runtime (org.bn): the attributes that describe the ASN.1
// shape of the generated message classes. The BER coder reads them by reflection.
using System;

namespace org.bn.attributes
{
    /// <summary>Marks a class that carries its own prepared coding metadata.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ASN1PreparedElement : Attribute
    {
    }

    /// <summary>An element of a SEQUENCE, SET or CHOICE, with its optional context tag.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ASN1Element : Attribute
    {
        public string Name { get; set; } = "";
        public bool IsOptional { get; set; }
        public bool HasTag { get; set; }
        public int Tag { get; set; }
        public bool HasDefaultValue { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ASN1Choice : Attribute
    {
        public string Name { get; set; } = "";
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ASN1Sequence : Attribute
    {
        public string Name { get; set; } = "";
        public bool IsSet { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class)]
    public class ASN1SequenceOf : Attribute
    {
        public string Name { get; set; } = "";
        public bool IsSetOf { get; set; }
    }

    /// <summary>A class whose single Value property is the coded value.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ASN1BoxedType : Attribute
    {
        public string Name { get; set; } = "";
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public class ASN1Null : Attribute
    {
        public string Name { get; set; } = "";
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ASN1OctetString : Attribute
    {
        public string Name { get; set; } = "";
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ASN1BitString : Attribute
    {
        public string Name { get; set; } = "";
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ASN1Integer : Attribute
    {
        public string Name { get; set; } = "";
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ASN1Boolean : Attribute
    {
        public string Name { get; set; } = "";
    }

    /// <summary>A character string; StringType is its universal tag (see UniversalTags).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ASN1String : Attribute
    {
        public string Name { get; set; } = "";
        public int StringType { get; set; } = org.bn.coders.UniversalTags.UTF8String;
    }

    /// <summary>An ENUMERATED class: a Value property of its nested EnumType.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ASN1Enum : Attribute
    {
        public string Name { get; set; } = "";
    }

    /// <summary>One item of an EnumType; Tag is its number on the wire.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ASN1EnumItem : Attribute
    {
        public string Name { get; set; } = "";
        public bool HasTag { get; set; }
        public int Tag { get; set; }
    }
}

namespace org.bn.attributes.constraints
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class)]
    public class ASN1ValueRangeConstraint : Attribute
    {
        public long Min { get; set; }
        public long Max { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class)]
    public class ASN1SizeConstraint : Attribute
    {
        public long Max { get; set; }
    }
}
