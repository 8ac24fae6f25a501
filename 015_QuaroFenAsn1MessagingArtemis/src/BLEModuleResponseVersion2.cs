/*
 * Describes a version reply as an ASN.1 SEQUENCE with a required octet-string version under tag
 * [0] and an optional CPU type under tag [1], whose presence is tracked by a flag that
 * isCpuTypePresent reports.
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
     * BLEModuleResponseVersion2 ::= SEQUENCE {
     *     version [0] OCTET STRING,
     *     cpuType [1] BLEFrontEndCPUType OPTIONAL
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "BLEModuleResponseVersion2", IsSet = false)]
	public class BLEModuleResponseVersion2 : IASN1PreparedElement {
		
		/// <summary>
		/// Required member, so it has no presence flag, and the setter accepts null without
		/// checking.
		/// </summary>
		private byte[] version_;
		
		[ASN1Element(Name = "version", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] Version {
			get {
				return version_;
			}
			set {
				this.version_ = value;
			}
		}
		
		private BLEFrontEndCPUType cpuType_;
		
		[ASN1Element(Name = "cpuType", IsOptional = true, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public BLEFrontEndCPUType CpuType {
			get {
				return cpuType_;
			}
			// Any assignment, null included, marks cpuType present, and nothing in this class
			// clears the flag.
			set {
				this.cpuType_ = value;
				cpuType_present = true;
			}
		}
		
		private bool cpuType_present = false;
		
		public bool isCpuTypePresent() {
			return cpuType_present;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(BLEModuleResponseVersion2));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
