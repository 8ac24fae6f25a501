/*
 * Carries a read request as an ASN.1 SEQUENCE of two required integers, address tagged [0] and
 * length tagged [1], described to the coder by the attributes and shared prepared data.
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
     * ExternalFlashRead ::= SEQUENCE {
     *     address [0] INTEGER,
     *     length [1] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "ExternalFlashRead", IsSet = false)]
	public class ExternalFlashRead : IASN1PreparedElement {
		
		/// <summary>
		/// Both fields are int, so address and length are limited to the 32-bit signed range. An
		/// unset instance encodes both as 0.
		/// </summary>
		private int address_;
		
		[ASN1Element(Name = "address", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public int Address {
			get {
				return address_;
			}
			set {
				this.address_ = value;
			}
		}
		
		private int length_;
		
		[ASN1Element(Name = "length", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public int Length {
			get {
				return length_;
			}
			set {
				this.length_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ExternalFlashRead));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
