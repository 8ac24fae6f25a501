/*
 * Models the ASN.1 sequence NumericField: a NumericFieldValue under tag [0] and a FieldLayout
 * under tag [1]. FieldType uses this same type for both its cardNumberField and numericField
 * alternatives, and the value chain runs from NumericField to NumericFieldValue to
 * SequentialNumericValue, which ends in a start and an end integer.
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
     * NumericField ::= SEQUENCE {
     *     value [0] NumericFieldValue,
     *     layout [1] FieldLayout
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "NumericField", IsSet = false)]
	public class NumericField : IASN1PreparedElement {
		
		private NumericFieldValue value_;
		
		[ASN1Element(Name = "value", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public NumericFieldValue Value {
			get {
				return value_;
			}
			set {
				this.value_ = value;
			}
		}
		
		private FieldLayout layout_;
		
		[ASN1Element(Name = "layout", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public FieldLayout Layout {
			get {
				return layout_;
			}
			set {
				this.layout_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(NumericField));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
