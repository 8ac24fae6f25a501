/*
 * Models the ASN.1 sequence NumericFieldValue, whose only element, under tag [0], is a
 * SequentialNumericValue range; it adds one tagged layer between NumericField and that range, and
 * like the other generated types shares one static prepared-data description for the org.bn
 * coders.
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
     * NumericFieldValue ::= SEQUENCE {
     *     sequentialValues [0] SequentialNumericValue
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "NumericFieldValue", IsSet = false)]
	public class NumericFieldValue : IASN1PreparedElement {
		
		/// <summary>
		/// Starts null; nothing here creates the range.
		/// </summary>
		private SequentialNumericValue sequentialValues_;
		
		[ASN1Element(Name = "sequentialValues", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public SequentialNumericValue SequentialValues {
			get {
				return sequentialValues_;
			}
			set {
				this.sequentialValues_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(NumericFieldValue));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
