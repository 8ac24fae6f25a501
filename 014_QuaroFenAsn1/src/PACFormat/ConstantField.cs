/*
 * Models the ASN.1 sequence ConstantField: a FieldLayout under tag [0] and a bit string value
 * under tag [1]. It is one of the four alternatives FieldType can select, and like the other
 * generated types it keeps a single static prepared-data description for the coders.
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
     * ConstantField ::= SEQUENCE {
     *     layout [0] FieldLayout,
     *     value [1] BIT STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "ConstantField", IsSet = false)]
	public class ConstantField : IASN1PreparedElement {
		
		private FieldLayout layout_;
		
		[ASN1Element(Name = "layout", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public FieldLayout Layout {
			get {
				return layout_;
			}
			set {
				this.layout_ = value;
			}
		}
		
		/// <summary>
		/// Nothing here compares the length of these bits with the layout mask; both are stored as
		/// given.
		/// </summary>
		private BitString value_;
		
		[ASN1Element(Name = "value", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1BitString(Name = "")]
		public BitString Value {
			get {
				return value_;
			}
			set {
				this.value_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ConstantField));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
