/*
 * Wraps the single mandatory cardPresence field (tag 0) as an ASN.1 SEQUENCE for the org.bn
 * coders. The property is a plain get/set with no presence flag, so a new instance holds null
 * until it is assigned.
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
     * HFCommandResponseSelectedCardInfo ::= SEQUENCE {
     *     cardPresence [0] CardPresence
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "HFCommandResponseSelectedCardInfo", IsSet = false)]
	public class HFCommandResponseSelectedCardInfo : IASN1PreparedElement {
		
		private CardPresence cardPresence_;
		
		[ASN1Element(Name = "cardPresence", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public CardPresence CardPresence {
			get {
				return cardPresence_;
			}
			set {
				this.cardPresence_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Created once for the class and shared by all instances.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(HFCommandResponseSelectedCardInfo));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
