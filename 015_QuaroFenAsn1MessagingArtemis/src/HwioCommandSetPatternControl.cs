/*
 * Models an ASN.1 CHOICE with a single alternative, a HwioBeepPatternParameters under tag 0, which
 * HwIoCommand uses as its pattern-control alternative.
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
     * HwioCommandSetPatternControl ::= CHOICE {
     *     hwioCommandBeepControl [0] HwioBeepPatternParameters
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "HwioCommandSetPatternControl")]
	public class HwioCommandSetPatternControl : IASN1PreparedElement {
		
		/// <summary>
		/// The selected flag starts false, so a new instance has no chosen alternative until the
		/// property or selectHwioCommandBeepControl is used.
		/// </summary>
		private HwioBeepPatternParameters hwioCommandBeepControl_;
		private bool hwioCommandBeepControl_selected = false;
		
		[ASN1Element(Name = "hwioCommandBeepControl", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public HwioBeepPatternParameters HwioCommandBeepControl {
			get {
				return hwioCommandBeepControl_;
			}
			set {
				selectHwioCommandBeepControl(value);
			}
		}
		
		public bool isHwioCommandBeepControlSelected() {
			return this.hwioCommandBeepControl_selected;
		}
		
		/// <summary>
		/// With only one alternative there is no other flag to clear. If an alternative is added to
		/// the CHOICE, its flag must be cleared here, and this flag must be cleared in the new
		/// select method.
		/// </summary>
		public void selectHwioCommandBeepControl(HwioBeepPatternParameters val) {
			this.hwioCommandBeepControl_ = val;
			this.hwioCommandBeepControl_selected = true;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(HwioCommandSetPatternControl));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
