/*
 * Holds the SamVersionInfo sequence: a required SamCPUType under tag 0, an optional firmwareId
 * octet string under tag 1, and a required version octet string under tag 2. Only firmwareId has a
 * presence flag. Its setter raises the flag, and callers read it through isFirmwareIdPresent.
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
     * SamVersionInfo ::= SEQUENCE {
     *     samCPUType [0] SamCPUType,
     *     firmwareId [1] OCTET STRING OPTIONAL,
     *     version [2] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SamVersionInfo", IsSet = false)]
	public class SamVersionInfo : IASN1PreparedElement {
		
		/// <summary>
		/// Required element under tag 0, null until assigned.
		/// </summary>
		private SamCPUType samCPUType_;
		
		[ASN1Element(Name = "samCPUType", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public SamCPUType SamCPUType {
			get {
				return samCPUType_;
			}
			set {
				this.samCPUType_ = value;
			}
		}
		
		private byte[] firmwareId_;
		
		[ASN1Element(Name = "firmwareId", IsOptional = true, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] FirmwareId {
			get {
				return firmwareId_;
			}
			set {
				this.firmwareId_ = value;
				// Assigning any value, null included, marks firmwareId present, and nothing here
				// clears the mark.
				firmwareId_present = true;
			}
		}
		
		/// <summary>
		/// False on a new instance, so firmwareId counts as absent until its setter is called.
		/// </summary>
		private bool firmwareId_present = false;
		
		public bool isFirmwareIdPresent() {
			return firmwareId_present;
		}
		
		/// <summary>
		/// Required, so it has no flag. It holds the caller's array reference, or null until
		/// assigned.
		/// </summary>
		private byte[] version_;
		
		[ASN1Element(Name = "version", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] Version {
			get {
				return version_;
			}
			set {
				this.version_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once per type and shared by all instances.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamVersionInfo));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
