/*
 * Boxes one ASN.1 OCTET STRING as Value so the org.bn coders can encode and decode it alone.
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
     * KeypadResponseVersion ::= OCTET STRING
     * </code>
     */
	[ASN1PreparedElement][ASN1BoxedType(Name = "KeypadResponseVersion")]
	public class KeypadResponseVersion : IASN1PreparedElement {
		
		/// <summary>
		/// Holds the caller's array reference rather than a copy, and is null until Value is set.
		/// </summary>
		private byte[] val;
		
		[ASN1OctetString(Name = "")]
		public byte[] Value {
			get {
				return val;
			}
			set {
				val = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(KeypadResponseVersion));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
