/*
 * Wraps an ASN.1 ENUMERATED with two items, core and sam, whose enum numbers equal their tags, so
 * the BinaryNotes coders map the selected Value to and from its wire number.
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
     * AssertLogSourceType ::= ENUMERATED {
     *     core(0),
     *     sam(1)
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Enum(Name = "AssertLogSourceType")]
	public class AssertLogSourceType : IASN1PreparedElement {
		public enum EnumType {
			[ASN1EnumItem(Name = "core", HasTag = true, Tag = 0)]
			core = 0,
			[ASN1EnumItem(Name = "sam", HasTag = true, Tag = 1)]
			sam = 1
		}
		
		/// <summary>
		/// An enum field starts at zero, so a new instance holds core until it is assigned or
		/// decoded.
		/// </summary>
		private EnumType val;
		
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
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(AssertLogSourceType));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
