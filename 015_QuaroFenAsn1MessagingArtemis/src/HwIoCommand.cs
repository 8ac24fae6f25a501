/*
 * Models a hardware I/O command as an ASN.1 CHOICE between a list of HwioCommandSetIoRegister
 * entries (tag 0) and a HwioCommandSetPatternControl (tag 1). The property setters delegate to the
 * select methods. Each select method sets its own flag and clears the other one, so at most one
 * alternative is marked chosen. Values of a deselected alternative are kept, so the is...Selected
 * methods, not null checks, show which alternative holds.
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
     * HwIoCommand ::= CHOICE {
     *     hwioCommandSetIoRegisters [0] SEQUENCE OF HwioCommandSetIoRegister,
     *     hwioCommandSetPatternControl [1] HwioCommandSetPatternControl
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "HwIoCommand")]
	public class HwIoCommand : IASN1PreparedElement {
		
		/// <summary>
		/// Holds the caller's collection reference, so later adds or removes on that collection
		/// change what this command carries. A null or empty collection is stored as given, because
		/// nothing here checks it.
		/// </summary>
		private System.Collections.Generic.ICollection<HwioCommandSetIoRegister> hwioCommandSetIoRegisters_;
		private bool hwioCommandSetIoRegisters_selected = false;
		
		[ASN1Element(Name = "hwioCommandSetIoRegisters", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1SequenceOf(Name = "hwioCommandSetIoRegisters", IsSetOf = false)]
		public System.Collections.Generic.ICollection<HwioCommandSetIoRegister> HwioCommandSetIoRegisters {
			get {
				return hwioCommandSetIoRegisters_;
			}
			set {
				selectHwioCommandSetIoRegisters(value);
			}
		}
		
		public bool isHwioCommandSetIoRegistersSelected() {
			return this.hwioCommandSetIoRegisters_selected;
		}
		
		public void selectHwioCommandSetIoRegisters(System.Collections.Generic.ICollection<HwioCommandSetIoRegister> val) {
			this.hwioCommandSetIoRegisters_ = val;
			this.hwioCommandSetIoRegisters_selected = true;
			this.hwioCommandSetPatternControl_selected = false;
		}
		
		private HwioCommandSetPatternControl hwioCommandSetPatternControl_;
		private bool hwioCommandSetPatternControl_selected = false;
		
		[ASN1Element(Name = "hwioCommandSetPatternControl", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public HwioCommandSetPatternControl HwioCommandSetPatternControl {
			get {
				return hwioCommandSetPatternControl_;
			}
			set {
				selectHwioCommandSetPatternControl(value);
			}
		}
		
		public bool isHwioCommandSetPatternControlSelected() {
			return this.hwioCommandSetPatternControl_selected;
		}
		
		/// <summary>
		/// Selecting the pattern control clears the register-list flag but leaves
		/// hwioCommandSetIoRegisters_ as it was.
		/// </summary>
		public void selectHwioCommandSetPatternControl(HwioCommandSetPatternControl val) {
			this.hwioCommandSetPatternControl_ = val;
			this.hwioCommandSetPatternControl_selected = true;
			this.hwioCommandSetIoRegisters_selected = false;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(HwIoCommand));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
