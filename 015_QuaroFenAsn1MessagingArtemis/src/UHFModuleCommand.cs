/*
 * Models an ASN.1 CHOICE with a single alternative, tag 0, kept in a field beside a selected flag.
 * The property setter calls selectUhfModuleCommandGetVersion, which stores the value and raises
 * the flag; no other alternative exists to clear. The flag starts false and nothing here resets
 * it.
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
     * UHFModuleCommand ::= CHOICE {
     *     uhfModuleCommandGetVersion [0] UHFModuleCommandGetVersion
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "UHFModuleCommand")]
	public class UHFModuleCommand : IASN1PreparedElement {
		
		private UHFModuleCommandGetVersion uhfModuleCommandGetVersion_;
		private bool uhfModuleCommandGetVersion_selected = false;
		
		[ASN1Element(Name = "uhfModuleCommandGetVersion", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public UHFModuleCommandGetVersion UhfModuleCommandGetVersion {
			get {
				return uhfModuleCommandGetVersion_;
			}
			set {
				selectUhfModuleCommandGetVersion(value);
			}
		}
		
		public bool isUhfModuleCommandGetVersionSelected() {
			return this.uhfModuleCommandGetVersion_selected;
		}
		
		/// <summary>
		/// Raises the flag even for a null value, as nothing checks it.
		/// </summary>
		public void selectUhfModuleCommandGetVersion(UHFModuleCommandGetVersion val) {
			this.uhfModuleCommandGetVersion_ = val;
			this.uhfModuleCommandGetVersion_selected = true;
		}
		
		/// <summary>
		/// Empty, so the choice starts unselected.
		/// </summary>
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Static: built once for the class and shared by every instance.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(UHFModuleCommand));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
