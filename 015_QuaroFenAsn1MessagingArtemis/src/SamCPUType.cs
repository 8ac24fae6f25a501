/*
 * Wraps an ASN.1 ENUMERATED whose EnumType declares no members. It exposes one value and the
 * shared static prepared data.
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
     * SamCPUType ::= ENUMERATED {
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Enum(Name = "SamCPUType")]
	public class SamCPUType : IASN1PreparedElement {
		public enum EnumType {
		}
		
		/// <summary>
		/// Left at zero of EnumType by default. EnumType names no constants, so zero has no name.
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
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCPUType));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
