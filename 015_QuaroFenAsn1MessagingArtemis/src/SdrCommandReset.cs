/*
 * Declares the ASN.1 NULL message SdrCommandReset as a class with no fields, so an encoded value
 * carries only its type, described to the org.bn coders by the attributes.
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
     * -- 
     *                                                3. Messages 
     *
     * SdrCommandReset ::= NULL
     * </code>
     */
	[ASN1PreparedElement][ASN1Null(Name = "SdrCommandReset")]
	public   class SdrCommandReset : IASN1PreparedElement {
		
		
		public void initWithDefaults() {
			
		}
		
		
		
		/// <summary>
		/// Built once by the static initializer and shared by every instance of this type.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SdrCommandReset));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
