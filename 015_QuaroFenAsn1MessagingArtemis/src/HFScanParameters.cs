/*
 * Carries a frame protocol list as a one-field ASN.1 SEQUENCE. The field is mandatory (IsOptional
 * false) and has no presence flag, so it stays null until it is set.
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
     * HFScanParameters ::= SEQUENCE {
     *     frameProtocolList [0] FrameProtocolList
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "HFScanParameters", IsSet = false)]
	public class HFScanParameters : IASN1PreparedElement {
		
		private FrameProtocolList frameProtocolList_;
		
		/// <summary>
		/// Tag 0 is the only tag in this SEQUENCE. The setter stores the reference it is given as
		/// is, without copying or checking it.
		/// </summary>
		[ASN1Element(Name = "frameProtocolList", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public FrameProtocolList FrameProtocolList {
			get {
				return frameProtocolList_;
			}
			set {
				this.frameProtocolList_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(HFScanParameters));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
