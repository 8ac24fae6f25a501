/*
 * Wraps the ASN.1 SEQUENCE OF SoftwareChargingEntry in a boxed type whose Value holds the entries
 * in order. Value starts null, so callers either assign a collection or call initValue before
 * adding entries with Add.
 */
using System.Collections;
using System.Collections.Generic;

using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.coders.der;
using org.bn.coders.ber;

namespace QuaroFen.Asn1.Messaging.Artemis {
	/**
	 * <code>
     * SoftwareChargingPayload ::= SEQUENCE OF SoftwareChargingEntry
     * </code>
     */
	[ASN1PreparedElement][ASN1BoxedType(Name = "SoftwareChargingPayload")]
	public   class SoftwareChargingPayload : IASN1PreparedElement {
		
		private System.Collections.Generic.ICollection<SoftwareChargingEntry> val;
		[ASN1SequenceOf(Name = "SoftwareChargingPayload", IsSetOf = false)]
		public System.Collections.Generic.ICollection<SoftwareChargingEntry> Value {
			get {
				return val;
			}
			set {
				this.val = value;
			}
		}
		
		public void initValue() {
			// Replaces any existing collection with a new empty list, discarding entries already
			// held.
			Value = new System.Collections.Generic.List<SoftwareChargingEntry>();
		}
		
		public void Add(SoftwareChargingEntry item) {
			// Appends to whatever collection Value holds, so it throws NullReferenceException if
			// neither initValue nor the setter has supplied one.
			Value.Add(item);
		}
		
		public void initWithDefaults() {
			
		}
		
		
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SoftwareChargingPayload));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
