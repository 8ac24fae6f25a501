/*
 * Models the ASN.1 SEQUENCE CoreVersionInfo, which has four elements with context tags 0 to 3. The
 * board and CPU enums are nested objects, while firmwareId and version are raw byte arrays. Only
 * firmwareId is optional, and its presence is tracked by a separate flag that its setter raises.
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
     * CoreVersionInfo ::= SEQUENCE {
     *     boardType [0] CoreBoardType,
     *     coreCPUType [1] CoreCPUType,
     *     firmwareId [2] OCTET STRING OPTIONAL,
     *     version [3] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "CoreVersionInfo", IsSet = false)]
	public class CoreVersionInfo : IASN1PreparedElement {
		
		/// <summary>
		/// Required element with tag 0. Like coreCPUType_ and version_, it starts null, and
		/// initWithDefaults does not fill it.
		/// </summary>
		private CoreBoardType boardType_;
		
		[ASN1Element(Name = "boardType", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public CoreBoardType BoardType {
			get {
				return boardType_;
			}
			set {
				this.boardType_ = value;
			}
		}
		
		private CoreCPUType coreCPUType_;
		
		[ASN1Element(Name = "coreCPUType", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public CoreCPUType CoreCPUType {
			get {
				return coreCPUType_;
			}
			set {
				this.coreCPUType_ = value;
			}
		}
		
		/// <summary>
		/// Optional element with tag 2. It is read together with firmwareId_present, not by
		/// checking for null.
		/// </summary>
		private byte[] firmwareId_;
		
		[ASN1Element(Name = "firmwareId", IsOptional = true, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] FirmwareId {
			get {
				return firmwareId_;
			}
			set {
				this.firmwareId_ = value;
				// Assigning any value, including null, marks the element present.
				firmwareId_present = true;
			}
		}
		
		/// <summary>
		/// Nothing in the class sets this flag back to false once FirmwareId has been assigned.
		/// </summary>
		private bool firmwareId_present = false;
		
		public bool isFirmwareIdPresent() {
			return firmwareId_present;
		}
		
		private byte[] version_;
		
		[ASN1Element(Name = "version", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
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
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(CoreVersionInfo));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
