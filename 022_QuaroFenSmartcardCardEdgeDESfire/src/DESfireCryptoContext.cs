namespace QuaroFen.Smartcard.CardEdge.DESfire {
	using System;
	using System.Collections;

	/// <summary>
	/// Holds crypto specific data used for DESfire cards communication.
	/// </summary>
	public class DESfireCryptoContext : object {
		DESfireAuthenticationMode authMode;
		DESfireKeyId authenticatedKeyIndex;
		string selectedAID;
		byte[] sessionKey;

		/// <summary>
		/// The IV is sized as one AES block, 16 bytes.
		/// </summary>
		byte[] iv = new byte[DESfireTools.C_AESBLOCKLENGTH];
		Hashtable keys = new Hashtable();

		/// <summary>
		/// Initializes a new instance of <see cref="DESfireCryptoContext"/>.
		/// </summary>
		public DESfireCryptoContext() : base() {
			this.authMode = DESfireAuthenticationMode.Authenticate;
            this.iv = new byte[DESfireTools.C_AESBLOCKLENGTH];
			// Every application slot has room for 15 keys, indexed by the DESfireKeyId value.
			// Index 15 or higher throws in AddKey and GetKey.
			object[] PICCMasterCardKeys = new object[15];
			// The PICC master application under "000000" gets only key 0 preset, as 16 zero bytes;
			// its other slots stay null.
			PICCMasterCardKeys[0] = new byte[DESfireTools.C_AESBLOCKLENGTH];
			this.keys["000000"] = PICCMasterCardKeys;
		}

		/// <summary>
		/// Adds an Application Id with all zeros keys.
		/// </summary>
		/// <param name="aid">the AID in string hex formnat</param>
		public void AddDefaultKeys(String aid) {
			// Unlike the constructor, this fills all 15 slots with zero keys and replaces any keys
			// the AID already had.
			object[] keys = new object[15];
			for (int i = 0; i < keys.Length; i++) {
				keys[i] = new byte[DESfireTools.C_AESBLOCKLENGTH];
			}
			this.keys[aid] = keys;
		}

		/// <summary>
		/// Add a set of keys to a specific Application Id.
		/// </summary>
		/// <param name="aid">AID in string hex format</param>
		/// <param name="keys">array of keys</param>
		public void AddKeys(String aid, object[] keys) {
			// The array is stored as given, so later changes to it by the caller show up here. It
			// is expected to have 15 slots.
			this.keys[aid] = keys;
		}

		/// <summary>
		/// Sets a key for a specifed Application and key Id.
		/// </summary>
		/// <param name="aid">AID in string hex format</param>
		/// <param name="keyId">applciation key Id</param>
		/// <param name="key">the key bytes</param>
		public void AddKey(String aid, DESfireKeyId keyId, byte[] key) {
			// An AID that is not yet known gets 15 empty slots, and only the slot given here is
			// filled.
			if (!this.keys.ContainsKey(aid)) {
				this.keys[aid] = new object[15];

			}
			object[] a = ((object[])this.keys[aid]);
			a[(byte)keyId] = key;
		}

		/// <summary>
		/// Gets the key for a specified Application and key Id.
		/// </summary>
		public byte[] GetKey(String aid, DESfireKeyId keyId) {
			// An AID that is not known makes the lookup return null and then throws on indexing. A
			// slot that was never set returns null.
			object[] a = ((object[])this.keys[aid]);
			return ((byte[])a[(byte)keyId]);
		}

		/// <summary>
		/// The session key of the current communication.
		/// </summary>
		public byte[] SessionKey{
			get {return this.sessionKey;}
			set{this.sessionKey = value;}
		}

		/// <summary>
		/// The communication authentication mode.
		/// </summary>
		public DESfireAuthenticationMode AuthenticationMode {
			get {return this.authMode;}
			set {this.authMode = value;}
		}

		/// <summary>
		/// The Initialition Vector.
		/// </summary>
		public byte[] IV {
			get {return this.iv;}
			set {this.iv = value;}
		}

		/// <summary>
		/// The key Id used to authenticate.
		/// </summary>
		public DESfireKeyId AuthenticatedKeyId {
			get {return this.authenticatedKeyIndex;}
			set {this.authenticatedKeyIndex = value;}
		}

		/// <summary>
		/// The AID in string hex format of the currently selected application.
		/// </summary>
		public string SelectedAID {
			get {return this.selectedAID;}
			set{this.selectedAID = value;}
		}
	}
}
