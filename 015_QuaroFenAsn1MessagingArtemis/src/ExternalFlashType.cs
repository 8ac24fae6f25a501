/*
 * Wraps an ASN.1 ENUMERATED with one declared value, None, exposed through Value for the coder.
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
     * ExternalFlashType ::= ENUMERATED {
     *     None(0)
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Enum(Name = "ExternalFlashType")]
	public class ExternalFlashType : IASN1PreparedElement {
		/// <summary>
		/// Only None = 0 is declared, so a new instance's default Value already equals None.
		/// </summary>
		public enum EnumType {
			[ASN1EnumItem(Name = "None", HasTag = true, Tag = 0)]
			None = 0
		}
		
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
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ExternalFlashType));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
