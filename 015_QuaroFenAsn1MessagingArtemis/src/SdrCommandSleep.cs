/*
 * Maps the ASN.1 NULL type SdrCommandSleep to a field-less class whose attributes let the org.bn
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
     * SdrCommandSleep ::= NULL
     * </code>
     */
	[ASN1PreparedElement][ASN1Null(Name = "SdrCommandSleep")]
	public   class SdrCommandSleep : IASN1PreparedElement {
		
		
		/// <summary>
		/// Left empty because a NULL value has no fields to give defaults to.
		/// </summary>
		public void initWithDefaults() {
			
		}
		
		
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SdrCommandSleep));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
