/*
 * Represents the SdrResponse CHOICE, with three alternatives under tags 0, 1 and 2. Reset and
 * sleep carry their own response types, while getVersion carries raw bytes marked as an OCTET
 * STRING. Each setter forwards to a select method that stores the value, sets its own flag and
 * clears the other two. On a new instance no flag is true, and after any select call exactly one
 * is. Getters return stored values regardless of the flags, so callers check the is...Selected
 * methods before reading.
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
     * SdrResponse ::= CHOICE {
     *     sdrResponseReset [0] SdrResponseReset,
     *     sdrResponseSleep [1] SdrResponseSleep,
     *     sdrResponseGetVersion [2] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "SdrResponse")]
	public class SdrResponse : IASN1PreparedElement {
		
		/// <summary>
		/// Kept after another alternative is selected, so it may hold a stale response.
		/// </summary>
		private SdrResponseReset sdrResponseReset_;
		private bool sdrResponseReset_selected = false;
		
		[ASN1Element(Name = "sdrResponseReset", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public SdrResponseReset SdrResponseReset {
			get {
				return sdrResponseReset_;
			}
			set {
				// Forwarding here keeps the property and selectSdrResponseReset in step on the
				// flags.
				selectSdrResponseReset(value);
			}
		}
		
		public bool isSdrResponseResetSelected() {
			return this.sdrResponseReset_selected;
		}
		
		/// <summary>
		/// Example: selectSdrResponseGetVersion(bytes) followed by selectSdrResponseReset(r) leaves
		/// only the reset flag true, yet SdrResponseGetVersion still returns bytes.
		/// </summary>
		public void selectSdrResponseReset(SdrResponseReset val) {
			this.sdrResponseReset_ = val;
			this.sdrResponseReset_selected = true;
			this.sdrResponseSleep_selected = false;
			this.sdrResponseGetVersion_selected = false;
		}
		
		private SdrResponseSleep sdrResponseSleep_;
		private bool sdrResponseSleep_selected = false;
		
		[ASN1Element(Name = "sdrResponseSleep", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public SdrResponseSleep SdrResponseSleep {
			get {
				return sdrResponseSleep_;
			}
			set {
				selectSdrResponseSleep(value);
			}
		}
		
		public bool isSdrResponseSleepSelected() {
			return this.sdrResponseSleep_selected;
		}
		
		/// <summary>
		/// Marks sleep as chosen and clears the reset and getVersion flags, even when the argument
		/// is null.
		/// </summary>
		public void selectSdrResponseSleep(SdrResponseSleep val) {
			this.sdrResponseSleep_ = val;
			this.sdrResponseSleep_selected = true;
			this.sdrResponseReset_selected = false;
			this.sdrResponseGetVersion_selected = false;
		}
		
		/// <summary>
		/// Holds the caller's array reference directly; changes to that array after assignment are
		/// visible here.
		/// </summary>
		private byte[] sdrResponseGetVersion_;
		private bool sdrResponseGetVersion_selected = false;
		
		[ASN1Element(Name = "sdrResponseGetVersion", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] SdrResponseGetVersion {
			get {
				return sdrResponseGetVersion_;
			}
			set {
				selectSdrResponseGetVersion(value);
			}
		}
		
		public bool isSdrResponseGetVersionSelected() {
			return this.sdrResponseGetVersion_selected;
		}
		
		/// <summary>
		/// Stores the byte array without copying and clears the reset and sleep flags.
		/// </summary>
		public void selectSdrResponseGetVersion(byte[] val) {
			this.sdrResponseGetVersion_ = val;
			this.sdrResponseGetVersion_selected = true;
			this.sdrResponseReset_selected = false;
			this.sdrResponseSleep_selected = false;
		}
		
		/// <summary>
		/// Empty, so all three flags stay false until an alternative is assigned.
		/// </summary>
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once per type from the attributes and shared by all instances through
		/// PreparedData.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SdrResponse));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
