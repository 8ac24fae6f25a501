/*
 * Describes a detected card as an ASN.1 SEQUENCE: a required csn octet string under tag [0], then
 * four optional fields tagged [1] to [4]. Each optional property has a private presence flag that
 * starts false and turns true on any assignment, and the matching is...Present method reports it.
 * Nothing resets a flag, so a reused instance keeps reporting fields that were assigned earlier.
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
     * CardInfo ::= SEQUENCE {
     *     csn [0] OCTET STRING,
     *     sak [1] OCTET STRING OPTIONAL,
     *     atsOrAtqbOrAtr [2] OCTET STRING OPTIONAL,
     *     cid [3] OCTET STRING OPTIONAL,
     *     protocol [4] FrameProtocolList OPTIONAL
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "CardInfo", IsSet = false)]
	public class CardInfo : IASN1PreparedElement {
		
		/// <summary>
		/// Required member with no presence flag; the setter stores whatever array it gets,
		/// including null.
		/// </summary>
		private byte[] csn_;
		
		[ASN1Element(Name = "csn", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] Csn {
			get {
				return csn_;
			}
			set {
				this.csn_ = value;
			}
		}
		
		private byte[] sak_;
		
		[ASN1Element(Name = "sak", IsOptional = true, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] Sak {
			get {
				return sak_;
			}
			set {
				this.sak_ = value;
				// Set on every assignment, even of null, so assigning null still counts as
				// present.
				sak_present = true;
			}
		}
		
		private bool sak_present = false;
		
		public bool isSakPresent() {
			return sak_present;
		}
		
		private byte[] atsOrAtqbOrAtr_;
		
		[ASN1Element(Name = "atsOrAtqbOrAtr", IsOptional = true, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] AtsOrAtqbOrAtr {
			get {
				return atsOrAtqbOrAtr_;
			}
			set {
				this.atsOrAtqbOrAtr_ = value;
				atsOrAtqbOrAtr_present = true;
			}
		}
		
		private bool atsOrAtqbOrAtr_present = false;
		
		public bool isAtsOrAtqbOrAtrPresent() {
			return atsOrAtqbOrAtr_present;
		}
		
		private byte[] cid_;
		
		[ASN1Element(Name = "cid", IsOptional = true, HasTag = true, Tag = 3, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] Cid {
			get {
				return cid_;
			}
			set {
				this.cid_ = value;
				cid_present = true;
			}
		}
		
		private bool cid_present = false;
		
		public bool isCidPresent() {
			return cid_present;
		}
		
		/// <summary>
		/// Optional nested element under context tag [4]; its own encoding is defined by
		/// FrameProtocolList.
		/// </summary>
		private FrameProtocolList protocol_;
		
		[ASN1Element(Name = "protocol", IsOptional = true, HasTag = true, Tag = 4, HasDefaultValue = false)]
		public FrameProtocolList Protocol {
			get {
				return protocol_;
			}
			set {
				this.protocol_ = value;
				protocol_present = true;
			}
		}
		
		private bool protocol_present = false;
		
		public bool isProtocolPresent() {
			return protocol_present;
		}
		
		/// <summary>
		/// Leaves every field unset, so all optional flags stay false until assigned.
		/// </summary>
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once from this type by the coder factory and shared by every CardInfo.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(CardInfo));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
