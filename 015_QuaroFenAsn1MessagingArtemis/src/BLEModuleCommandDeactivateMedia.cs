/*
 * An ASN.1 NULL command with no content, encoded by type alone, exposing only the prepared
 * metadata the BinaryNotes coders use.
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
     * BLEModuleCommandDeactivateMedia ::= NULL
     * </code>
     */
	[ASN1PreparedElement][ASN1Null(Name = "BLEModuleCommandDeactivateMedia")]
	public class BLEModuleCommandDeactivateMedia : IASN1PreparedElement {
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once when the type is first used and reused afterwards.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(BLEModuleCommandDeactivateMedia));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
