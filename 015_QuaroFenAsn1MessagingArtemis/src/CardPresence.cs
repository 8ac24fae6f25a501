/*
 * Wraps a single required CardInfo as the only member of an ASN.1 SEQUENCE, tagged [0]; there is
 * no presence flag for it, and the setter does not check for null.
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
     * CardPresence ::= SEQUENCE {
     *     cardInfo [0] CardInfo
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "CardPresence", IsSet = false)]
	public class CardPresence : IASN1PreparedElement {
		
		private CardInfo cardInfo_;
		
		[ASN1Element(Name = "cardInfo", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public CardInfo CardInfo {
			get {
				return cardInfo_;
			}
			set {
				this.cardInfo_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Shared per type, created once by the coder factory.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(CardPresence));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
