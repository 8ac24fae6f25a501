namespace QuaroFen.Smartcard.CardEdge.DESfire {
	using System;
	using System.Text;
	using System.Collections.Generic;

	/// <summary>
	/// Encapsulates a DESfire application info.
	/// </summary>
	public class DESfireApplication {
		int applicationId;
		Dictionary<DESfireFileId, DESfireFileSettings> files;
		byte numberOfKeys;
		DESfireAppMasterKeySettings keysSettings;
		DESfireKeyAlgorithm algo;

		///<summary>Application unique identifier.</summary>
		public int ApplicationId {
			get { return this.applicationId; }
			set { this.applicationId = value; }
		}
		///<summary>Dictionary of <see cref="DESfireFileSettings"/> , one per file.</summary>
		public Dictionary<DESfireFileId, DESfireFileSettings> Files {
			get { return this.files; }
			set { this.files = value; }
		}
		///<summary>Maximum number of keys that can be stored in this application .</summary>
		public byte NumberOfKeys {
			get { return this.numberOfKeys; }
			set { this.numberOfKeys = value; }
		}
		///<summary><see cref="DESfireAppMasterKeySettings"/> of the application .</summary>
		public DESfireAppMasterKeySettings KeySettings {
			get { return this.keysSettings; }
			set { this.keysSettings = value; }
		}
		///<summary>Key data type of the application .</summary>
		public DESfireKeyAlgorithm KeyAlgo {
			get { return this.algo; }
			set { this.algo = value; }
		}

		/// <summary>
		/// Initializes a new instance of <see cref="DESfireApplication"/>.
		/// </summary>
		public DESfireApplication(){
			// Files starts empty and not null. Because it has a public setter, though, ToString
			// can still throw if it is set to null.
			this.Files = new Dictionary<DESfireFileId, DESfireFileSettings>();
		}

		/// <summary>
		/// Returns a string representation of this instance.
		/// </summary>
		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			// The id is printed in hexadecimal without leading zeros, so 0x00A1B2 prints as
			// "A1B2".
			sb.AppendLine(String.Format("Application id             : {0}", this.ApplicationId.ToString("X")));
			// These two fields use Append without a line break, so they share a line with the key
			// settings output that follows.
			sb.Append(String.Format("Number of Keys in app      : {0} ", this.NumberOfKeys));
			sb.Append(String.Format("Key Algorithm              : {0} ", this.KeyAlgo));
			// Key settings may be left null, for example when they could not be read, and then a
			// placeholder line is printed.
			if (this.KeySettings == null){
				sb.AppendLine("Key Settings               : unavailable");
			}
			else{
				sb.AppendLine(this.KeySettings.ToString());
			}
			foreach (KeyValuePair <DESfireFileId, DESfireFileSettings> item in this.Files) {
				sb.Append(String.Format("File {0}                 : ", item.Key));
				// Each file's settings follow its label on the same line.
				sb.Append(item.Value.ToString());
			}
			return sb.ToString();
		}
	}
}
