/*
 * Models an ASN.1 CHOICE of three HF operations: set field off, scan field for card with
 * HFScanParameters, and a TCL transceive carrying a PcdTclCommand, tagged [0] to [2]. Each
 * property setter calls its select method, which stores the value, raises its own flag and clears
 * the other two. The coder reads the is...Selected methods to find the chosen alternative.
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
     * HFCommand ::= CHOICE {
     *     hfCommandSetFieldOff [0] HFCommandSetFieldOff,
     *     hfCommandScanFieldForCard [1] HFScanParameters,
     *     hfCommandTclTransceive [2] PcdTclCommand
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "HFCommand")]
	public class HFCommand : IASN1PreparedElement {
		
		private HFCommandSetFieldOff hfCommandSetFieldOff_;
		/// <summary>
		/// All three flags start false, so a new HFCommand has no alternative chosen.
		/// </summary>
		private bool hfCommandSetFieldOff_selected = false;
		
		[ASN1Element(Name = "hfCommandSetFieldOff", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public HFCommandSetFieldOff HfCommandSetFieldOff {
			get {
				return hfCommandSetFieldOff_;
			}
			set {
				selectHfCommandSetFieldOff(value);
			}
		}
		
		public bool isHfCommandSetFieldOffSelected() {
			return this.hfCommandSetFieldOff_selected;
		}
		
		/// <summary>
		/// Clears the other flags but leaves their fields untouched, so a stale object can remain
		/// in an unselected alternative. Passing null still selects this one.
		/// </summary>
		public void selectHfCommandSetFieldOff(HFCommandSetFieldOff val) {
			this.hfCommandSetFieldOff_ = val;
			this.hfCommandSetFieldOff_selected = true;
			this.hfCommandScanFieldForCard_selected = false;
			this.hfCommandTclTransceive_selected = false;
		}
		
		private HFScanParameters hfCommandScanFieldForCard_;
		private bool hfCommandScanFieldForCard_selected = false;
		
		[ASN1Element(Name = "hfCommandScanFieldForCard", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public HFScanParameters HfCommandScanFieldForCard {
			get {
				return hfCommandScanFieldForCard_;
			}
			set {
				selectHfCommandScanFieldForCard(value);
			}
		}
		
		public bool isHfCommandScanFieldForCardSelected() {
			return this.hfCommandScanFieldForCard_selected;
		}
		
		public void selectHfCommandScanFieldForCard(HFScanParameters val) {
			this.hfCommandScanFieldForCard_ = val;
			this.hfCommandScanFieldForCard_selected = true;
			this.hfCommandSetFieldOff_selected = false;
			this.hfCommandTclTransceive_selected = false;
		}
		
		private PcdTclCommand hfCommandTclTransceive_;
		private bool hfCommandTclTransceive_selected = false;
		
		[ASN1Element(Name = "hfCommandTclTransceive", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public PcdTclCommand HfCommandTclTransceive {
			get {
				return hfCommandTclTransceive_;
			}
			set {
				selectHfCommandTclTransceive(value);
			}
		}
		
		public bool isHfCommandTclTransceiveSelected() {
			return this.hfCommandTclTransceive_selected;
		}
		
		/// <summary>
		/// Selecting the transceive alternative clears both other flags; adding a fourth
		/// alternative needs its flag cleared here and in the other select methods.
		/// </summary>
		public void selectHfCommandTclTransceive(PcdTclCommand val) {
			this.hfCommandTclTransceive_ = val;
			this.hfCommandTclTransceive_selected = true;
			this.hfCommandSetFieldOff_selected = false;
			this.hfCommandScanFieldForCard_selected = false;
		}
		
		/// <summary>
		/// Chooses no alternative, so callers must select one before encoding.
		/// </summary>
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(HFCommand));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
