/*
 * Represents SamResponseGetContentElement2 as an ASN.1 SEQUENCE with no components. Instances
 * carry no fields, and the SamResponse2 choice uses this type for its tag 4 alternative.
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
     * SamResponseGetContentElement2 ::= SEQUENCE {
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SamResponseGetContentElement2", IsSet = false)]
	public class SamResponseGetContentElement2 : IASN1PreparedElement {
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once for the type from its attributes and shared by all instances through
		/// PreparedData.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamResponseGetContentElement2));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
