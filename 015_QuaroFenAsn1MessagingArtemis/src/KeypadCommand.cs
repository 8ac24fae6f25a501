/*
 * Models an ASN.1 CHOICE with a single alternative, tagged 1, for the org.bn coders. The property
 * setter routes through selectKeypadCommandGetVersion, which stores the value and raises the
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
     * KeypadCommand ::= CHOICE {
     *     keypadCommandGetVersion [1] KeypadCommandGetVersion
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "KeypadCommand")]
	public class KeypadCommand : IASN1PreparedElement {
		
		private KeypadCommandGetVersion keypadCommandGetVersion_;
		/// <summary>
		/// False on a new instance. Nothing in this class resets it once it is set, since there is
		/// no other alternative to switch to.
		/// </summary>
		private bool keypadCommandGetVersion_selected = false;
		
		[ASN1Element(Name = "keypadCommandGetVersion", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public KeypadCommandGetVersion KeypadCommandGetVersion {
			get {
				return keypadCommandGetVersion_;
			}
			set {
				selectKeypadCommandGetVersion(value);
			}
		}
		
		public bool isKeypadCommandGetVersionSelected() {
			return this.keypadCommandGetVersion_selected;
		}
		
		/// <summary>
		/// Marks the alternative selected even when val is null.
		/// </summary>
		public void selectKeypadCommandGetVersion(KeypadCommandGetVersion val) {
			this.keypadCommandGetVersion_ = val;
			this.keypadCommandGetVersion_selected = true;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(KeypadCommand));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
