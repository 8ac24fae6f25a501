/*
 * Wraps the ASN.1 ENUMERATED type HwioBeeperState, with the two values On and Off, in a class so
 * that it can be used as a SEQUENCE field.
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
     * HwioBeeperState ::= ENUMERATED {
     *     On(0),
     *     Off(1)
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Enum(Name = "HwioBeeperState")]
	public class HwioBeeperState : IASN1PreparedElement {
		/// <summary>
		/// Each member's number equals its tag: On is 0 and Off is 1. A new instance's Value is
		/// therefore On, the enum's default 0, until it is set.
		/// </summary>
		public enum EnumType {
			[ASN1EnumItem(Name = "On", HasTag = true, Tag = 0)]
			On = 0,
			[ASN1EnumItem(Name = "Off", HasTag = true, Tag = 1)]
			Off = 1
		}
		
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
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(HwioBeeperState));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
