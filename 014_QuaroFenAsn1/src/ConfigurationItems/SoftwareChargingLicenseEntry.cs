/*
 * Models SoftwareChargingLicenseEntry as an ASN.1 sequence with no elements, so an instance
 * carries no data and encodes as an empty sequence; SoftwareChargingLicensePayload holds a
 * SEQUENCE OF it, and its prepared data is shared per type.
 */
using System.Collections.Generic;

using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.types;

namespace QuaroFen.Asn1.ConfigurationItems {
	/**
	 * <code>
     * SoftwareChargingLicenseEntry ::= SEQUENCE {
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SoftwareChargingLicenseEntry", IsSet = false)]
	public class SoftwareChargingLicenseEntry : IASN1PreparedElement {
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SoftwareChargingLicenseEntry));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
