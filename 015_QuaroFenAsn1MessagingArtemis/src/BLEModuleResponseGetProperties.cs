/*
 * Maps an ASN.1 SEQUENCE with the same two OCTET STRING fields and tags as the set-configuration
 * command, a message timer interval tagged 0 and a fragment timer interval tagged 1. Neither is
 * marked optional, and both are read through the metadata cached per type.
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
     * BLEModuleResponseGetProperties ::= SEQUENCE {
     *     messageTimerInterval [0] OCTET STRING,
     *     fragmentTimerInterval [1] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "BLEModuleResponseGetProperties", IsSet = false)]
	public class BLEModuleResponseGetProperties : IASN1PreparedElement {
		
		/// <summary>
		/// Raw bytes with no size constraint declared, so any length decodes and the number format
		/// is up to the caller.
		/// </summary>
		private byte[] messageTimerInterval_;
		
		[ASN1Element(Name = "messageTimerInterval", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] MessageTimerInterval {
			get {
				return messageTimerInterval_;
			}
			set {
				this.messageTimerInterval_ = value;
			}
		}
		
		/// <summary>
		/// Tag 1 tells this field apart from the first one, since both share the OCTET STRING type.
		/// </summary>
		private byte[] fragmentTimerInterval_;
		
		[ASN1Element(Name = "fragmentTimerInterval", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] FragmentTimerInterval {
			get {
				return fragmentTimerInterval_;
			}
			set {
				this.fragmentTimerInterval_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Created once per type and shared by every instance.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(BLEModuleResponseGetProperties));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
