/*
 * Describes a content element request as an ASN.1 SEQUENCE with one mandatory field at tag 0 and
 * six OPTIONAL fields at tags 1 to 6. Each optional field has a presence flag that its setter
 * raises, and the is...Present methods report it, so callers can tell a field that was set from
 * one that was not. On a fresh instance the mandatory field is unset and all six flags are false.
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
     * SamCommandGetContentElement ::= SEQUENCE {
     *     contentElementTag [0] ContentElementTag,
     *     detectedCardInfo [1] CardInfo OPTIONAL,
     *     soRootOID [2] OCTET STRING OPTIONAL,
     *     pinEntryInfo [3] OCTET STRING OPTIONAL,
     *     exitRfAction [4] ExitRfAction OPTIONAL,
     *     seosSoTag [5] INTEGER OPTIONAL,
     *     mediaTypeFilter [6] MediaTypeFilter OPTIONAL
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SamCommandGetContentElement", IsSet = false)]
	public class SamCommandGetContentElement : IASN1PreparedElement {
		
		/// <summary>
		/// Mandatory, so it has no presence flag; it is null until assigned.
		/// </summary>
		private ContentElementTag contentElementTag_;
		
		[ASN1Element(Name = "contentElementTag", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public ContentElementTag ContentElementTag {
			get {
				return contentElementTag_;
			}
			set {
				this.contentElementTag_ = value;
			}
		}
		
		private CardInfo detectedCardInfo_;
		
		[ASN1Element(Name = "detectedCardInfo", IsOptional = true, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public CardInfo DetectedCardInfo {
			get {
				return detectedCardInfo_;
			}
			// Any assignment, including null, marks the field present, and nothing in this class
			// lowers the flag again. Example: setting DetectedCardInfo = null leaves
			// isDetectedCardInfoPresent() returning true with a null value.
			set {
				this.detectedCardInfo_ = value;
				detectedCardInfo_present = true;
			}
		}
		
		private bool detectedCardInfo_present = false;
		
		public bool isDetectedCardInfoPresent() {
			return detectedCardInfo_present;
		}
		
		private byte[] soRootOID_;
		
		[ASN1Element(Name = "soRootOID", IsOptional = true, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] SoRootOID {
			get {
				return soRootOID_;
			}
			// Same rule as DetectedCardInfo: the array reference is stored without copying, and
			// the flag stays true once set.
			set {
				this.soRootOID_ = value;
				soRootOID_present = true;
			}
		}
		
		private bool soRootOID_present = false;
		
		public bool isSoRootOIDPresent() {
			return soRootOID_present;
		}
		
		private byte[] pinEntryInfo_;
		
		[ASN1Element(Name = "pinEntryInfo", IsOptional = true, HasTag = true, Tag = 3, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] PinEntryInfo {
			get {
				return pinEntryInfo_;
			}
			set {
				this.pinEntryInfo_ = value;
				pinEntryInfo_present = true;
			}
		}
		
		private bool pinEntryInfo_present = false;
		
		public bool isPinEntryInfoPresent() {
			return pinEntryInfo_present;
		}
		
		private ExitRfAction exitRfAction_;
		
		[ASN1Element(Name = "exitRfAction", IsOptional = true, HasTag = true, Tag = 4, HasDefaultValue = false)]
		public ExitRfAction ExitRfAction {
			get {
				return exitRfAction_;
			}
			set {
				this.exitRfAction_ = value;
				exitRfAction_present = true;
			}
		}
		
		private bool exitRfAction_present = false;
		
		public bool isExitRfActionPresent() {
			return exitRfAction_present;
		}
		
		/// <summary>
		/// Declared as int, unlike the long used by most INTEGER fields in these files, so values
		/// outside the int range cannot be set here.
		/// </summary>
		private int seosSoTag_;
		
		[ASN1Element(Name = "seosSoTag", IsOptional = true, HasTag = true, Tag = 5, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public int SeosSoTag {
			get {
				return seosSoTag_;
			}
			// Setting 0 still marks the field present, so the default 0 and an explicit 0 differ
			// only in the flag.
			set {
				this.seosSoTag_ = value;
				seosSoTag_present = true;
			}
		}
		
		private bool seosSoTag_present = false;
		
		public bool isSeosSoTagPresent() {
			return seosSoTag_present;
		}
		
		private MediaTypeFilter mediaTypeFilter_;
		
		[ASN1Element(Name = "mediaTypeFilter", IsOptional = true, HasTag = true, Tag = 6, HasDefaultValue = false)]
		public MediaTypeFilter MediaTypeFilter {
			get {
				return mediaTypeFilter_;
			}
			set {
				this.mediaTypeFilter_ = value;
				mediaTypeFilter_present = true;
			}
		}
		
		private bool mediaTypeFilter_present = false;
		
		public bool isMediaTypeFilterPresent() {
			return mediaTypeFilter_present;
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Shared per-type metadata covering all seven fields.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCommandGetContentElement));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
