/*
 * Represents the SamResponseTaggedData CHOICE: ten alternatives under context tags 0 through 9,
 * each carrying a BitString. Every alternative pairs a value field with a selected flag. Its
 * property setter forwards to its select method, which stores the value, sets its own flag and
 * clears the other nine. On a new instance no flag is true, and after any select call exactly one
 * is, so callers check the is...Selected methods to learn which alternative to read. Getters
 * ignore the flags, and values of deselected alternatives stay in their fields.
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
     * SamResponseTaggedData ::= CHOICE {
     *     none [0] BIT STRING,
     *     unknown [1] BIT STRING,
     *     hfMedia [2] BIT STRING,
     *     lfMedia [3] BIT STRING,
     *     contactMedia [4] BIT STRING,
     *     magstripeMedia [5] BIT STRING,
     *     keypadMedia [6] BIT STRING,
     *     bio [7] BIT STRING,
     *     bluetooth [8] BIT STRING,
     *     uhf [9] BIT STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "SamResponseTaggedData")]
	public class SamResponseTaggedData : IASN1PreparedElement {
		
		/// <summary>
		/// Holds the tag 0 value. It is kept even after another alternative is selected, so its
		/// getter can return a stale BitString.
		/// </summary>
		private BitString none_;
		/// <summary>
		/// False until selectNone or the None setter runs; each of the other nine select methods
		/// resets it.
		/// </summary>
		private bool none_selected = false;
		
		[ASN1Element(Name = "none", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1BitString(Name = "")]
		public BitString None {
			get {
				return none_;
			}
			set {
				// Going through selectNone keeps the flags consistent whichever way the caller
				// assigns.
				selectNone(value);
			}
		}
		
		public bool isNoneSelected() {
			return this.none_selected;
		}
		
		/// <summary>
		/// Example: selectHfMedia(a) followed by selectNone(b) leaves only none_selected true,
		/// while HfMedia still returns a. A null argument is stored and still counts as selected.
		/// </summary>
		public void selectNone(BitString val) {
			this.none_ = val;
			this.none_selected = true;
			this.unknown_selected = false;
			this.hfMedia_selected = false;
			this.lfMedia_selected = false;
			this.contactMedia_selected = false;
			this.magstripeMedia_selected = false;
			this.keypadMedia_selected = false;
			this.bio_selected = false;
			this.bluetooth_selected = false;
			this.uhf_selected = false;
		}
		
		/// <summary>
		/// Tag 1 alternative, with the same value-plus-flag pair as none.
		/// </summary>
		private BitString unknown_;
		private bool unknown_selected = false;
		
		[ASN1Element(Name = "unknown", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1BitString(Name = "")]
		public BitString Unknown {
			get {
				return unknown_;
			}
			set {
				selectUnknown(value);
			}
		}
		
		public bool isUnknownSelected() {
			return this.unknown_selected;
		}
		
		/// <summary>
		/// Sets unknown_selected and clears the nine others, so isNoneSelected turns false if none
		/// was chosen before.
		/// </summary>
		public void selectUnknown(BitString val) {
			this.unknown_ = val;
			this.unknown_selected = true;
			this.none_selected = false;
			this.hfMedia_selected = false;
			this.lfMedia_selected = false;
			this.contactMedia_selected = false;
			this.magstripeMedia_selected = false;
			this.keypadMedia_selected = false;
			this.bio_selected = false;
			this.bluetooth_selected = false;
			this.uhf_selected = false;
		}
		
		/// <summary>
		/// Tag 2 alternative. Null until assigned through HfMedia or selectHfMedia.
		/// </summary>
		private BitString hfMedia_;
		private bool hfMedia_selected = false;
		
		[ASN1Element(Name = "hfMedia", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1BitString(Name = "")]
		public BitString HfMedia {
			get {
				return hfMedia_;
			}
			set {
				selectHfMedia(value);
			}
		}
		
		public bool isHfMediaSelected() {
			return this.hfMedia_selected;
		}
		
		/// <summary>
		/// Clears every flag but its own. Calling it twice in a row just replaces the stored
		/// BitString.
		/// </summary>
		public void selectHfMedia(BitString val) {
			this.hfMedia_ = val;
			this.hfMedia_selected = true;
			this.none_selected = false;
			this.unknown_selected = false;
			this.lfMedia_selected = false;
			this.contactMedia_selected = false;
			this.magstripeMedia_selected = false;
			this.keypadMedia_selected = false;
			this.bio_selected = false;
			this.bluetooth_selected = false;
			this.uhf_selected = false;
		}
		
		/// <summary>
		/// Tag 3 alternative. Like the others, the getter returns it even when a different
		/// alternative is selected.
		/// </summary>
		private BitString lfMedia_;
		private bool lfMedia_selected = false;
		
		[ASN1Element(Name = "lfMedia", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		[ASN1BitString(Name = "")]
		public BitString LfMedia {
			get {
				return lfMedia_;
			}
			set {
				selectLfMedia(value);
			}
		}
		
		public bool isLfMediaSelected() {
			return this.lfMedia_selected;
		}
		
		/// <summary>
		/// Lowers the flags of tags 0 to 2 and 4 to 9, so after it only isLfMediaSelected returns
		/// true.
		/// </summary>
		public void selectLfMedia(BitString val) {
			this.lfMedia_ = val;
			this.lfMedia_selected = true;
			this.none_selected = false;
			this.unknown_selected = false;
			this.hfMedia_selected = false;
			this.contactMedia_selected = false;
			this.magstripeMedia_selected = false;
			this.keypadMedia_selected = false;
			this.bio_selected = false;
			this.bluetooth_selected = false;
			this.uhf_selected = false;
		}
		
		/// <summary>
		/// Tag 4 alternative.
		/// </summary>
		private BitString contactMedia_;
		private bool contactMedia_selected = false;
		
		[ASN1Element(Name = "contactMedia", IsOptional = false, HasTag = true, Tag = 4, HasDefaultValue = false)]
		[ASN1BitString(Name = "")]
		public BitString ContactMedia {
			get {
				return contactMedia_;
			}
			set {
				selectContactMedia(value);
			}
		}
		
		public bool isContactMediaSelected() {
			return this.contactMedia_selected;
		}
		
		/// <summary>
		/// Example: after selectBio(x) then selectContactMedia(y), isBioSelected is false and
		/// isContactMediaSelected is true, though Bio still returns x.
		/// </summary>
		public void selectContactMedia(BitString val) {
			this.contactMedia_ = val;
			this.contactMedia_selected = true;
			this.none_selected = false;
			this.unknown_selected = false;
			this.hfMedia_selected = false;
			this.lfMedia_selected = false;
			this.magstripeMedia_selected = false;
			this.keypadMedia_selected = false;
			this.bio_selected = false;
			this.bluetooth_selected = false;
			this.uhf_selected = false;
		}
		
		/// <summary>
		/// Tag 5 alternative.
		/// </summary>
		private BitString magstripeMedia_;
		private bool magstripeMedia_selected = false;
		
		[ASN1Element(Name = "magstripeMedia", IsOptional = false, HasTag = true, Tag = 5, HasDefaultValue = false)]
		[ASN1BitString(Name = "")]
		public BitString MagstripeMedia {
			get {
				return magstripeMedia_;
			}
			set {
				selectMagstripeMedia(value);
			}
		}
		
		public bool isMagstripeMediaSelected() {
			return this.magstripeMedia_selected;
		}
		
		/// <summary>
		/// Stores the BitString reference as given, without copying, and flags tag 5 as the chosen
		/// alternative.
		/// </summary>
		public void selectMagstripeMedia(BitString val) {
			this.magstripeMedia_ = val;
			this.magstripeMedia_selected = true;
			this.none_selected = false;
			this.unknown_selected = false;
			this.hfMedia_selected = false;
			this.lfMedia_selected = false;
			this.contactMedia_selected = false;
			this.keypadMedia_selected = false;
			this.bio_selected = false;
			this.bluetooth_selected = false;
			this.uhf_selected = false;
		}
		
		/// <summary>
		/// Tag 6 alternative.
		/// </summary>
		private BitString keypadMedia_;
		private bool keypadMedia_selected = false;
		
		[ASN1Element(Name = "keypadMedia", IsOptional = false, HasTag = true, Tag = 6, HasDefaultValue = false)]
		[ASN1BitString(Name = "")]
		public BitString KeypadMedia {
			get {
				return keypadMedia_;
			}
			set {
				selectKeypadMedia(value);
			}
		}
		
		public bool isKeypadMediaSelected() {
			return this.keypadMedia_selected;
		}
		
		/// <summary>
		/// Writes all ten flags, so the result does not depend on which alternative was selected
		/// before.
		/// </summary>
		public void selectKeypadMedia(BitString val) {
			this.keypadMedia_ = val;
			this.keypadMedia_selected = true;
			this.none_selected = false;
			this.unknown_selected = false;
			this.hfMedia_selected = false;
			this.lfMedia_selected = false;
			this.contactMedia_selected = false;
			this.magstripeMedia_selected = false;
			this.bio_selected = false;
			this.bluetooth_selected = false;
			this.uhf_selected = false;
		}
		
		/// <summary>
		/// Tag 7 alternative.
		/// </summary>
		private BitString bio_;
		private bool bio_selected = false;
		
		[ASN1Element(Name = "bio", IsOptional = false, HasTag = true, Tag = 7, HasDefaultValue = false)]
		[ASN1BitString(Name = "")]
		public BitString Bio {
			get {
				return bio_;
			}
			set {
				selectBio(value);
			}
		}
		
		public bool isBioSelected() {
			return this.bio_selected;
		}
		
		/// <summary>
		/// Same store-then-flag order as the other select methods; a null argument still marks bio
		/// as selected.
		/// </summary>
		public void selectBio(BitString val) {
			this.bio_ = val;
			this.bio_selected = true;
			this.none_selected = false;
			this.unknown_selected = false;
			this.hfMedia_selected = false;
			this.lfMedia_selected = false;
			this.contactMedia_selected = false;
			this.magstripeMedia_selected = false;
			this.keypadMedia_selected = false;
			this.bluetooth_selected = false;
			this.uhf_selected = false;
		}
		
		/// <summary>
		/// Tag 8 alternative.
		/// </summary>
		private BitString bluetooth_;
		private bool bluetooth_selected = false;
		
		[ASN1Element(Name = "bluetooth", IsOptional = false, HasTag = true, Tag = 8, HasDefaultValue = false)]
		[ASN1BitString(Name = "")]
		public BitString Bluetooth {
			get {
				return bluetooth_;
			}
			set {
				selectBluetooth(value);
			}
		}
		
		public bool isBluetoothSelected() {
			return this.bluetooth_selected;
		}
		
		/// <summary>
		/// Clears tags 0 to 7 and tag 9, so only isBluetoothSelected returns true afterwards.
		/// </summary>
		public void selectBluetooth(BitString val) {
			this.bluetooth_ = val;
			this.bluetooth_selected = true;
			this.none_selected = false;
			this.unknown_selected = false;
			this.hfMedia_selected = false;
			this.lfMedia_selected = false;
			this.contactMedia_selected = false;
			this.magstripeMedia_selected = false;
			this.keypadMedia_selected = false;
			this.bio_selected = false;
			this.uhf_selected = false;
		}
		
		/// <summary>
		/// Tag 9 alternative, the highest tag in this choice.
		/// </summary>
		private BitString uhf_;
		private bool uhf_selected = false;
		
		[ASN1Element(Name = "uhf", IsOptional = false, HasTag = true, Tag = 9, HasDefaultValue = false)]
		[ASN1BitString(Name = "")]
		public BitString Uhf {
			get {
				return uhf_;
			}
			set {
				selectUhf(value);
			}
		}
		
		public bool isUhfSelected() {
			return this.uhf_selected;
		}
		
		/// <summary>
		/// Last of the ten select methods. Together they make sure at most one flag is ever true.
		/// </summary>
		public void selectUhf(BitString val) {
			this.uhf_ = val;
			this.uhf_selected = true;
			this.none_selected = false;
			this.unknown_selected = false;
			this.hfMedia_selected = false;
			this.lfMedia_selected = false;
			this.contactMedia_selected = false;
			this.magstripeMedia_selected = false;
			this.keypadMedia_selected = false;
			this.bio_selected = false;
			this.bluetooth_selected = false;
		}
		
		/// <summary>
		/// Empty, so a new instance keeps all ten flags false until an alternative is assigned.
		/// </summary>
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once for the type from the attributes and shared by all instances through
		/// PreparedData.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamResponseTaggedData));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
