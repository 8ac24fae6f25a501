/*
 * Models an ASN.1 CHOICE with one alternative, tagged 1, that carries a version value for the
 * org.bn coders. The setter and selectKeypadResponseVersion both store the value and set the
 * selected flag.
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
     * KeypadResponse ::= CHOICE {
     *     keypadResponseVersion [1] KeypadResponseVersion
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "KeypadResponse")]
	public class KeypadResponse : IASN1PreparedElement {
		
		private KeypadResponseVersion keypadResponseVersion_;
		/// <summary>
		/// Starts false on a new instance and is never cleared by this class.
		/// </summary>
		private bool keypadResponseVersion_selected = false;
		
		[ASN1Element(Name = "keypadResponseVersion", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public KeypadResponseVersion KeypadResponseVersion {
			get {
				return keypadResponseVersion_;
			}
			set {
				selectKeypadResponseVersion(value);
			}
		}
		
		public bool isKeypadResponseVersionSelected() {
			return this.keypadResponseVersion_selected;
		}
		
		/// <summary>
		/// Sets the flag even for a null argument, so a selected alternative can still hold null.
		/// </summary>
		public void selectKeypadResponseVersion(KeypadResponseVersion val) {
			this.keypadResponseVersion_ = val;
			this.keypadResponseVersion_selected = true;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(KeypadResponse));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
