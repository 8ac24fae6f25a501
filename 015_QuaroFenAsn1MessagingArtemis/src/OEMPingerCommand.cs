/*
 * Models an ASN.1 CHOICE with one alternative, tagged [0], whose value is an ASN.1 NULL type. The
 * org.bn coder encodes and decodes it through the static prepared data built from the attributes.
 * The property setter delegates to selectOemPingerCommandGetVersion, so the stored value and the
 * selection flag always change together.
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
     * OEMPingerCommand ::= CHOICE {
     *     oemPingerCommandGetVersion [0] OEMPingerCommandGetVersion
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "OEMPingerCommand")]
	public class OEMPingerCommand : IASN1PreparedElement {
		
		private OEMPingerCommandGetVersion oemPingerCommandGetVersion_;
		/// <summary>
		/// Starts false and is set only by selectOemPingerCommandGetVersion. Nothing clears it, so
		/// after any select call it stays true, even if null was passed.
		/// </summary>
		private bool oemPingerCommandGetVersion_selected = false;
		
		[ASN1Element(Name = "oemPingerCommandGetVersion", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public OEMPingerCommandGetVersion OemPingerCommandGetVersion {
			get {
				return oemPingerCommandGetVersion_;
			}
			set {
				selectOemPingerCommandGetVersion(value);
			}
		}
		
		public bool isOemPingerCommandGetVersionSelected() {
			return this.oemPingerCommandGetVersion_selected;
		}
		
		public void selectOemPingerCommandGetVersion(OEMPingerCommandGetVersion val) {
			this.oemPingerCommandGetVersion_ = val;
			this.oemPingerCommandGetVersion_selected = true;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(OEMPingerCommand));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
