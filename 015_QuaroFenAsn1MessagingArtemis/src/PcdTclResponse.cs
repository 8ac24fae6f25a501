/*
 * Holds an ASN.1 SEQUENCE with a required RfStatus under tag [0] and an optional OCTET STRING
 * under tag [1]. The optional field carries its own presence flag, which isRapduPresent reports.
 * The coder reads the layout from the cached static prepared data.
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
     * PcdTclResponse ::= SEQUENCE {
     *     status [0] RfStatus,
     *     rapdu [1] OCTET STRING OPTIONAL
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "PcdTclResponse", IsSet = false)]
	public class PcdTclResponse : IASN1PreparedElement {
		
		private RfStatus status_;
		
		[ASN1Element(Name = "status", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public RfStatus Status {
			get {
				return status_;
			}
			set {
				this.status_ = value;
			}
		}
		
		private byte[] rapdu_;
		
		[ASN1Element(Name = "rapdu", IsOptional = true, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] Rapdu {
			get {
				return rapdu_;
			}
			set {
				this.rapdu_ = value;
				// Any assignment marks the field present, including an assignment of null. No code
				// path sets the flag back to false.
				rapdu_present = true;
			}
		}
		
		private bool rapdu_present = false;
		
		public bool isRapduPresent() {
			return rapdu_present;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(PcdTclResponse));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
		
		/// <summary>
		/// Values of Status, as hex text.
		/// </summary>
		public static class StatusCodes {
			/// <summary>
			/// Status holds bytes, so it must be written as hex text before it can be compared
			/// here. For example, a one-byte status of zero written as two hex digits matches this
			/// constant.
			/// </summary>
			public const string OK = "00";
		}
	}

}
