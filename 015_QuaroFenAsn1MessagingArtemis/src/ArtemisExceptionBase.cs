/*
 * Models the ASN.1 ENUMERATED type ArtemisExceptionBase as a class wrapping a C# enum, so the
 * org.bn coders can map between the nested EnumType and the encoded number. Each enum item carries
 * an ASN1EnumItem attribute giving its name and tag, and Value holds the chosen item; the prepared
 * data is built once for the type.
 */
using System.Collections.Generic;

using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.types;

namespace QuaroFen.Asn1.Messaging.Artemis {
	/**
	 * <code>
     * ArtemisExceptionBase ::= ENUMERATED {
     *     lastProcessedApplicationStatus(0),
     *     mifareException(1),
     *     picopassException(2),
     *     seosException(3),
     *     desfireException(4),
     *     generalError(5),
     *     destronException(6),
     *     mifareProgrammerException(7),
     *     picopassProgrammerException(8),
     *     bioSioAnalyzerException(9),
     *     bioSioGeneratorException(10),
     *     configCardProgrammerException(11),
     *     desfireProgrammerException(12)
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Enum(Name = "ArtemisExceptionBase")]
	public class ArtemisExceptionBase : IASN1PreparedElement {
		/// <summary>
		/// Each member's numeric value equals its tag, 0 through 12 with no gaps, as in the schema;
		/// a new item keeps that match, which after desfireProgrammerException would be 13 for
		/// both.
		/// </summary>
		public enum EnumType {
			[ASN1EnumItem(Name = "lastProcessedApplicationStatus", HasTag = true, Tag = 0)]
			lastProcessedApplicationStatus = 0,
			[ASN1EnumItem(Name = "mifareException", HasTag = true, Tag = 1)]
			mifareException = 1,
			[ASN1EnumItem(Name = "picopassException", HasTag = true, Tag = 2)]
			picopassException = 2,
			[ASN1EnumItem(Name = "seosException", HasTag = true, Tag = 3)]
			seosException = 3,
			[ASN1EnumItem(Name = "desfireException", HasTag = true, Tag = 4)]
			desfireException = 4,
			[ASN1EnumItem(Name = "generalError", HasTag = true, Tag = 5)]
			generalError = 5,
			[ASN1EnumItem(Name = "destronException", HasTag = true, Tag = 6)]
			destronException = 6,
			[ASN1EnumItem(Name = "mifareProgrammerException", HasTag = true, Tag = 7)]
			mifareProgrammerException = 7,
			[ASN1EnumItem(Name = "picopassProgrammerException", HasTag = true, Tag = 8)]
			picopassProgrammerException = 8,
			[ASN1EnumItem(Name = "bioSioAnalyzerException", HasTag = true, Tag = 9)]
			bioSioAnalyzerException = 9,
			[ASN1EnumItem(Name = "bioSioGeneratorException", HasTag = true, Tag = 10)]
			bioSioGeneratorException = 10,
			[ASN1EnumItem(Name = "configCardProgrammerException", HasTag = true, Tag = 11)]
			configCardProgrammerException = 11,
			[ASN1EnumItem(Name = "desfireProgrammerException", HasTag = true, Tag = 12)]
			desfireProgrammerException = 12
		}
		
		/// <summary>
		/// An unset instance holds the enum default 0, so reading Value before assigning returns
		/// lastProcessedApplicationStatus.
		/// </summary>
		private EnumType val;
		
		/// <summary>
		/// Unlike the other generated properties this one has no ASN.1 attribute; the class-level
		/// ASN1Enum attribute and the item attributes describe the encoding.
		/// </summary>
		public EnumType Value {
			get {
				return val;
			}
			set {
				val = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ArtemisExceptionBase));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
