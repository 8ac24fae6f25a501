/*
 * Represents the SdrCommand CHOICE, with three alternatives under tags 0, 1 and 2:
 * SdrCommandReset, SdrCommandSleep, and a NoArgument for sdrCommandGetVersion. Each alternative
 * keeps a value field and a selected flag. The property setter calls the matching select method,
 * which sets that flag and clears the other two. All flags start false, so an instance has no
 * chosen alternative until one is assigned. Getters ignore the flags, so callers test the
 * is...Selected methods first.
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
     * SdrCommand ::= CHOICE {
     *     sdrCommandReset [0] SdrCommandReset,
     *     sdrCommandSleep [1] SdrCommandSleep,
     *     sdrCommandGetVersion [2] NoArgument
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "SdrCommand")]
	public class SdrCommand : IASN1PreparedElement {
		
		/// <summary>
		/// Left in place when another alternative is chosen, so reading it without checking
		/// isSdrCommandResetSelected can return an old value.
		/// </summary>
		private SdrCommandReset sdrCommandReset_;
		private bool sdrCommandReset_selected = false;
		
		[ASN1Element(Name = "sdrCommandReset", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public SdrCommandReset SdrCommandReset {
			get {
				return sdrCommandReset_;
			}
			set {
				// Delegates so that setting the property and calling the select method have the
				// same effect on the flags.
				selectSdrCommandReset(value);
			}
		}
		
		public bool isSdrCommandResetSelected() {
			return this.sdrCommandReset_selected;
		}
		
		/// <summary>
		/// Example: selectSdrCommandSleep(s) followed by selectSdrCommandReset(r) leaves only the
		/// reset flag true, yet SdrCommandSleep still returns s.
		/// </summary>
		public void selectSdrCommandReset(SdrCommandReset val) {
			this.sdrCommandReset_ = val;
			this.sdrCommandReset_selected = true;
			this.sdrCommandSleep_selected = false;
			this.sdrCommandGetVersion_selected = false;
		}
		
		private SdrCommandSleep sdrCommandSleep_;
		private bool sdrCommandSleep_selected = false;
		
		[ASN1Element(Name = "sdrCommandSleep", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public SdrCommandSleep SdrCommandSleep {
			get {
				return sdrCommandSleep_;
			}
			set {
				selectSdrCommandSleep(value);
			}
		}
		
		public bool isSdrCommandSleepSelected() {
			return this.sdrCommandSleep_selected;
		}
		
		/// <summary>
		/// Stores the value even if it is null, marks sleep as chosen, and clears the reset and
		/// getVersion flags.
		/// </summary>
		public void selectSdrCommandSleep(SdrCommandSleep val) {
			this.sdrCommandSleep_ = val;
			this.sdrCommandSleep_selected = true;
			this.sdrCommandReset_selected = false;
			this.sdrCommandGetVersion_selected = false;
		}
		
		private NoArgument sdrCommandGetVersion_;
		private bool sdrCommandGetVersion_selected = false;
		
		[ASN1Element(Name = "sdrCommandGetVersion", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public NoArgument SdrCommandGetVersion {
			get {
				return sdrCommandGetVersion_;
			}
			set {
				selectSdrCommandGetVersion(value);
			}
		}
		
		public bool isSdrCommandGetVersionSelected() {
			return this.sdrCommandGetVersion_selected;
		}
		
		/// <summary>
		/// The tag 2 alternative carries a NoArgument rather than data of its own. Selecting it
		/// clears the reset and sleep flags.
		/// </summary>
		public void selectSdrCommandGetVersion(NoArgument val) {
			this.sdrCommandGetVersion_ = val;
			this.sdrCommandGetVersion_selected = true;
			this.sdrCommandReset_selected = false;
			this.sdrCommandSleep_selected = false;
		}
		
		/// <summary>
		/// Empty, so a fresh instance keeps all three flags false.
		/// </summary>
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once per type from the attributes and shared by all instances.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SdrCommand));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
