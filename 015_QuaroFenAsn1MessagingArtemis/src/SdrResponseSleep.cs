/*
 * Maps the ASN.1 NULL type SdrResponseSleep to a field-less class whose attributes let the org.bn
 * coders encode and decode it.
 */
using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.coders.der;
using org.bn.coders.ber;

namespace QuaroFen.Asn1.Messaging.Artemis {
	/**
	 * <code>
     * SdrResponseSleep ::= NULL
     * </code>
     */
	[ASN1PreparedElement][ASN1Null(Name = "SdrResponseSleep")]
	public   class SdrResponseSleep : IASN1PreparedElement {
		
		
		public void initWithDefaults() {
			
		}
		
		
		
		/// <summary>
		/// Created once per type and shared by all instances through PreparedData.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SdrResponseSleep));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
