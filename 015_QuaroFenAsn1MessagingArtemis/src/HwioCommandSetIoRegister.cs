/*
 * Holds one element of HwIoCommand's register list as an ASN.1 SEQUENCE with the single mandatory
 * INTEGER hwioCommandSleepMiliseconds under tag 0.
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
     * HwioCommandSetIoRegister ::= SEQUENCE {
     *     hwioCommandSleepMiliseconds [0] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "HwioCommandSetIoRegister", IsSet = false)]
	public class HwioCommandSetIoRegister : IASN1PreparedElement {
		
		/// <summary>
		/// Stored as int with no range attribute, so negative values and 0 pass through unchanged.
		/// A new instance holds 0 until the property is set.
		/// </summary>
		private int hwioCommandSleepMiliseconds_;
		
		[ASN1Element(Name = "hwioCommandSleepMiliseconds", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public int HwioCommandSleepMiliseconds {
			get {
				return hwioCommandSleepMiliseconds_;
			}
			set {
				this.hwioCommandSleepMiliseconds_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(HwioCommandSetIoRegister));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
