/*
 * Wraps a single required CardInfo under context tag 0 as the only element of the
 * SamCommandSetDetectedCardInfo sequence. The coder takes the element layout from the attributes,
 * through the shared prepared data.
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
     * SamCommandSetDetectedCardInfo ::= SEQUENCE {
     *     detectedCardInfo [0] CardInfo
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SamCommandSetDetectedCardInfo", IsSet = false)]
	public class SamCommandSetDetectedCardInfo : IASN1PreparedElement {
		
		/// <summary>
		/// Null until assigned. It has no presence flag, since the attribute marks it as not
		/// optional.
		/// </summary>
		private CardInfo detectedCardInfo_;
		
		[ASN1Element(Name = "detectedCardInfo", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public CardInfo DetectedCardInfo {
			get {
				return detectedCardInfo_;
			}
			set {
				this.detectedCardInfo_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Computed once for the type and shared by all instances through PreparedData.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCommandSetDetectedCardInfo));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
