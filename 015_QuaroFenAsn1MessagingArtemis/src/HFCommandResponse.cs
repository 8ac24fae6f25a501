/*
 * Holds one HF command response as an ASN.1 CHOICE for the org.bn coders. The three alternatives
 * are an acknowledgement (tag 0), selected-card information (tag 1) and a TCL response (tag 2).
 * Each alternative has a value field, a selected flag, a property whose setter calls the matching
 * select method, and an is...Selected query. A select method stores its value, sets its own flag
 * and clears the other two, so at most one flag is true, and a new instance has none set.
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
     * HFCommandResponse ::= CHOICE {
     *     hfCommandResponseAck [0] NoArgument,
     *     hfCommandResponseSelectedCardInfo [1] HFCommandResponseSelectedCardInfo,
     *     hfCommandResponseTcl [2] PcdTclResponse
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "HFCommandResponse")]
	public class HFCommandResponse : IASN1PreparedElement {
		
		/// <summary>
		/// Value of alternative 0. It keeps its last contents after another alternative is
		/// selected, so read it only while hfCommandResponseAck_selected is true.
		/// </summary>
		private NoArgument hfCommandResponseAck_;
		private bool hfCommandResponseAck_selected = false;
		
		/// <summary>
		/// Assigning this property runs selectHfCommandResponseAck, so it also changes which
		/// alternative is chosen. Reading it never checks the flag.
		/// </summary>
		[ASN1Element(Name = "hfCommandResponseAck", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public NoArgument HfCommandResponseAck {
			get {
				return hfCommandResponseAck_;
			}
			set {
				selectHfCommandResponseAck(value);
			}
		}
		
		public bool isHfCommandResponseAckSelected() {
			return this.hfCommandResponseAck_selected;
		}
		
		/// <summary>
		/// Example: after selectHfCommandResponseTcl(x), calling this sets Ack_selected to true and
		/// Tcl_selected to false, while hfCommandResponseTcl_ still holds x.
		/// </summary>
		public void selectHfCommandResponseAck(NoArgument val) {
			this.hfCommandResponseAck_ = val;
			this.hfCommandResponseAck_selected = true;
			this.hfCommandResponseSelectedCardInfo_selected = false;
			this.hfCommandResponseTcl_selected = false;
		}
		
		private HFCommandResponseSelectedCardInfo hfCommandResponseSelectedCardInfo_;
		private bool hfCommandResponseSelectedCardInfo_selected = false;
		
		[ASN1Element(Name = "hfCommandResponseSelectedCardInfo", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public HFCommandResponseSelectedCardInfo HfCommandResponseSelectedCardInfo {
			get {
				return hfCommandResponseSelectedCardInfo_;
			}
			set {
				selectHfCommandResponseSelectedCardInfo(value);
			}
		}
		
		public bool isHfCommandResponseSelectedCardInfoSelected() {
			return this.hfCommandResponseSelectedCardInfo_selected;
		}
		
		/// <summary>
		/// Follows the same pattern for tag 1. An alternative added to the CHOICE must have its
		/// flag cleared here and in each of the other select methods.
		/// </summary>
		public void selectHfCommandResponseSelectedCardInfo(HFCommandResponseSelectedCardInfo val) {
			this.hfCommandResponseSelectedCardInfo_ = val;
			this.hfCommandResponseSelectedCardInfo_selected = true;
			this.hfCommandResponseAck_selected = false;
			this.hfCommandResponseTcl_selected = false;
		}
		
		private PcdTclResponse hfCommandResponseTcl_;
		private bool hfCommandResponseTcl_selected = false;
		
		[ASN1Element(Name = "hfCommandResponseTcl", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public PcdTclResponse HfCommandResponseTcl {
			get {
				return hfCommandResponseTcl_;
			}
			set {
				selectHfCommandResponseTcl(value);
			}
		}
		
		public bool isHfCommandResponseTclSelected() {
			return this.hfCommandResponseTcl_selected;
		}
		
		public void selectHfCommandResponseTcl(PcdTclResponse val) {
			this.hfCommandResponseTcl_ = val;
			this.hfCommandResponseTcl_selected = true;
			this.hfCommandResponseAck_selected = false;
			this.hfCommandResponseSelectedCardInfo_selected = false;
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once per class and shared by every instance, and PreparedData returns this same
		/// object.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(HFCommandResponse));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
