/*
 * Models the ASN.1 sequence SequentialNumericValue, a pair of integers under tags [0] and [1] held
 * as long, which NumericFieldValue carries for a NumericField. The coders read the attributes on
 * both properties and share one prepared-data description per type.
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
     * SequentialNumericValue ::= SEQUENCE {
     *     startingValue [0] INTEGER,
     *     endingValue [1] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SequentialNumericValue", IsSet = false)]
	public class SequentialNumericValue : IASN1PreparedElement {
		
		/// <summary>
		/// Both values default to 0, and nothing here requires startingValue to be at most
		/// endingValue; for example start 100 and end 50 are stored and returned unchanged.
		/// </summary>
		private long startingValue_;
		
		[ASN1Element(Name = "startingValue", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long StartingValue {
			get {
				return startingValue_;
			}
			set {
				this.startingValue_ = value;
			}
		}
		
		private long endingValue_;
		
		[ASN1Element(Name = "endingValue", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long EndingValue {
			get {
				return endingValue_;
			}
			set {
				this.endingValue_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SequentialNumericValue));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
