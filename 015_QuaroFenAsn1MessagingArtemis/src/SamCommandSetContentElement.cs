/*
 * Holds the SamCommandSetContentElement sequence as properties whose ASN1Element attributes give
 * the coder each element's name, context tag and optionality. The four required elements are plain
 * get/set pairs. The two optional ones, exitRfAction and detectedCardInfo, also set a presence
 * flag in their setters, and callers query it through isExitRfActionPresent and
 * isDetectedCardInfoPresent. A new instance has neither optional element present, and no member
 * here clears a flag once it is set.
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
     * SamCommandSetContentElement ::= SEQUENCE {
     *     contentElementTag [0] ContentElementTag,
     *     newData [1] OCTET STRING,
     *     soOID [2] OCTET STRING,
     *     soRootOIDLen [3] INTEGER,
     *     exitRfAction [4] ExitRfAction OPTIONAL,
     *     detectedCardInfo [5] CardInfo OPTIONAL
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SamCommandSetContentElement", IsSet = false)]
	public class SamCommandSetContentElement : IASN1PreparedElement {
		
		/// <summary>
		/// Required element under context tag 0. It is null until assigned and has no presence
		/// flag.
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
		
		/// <summary>
		/// Required OCTET STRING under tag 1. The setter keeps the caller's array reference, so
		/// later changes to that array show up here.
		/// </summary>
		private byte[] newData_;
		
		[ASN1Element(Name = "newData", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] NewData {
			get {
				return newData_;
			}
			set {
				this.newData_ = value;
			}
		}
		
		private byte[] soOID_;
		
		[ASN1Element(Name = "soOID", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] SoOID {
			get {
				return soOID_;
			}
			set {
				this.soOID_ = value;
			}
		}
		
		/// <summary>
		/// An int, so it reads 0 until assigned and cannot be left null the way the reference-typed
		/// elements can.
		/// </summary>
		private int soRootOIDLen_;
		
		[ASN1Element(Name = "soRootOIDLen", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public int SoRootOIDLen {
			get {
				return soRootOIDLen_;
			}
			set {
				this.soRootOIDLen_ = value;
			}
		}
		
		private ExitRfAction exitRfAction_;
		
		[ASN1Element(Name = "exitRfAction", IsOptional = true, HasTag = true, Tag = 4, HasDefaultValue = false)]
		public ExitRfAction ExitRfAction {
			get {
				return exitRfAction_;
			}
			set {
				this.exitRfAction_ = value;
				// Any assignment, null included, marks the element present, and nothing in the
				// class sets the flag back to false.
				exitRfAction_present = true;
			}
		}
		
		/// <summary>
		/// Starts false, so a new instance reports exitRfAction as absent until its setter runs.
		/// </summary>
		private bool exitRfAction_present = false;
		
		public bool isExitRfActionPresent() {
			return exitRfAction_present;
		}
		
		private CardInfo detectedCardInfo_;
		
		[ASN1Element(Name = "detectedCardInfo", IsOptional = true, HasTag = true, Tag = 5, HasDefaultValue = false)]
		public CardInfo DetectedCardInfo {
			get {
				return detectedCardInfo_;
			}
			set {
				this.detectedCardInfo_ = value;
				// Same rule as exitRfAction: the flag follows the act of assigning, not whether
				// the value is null.
				detectedCardInfo_present = true;
			}
		}
		
		private bool detectedCardInfo_present = false;
		
		public bool isDetectedCardInfoPresent() {
			return detectedCardInfo_present;
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once for the type from these attributes and shared by all instances.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCommandSetContentElement));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
