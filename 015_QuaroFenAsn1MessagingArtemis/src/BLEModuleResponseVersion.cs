/*
 * Declares a fieldless reply encoded as ASN.1 NULL; nothing is stored per instance, and the static
 * prepared data created from this type serves the coder for all of them.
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
     * BLEModuleResponseVersion ::= NULL
     * </code>
     */
	[ASN1PreparedElement][ASN1Null(Name = "BLEModuleResponseVersion")]
	public class BLEModuleResponseVersion : IASN1PreparedElement {
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(BLEModuleResponseVersion));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
