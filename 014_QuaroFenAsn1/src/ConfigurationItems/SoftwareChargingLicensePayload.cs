/*
 * Models the ASN.1 sequence SoftwareChargingLicensePayload: a list of SoftwareChargingLicenseEntry
 * values under tag [0] followed by a DigestInfo under tag [1]. The org.bn coders take element
 * order and tagging from the attributes on the two properties and share one prepared-data
 * description per type.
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
     * SoftwareChargingLicensePayload ::= SEQUENCE {
     *     softwareChargingLicenseEntry [0] SEQUENCE OF SoftwareChargingLicenseEntry,
     *     digestInfo [1] DigestInfo
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SoftwareChargingLicensePayload", IsSet = false)]
	public class SoftwareChargingLicensePayload : IASN1PreparedElement {
		
		/// <summary>
		/// Starts null, and nothing in this class creates the collection, so a caller assigns one,
		/// even an empty one for no entries, before encoding.
		/// </summary>
		private System.Collections.Generic.ICollection<SoftwareChargingLicenseEntry> softwareChargingLicenseEntry_;
		
		[ASN1Element(Name = "softwareChargingLicenseEntry", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1SequenceOf(Name = "softwareChargingLicenseEntry", IsSetOf = false)]
		public System.Collections.Generic.ICollection<SoftwareChargingLicenseEntry> SoftwareChargingLicenseEntry {
			get {
				return softwareChargingLicenseEntry_;
			}
			set {
				this.softwareChargingLicenseEntry_ = value;
			}
		}
		
		/// <summary>
		/// Also null until set; its own element is the digest octet string.
		/// </summary>
		private DigestInfo digestInfo_;
		
		[ASN1Element(Name = "digestInfo", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public DigestInfo DigestInfo {
			get {
				return digestInfo_;
			}
			set {
				this.digestInfo_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SoftwareChargingLicensePayload));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
