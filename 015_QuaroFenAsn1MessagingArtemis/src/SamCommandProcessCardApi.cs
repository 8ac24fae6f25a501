/*
 * Selects which card-level command a request carries, as an ASN.1 CHOICE of three alternatives
 * tagged 0 to 2: a key load, a Picopass command that is itself a CHOICE, or a Desfire command. It
 * follows the same pattern as SamCommandCardApiPicopass: each select method stores its value,
 * raises its own flag and clears the other two, and each property setter calls that method. A
 * Picopass block read takes two selections, first inside a SamCommandCardApiPicopass and then of
 * that object here.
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
     * SamCommandProcessCardApi ::= CHOICE {
     *     samCommandCardApiLoadKey [0] SamCommandCardApiLoadKey,
     *     samCommandCardApiPicopass [1] SamCommandCardApiPicopass,
     *     samCommandCardApiDesfire [2] SamCommandCardApiDesfire
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "SamCommandProcessCardApi")]
	public class SamCommandProcessCardApi : IASN1PreparedElement {
		
		/// <summary>
		/// No alternative is selected on a new instance, because all three flags start false.
		/// </summary>
		private SamCommandCardApiLoadKey samCommandCardApiLoadKey_;
		private bool samCommandCardApiLoadKey_selected = false;
		
		[ASN1Element(Name = "samCommandCardApiLoadKey", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public SamCommandCardApiLoadKey SamCommandCardApiLoadKey {
			get {
				return samCommandCardApiLoadKey_;
			}
			set {
				selectSamCommandCardApiLoadKey(value);
			}
		}
		
		public bool isSamCommandCardApiLoadKeySelected() {
			return this.samCommandCardApiLoadKey_selected;
		}
		
		/// <summary>
		/// Lowers the Picopass and Desfire flags but keeps their stored values, so those getters
		/// may still return objects from an earlier selection; use the is...Selected methods
		/// instead.
		/// </summary>
		public void selectSamCommandCardApiLoadKey(SamCommandCardApiLoadKey val) {
			this.samCommandCardApiLoadKey_ = val;
			this.samCommandCardApiLoadKey_selected = true;
			this.samCommandCardApiPicopass_selected = false;
			this.samCommandCardApiDesfire_selected = false;
		}
		
		private SamCommandCardApiPicopass samCommandCardApiPicopass_;
		private bool samCommandCardApiPicopass_selected = false;
		
		[ASN1Element(Name = "samCommandCardApiPicopass", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public SamCommandCardApiPicopass SamCommandCardApiPicopass {
			get {
				return samCommandCardApiPicopass_;
			}
			set {
				selectSamCommandCardApiPicopass(value);
			}
		}
		
		public bool isSamCommandCardApiPicopassSelected() {
			return this.samCommandCardApiPicopass_selected;
		}
		
		public void selectSamCommandCardApiPicopass(SamCommandCardApiPicopass val) {
			this.samCommandCardApiPicopass_ = val;
			this.samCommandCardApiPicopass_selected = true;
			this.samCommandCardApiLoadKey_selected = false;
			this.samCommandCardApiDesfire_selected = false;
		}
		
		private SamCommandCardApiDesfire samCommandCardApiDesfire_;
		private bool samCommandCardApiDesfire_selected = false;
		
		[ASN1Element(Name = "samCommandCardApiDesfire", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public SamCommandCardApiDesfire SamCommandCardApiDesfire {
			get {
				return samCommandCardApiDesfire_;
			}
			set {
				selectSamCommandCardApiDesfire(value);
			}
		}
		
		public bool isSamCommandCardApiDesfireSelected() {
			return this.samCommandCardApiDesfire_selected;
		}
		
		/// <summary>
		/// Selecting Desfire clears the other two flags. For example, after
		/// selectSamCommandCardApiLoadKey(k) and then selectSamCommandCardApiDesfire(d), only
		/// isSamCommandCardApiDesfireSelected() returns true.
		/// </summary>
		public void selectSamCommandCardApiDesfire(SamCommandCardApiDesfire val) {
			this.samCommandCardApiDesfire_ = val;
			this.samCommandCardApiDesfire_selected = true;
			this.samCommandCardApiLoadKey_selected = false;
			this.samCommandCardApiPicopass_selected = false;
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Created once for this type and shared by all instances.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCommandProcessCardApi));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
