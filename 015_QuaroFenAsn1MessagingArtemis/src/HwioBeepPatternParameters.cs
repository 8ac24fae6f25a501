/*
 * Describes a beeper pattern as an ASN.1 SEQUENCE of five mandatory fields, tagged 0 to 4 in
 * declaration order: an initial state and its time, an alternate state and its time, and a total
 * duration. The class only stores these values for the org.bn coders. It does not check ranges or
 * any relation between the times.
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
     * HwioBeepPatternParameters ::= SEQUENCE {
     *     hwioInitialStateValue [0] HwioBeeperState,
     *     hwioInitialStateTime100ms [1] INTEGER,
     *     hwioAlternateStateValue [2] HwioBeeperState,
     *     hwioAlternateStateTime100ms [3] INTEGER,
     *     hwioTotalDurationTime100ms [4] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "HwioBeepPatternParameters", IsSet = false)]
	public class HwioBeepPatternParameters : IASN1PreparedElement {
		
		/// <summary>
		/// HwioBeeperState is a class, so this field is null until assigned, unlike the integer
		/// fields, which start at 0.
		/// </summary>
		private HwioBeeperState hwioInitialStateValue_;
		
		[ASN1Element(Name = "hwioInitialStateValue", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public HwioBeeperState HwioInitialStateValue {
			get {
				return hwioInitialStateValue_;
			}
			set {
				this.hwioInitialStateValue_ = value;
			}
		}
		
		/// <summary>
		/// A plain int with no constraint attribute, so any int value is stored, including negative
		/// ones. No scaling or conversion is applied here.
		/// </summary>
		private int hwioInitialStateTime100ms_;
		
		[ASN1Element(Name = "hwioInitialStateTime100ms", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public int HwioInitialStateTime100ms {
			get {
				return hwioInitialStateTime100ms_;
			}
			set {
				this.hwioInitialStateTime100ms_ = value;
			}
		}
		
		private HwioBeeperState hwioAlternateStateValue_;
		
		[ASN1Element(Name = "hwioAlternateStateValue", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public HwioBeeperState HwioAlternateStateValue {
			get {
				return hwioAlternateStateValue_;
			}
			set {
				this.hwioAlternateStateValue_ = value;
			}
		}
		
		private int hwioAlternateStateTime100ms_;
		
		[ASN1Element(Name = "hwioAlternateStateTime100ms", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public int HwioAlternateStateTime100ms {
			get {
				return hwioAlternateStateTime100ms_;
			}
			set {
				this.hwioAlternateStateTime100ms_ = value;
			}
		}
		
		/// <summary>
		/// Held as long while the two state times are int, even though all three are ASN.1 INTEGER.
		/// Values beyond int range fit only in this field.
		/// </summary>
		private long hwioTotalDurationTime100ms_;
		
		[ASN1Element(Name = "hwioTotalDurationTime100ms", IsOptional = false, HasTag = true, Tag = 4, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long HwioTotalDurationTime100ms {
			get {
				return hwioTotalDurationTime100ms_;
			}
			set {
				this.hwioTotalDurationTime100ms_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(HwioBeepPatternParameters));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
