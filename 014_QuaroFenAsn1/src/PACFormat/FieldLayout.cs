/*
 * Models the ASN.1 sequence FieldLayout, whose single element is a mask bit string under tag [0].
 * ConstantField, NumericField and ParityField each embed one, so all three field kinds describe
 * their layout through the same mask type; prepared data is built once per type.
 */
using System.Collections.Generic;

using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.types;

namespace QuaroFen.Asn1.PACFormat {
	/**
	 * <code>
     * FieldLayout ::= SEQUENCE {
     *     mask [0] BIT STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "FieldLayout", IsSet = false)]
	public class FieldLayout : IASN1PreparedElement {
		
		private BitString mask_;
		
		[ASN1Element(Name = "mask", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1BitString(Name = "")]
		public BitString Mask {
			get {
				return mask_;
			}
			set {
				this.mask_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(FieldLayout));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
