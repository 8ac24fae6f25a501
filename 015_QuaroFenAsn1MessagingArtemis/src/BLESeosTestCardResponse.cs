/*
 * Represents a response without content as ASN.1 NULL, so only its presence in a message matters;
 * the shared static prepared data, built once for the type, guides encoding and decoding.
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
     * BLESeosTestCardResponse ::= NULL
     * </code>
     */
	[ASN1PreparedElement][ASN1Null(Name = "BLESeosTestCardResponse")]
	public class BLESeosTestCardResponse : IASN1PreparedElement {
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(BLESeosTestCardResponse));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
