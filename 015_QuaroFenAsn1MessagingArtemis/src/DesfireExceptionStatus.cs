/*
 * Holds a value of the ASN.1 ENUMERATED type DesfireExceptionStatus. The coder reads and writes it
 * through Value, using the ASN1Enum attribute and the shared metadata.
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
     * DesfireExceptionStatus ::= ENUMERATED {
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Enum(Name = "DesfireExceptionStatus")]
	public class DesfireExceptionStatus : IASN1PreparedElement {
		/// <summary>
		/// Declares no members, so the enum has no named item for any value.
		/// </summary>
		public enum EnumType {
		}
		
		/// <summary>
		/// Starts as the underlying zero of EnumType, since initWithDefaults assigns nothing.
		/// </summary>
		private EnumType val;
		
		public EnumType Value {
			get {
				return val;
			}
			set {
				val = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(DesfireExceptionStatus));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
