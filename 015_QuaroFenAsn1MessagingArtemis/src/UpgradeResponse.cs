/*
 * Models the ASN.1 CHOICE UpgradeResponse for the org.bn coders; its only alternative is a
 * context-tagged [0] OCTET STRING. Writing the property or calling the select method stores the
 * bytes and raises the selected flag, which callers can test. The prepared coder data is built
 * once per type and shared by all instances.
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
     * UpgradeResponse ::= CHOICE {
     *     upgradeResponseGetNextAvailableAddress [0] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "UpgradeResponse")]
	public class UpgradeResponse : IASN1PreparedElement {
		
		private byte[] upgradeResponseGetNextAvailableAddress_;
		/// <summary>
		/// Starts false and nothing here resets it, so once the alternative is selected it stays
		/// selected.
		/// </summary>
		private bool upgradeResponseGetNextAvailableAddress_selected = false;
		
		[ASN1Element(Name = "upgradeResponseGetNextAvailableAddress", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] UpgradeResponseGetNextAvailableAddress {
			get {
				return upgradeResponseGetNextAvailableAddress_;
			}
			set {
				selectUpgradeResponseGetNextAvailableAddress(value);
			}
		}
		
		public bool isUpgradeResponseGetNextAvailableAddressSelected() {
			return this.upgradeResponseGetNextAvailableAddress_selected;
		}
		
		/// <summary>
		/// A null array still marks the alternative as selected.
		/// </summary>
		public void selectUpgradeResponseGetNextAvailableAddress(byte[] val) {
			this.upgradeResponseGetNextAvailableAddress_ = val;
			this.upgradeResponseGetNextAvailableAddress_selected = true;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(UpgradeResponse));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
