/*
 * Boxes an org.bn BitString as the ASN.1 type CardStyle, a BIT STRING, which Format carries under
 * its own tag [3]; the coders read the attribute on Value and share one prepared-data description
 * per type.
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
     * CardStyle ::= BIT STRING
     * </code>
     */
	[ASN1PreparedElement][ASN1BoxedType(Name = "CardStyle")]
	public class CardStyle : IASN1PreparedElement {
		
		private BitString val;
		
		[ASN1BitString(Name = "")]
		public BitString Value {
			get {
				return val;
			}
			set {
				val = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(CardStyle));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
