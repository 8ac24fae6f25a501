namespace QuaroFen.Smartcard.CardEdge.DESfire {
	
	/// <summary>
	/// Specifies the DESfire Application Master Key settings.
	/// </summary>
	public class DESfireAppMasterKeySettings {

        /// <summary>
        /// The id of the key needed for changing keys settings.
        /// </summary>
		public DESfireKeyId ChangeKey {get;set;}
        /// <summary>
        /// Indicates whether this configuration block can be changed.
        /// </summary>
		public bool IsThisConfigChangeable {get;set;}
        /// <summary>
        /// Indicates whether the CreateFile method can be called withut previous authentication.
        /// </summary>
		public bool AllowCreateOrDeleteFilesWithoutAuth {get;set;}
        /// <summary>
        /// Indicates whether the GetFileDirs method can be called withut previous authentication.
        /// </summary>
		public bool AllowDirListAccessWithoutAuth {get;set;}
        /// <summary>
        /// Indicates whether the Application Master Key can be changed.
        /// </summary>
		public bool IsAppMasterChangeable {get;set;}

        /// <summary>
		/// Initializes a new instance of <see cref="DESfireAppMasterKeySettings"/>.
		/// </summary>
		public DESfireAppMasterKeySettings(){
			// A new instance starts with key 0 as the change key and every flag set, which ToByte
			// encodes as 0x0F.
			ChangeKey = DESfireKeyId.Key00;
			IsThisConfigChangeable = true;
			AllowCreateOrDeleteFilesWithoutAuth = true;
			AllowDirListAccessWithoutAuth = true;
			IsAppMasterChangeable = true;
		}

        /// <summary>
		/// Returns this instance encoded into a byte.
		/// </summary>
		public byte ToByte(){
			// ChangeKey fills the high nibble, so only ids 0 to 15 survive the shift; a larger
			// enum value loses its upper bits in the byte cast.
			byte result = (byte)((byte)ChangeKey << 4);
			// The four flags take bits 3 down to 0. Key 1 with all flags set gives 0x1F, and key 0
			// with only dir listing allowed gives 0x02.
			result |= (IsThisConfigChangeable ? (byte)0x08 : (byte)0x00);
			result |= (AllowCreateOrDeleteFilesWithoutAuth ? (byte)0x04 : (byte)0x00);
			result |= (AllowDirListAccessWithoutAuth ? (byte)0x02 : (byte)0x00);
			result |= (IsAppMasterChangeable ? (byte)0x01 : (byte)0x00);
			return result;
		}

		/// <summary>
		/// Returns a string representation of this instance.
		/// </summary>
		public override string ToString(){
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// The order of the printed lines does not follow the bit order used by ToByte.
			sb.AppendLine("Application master key settings :");
			sb.AppendLine(string.Format("Is config changeable                  : {0}",this.IsThisConfigChangeable));
			sb.AppendLine(string.Format("Key needed to change key settings     : {0}",this.ChangeKey));
			sb.AppendLine(string.Format("Is Application master key changeable  : {0}",this.IsAppMasterChangeable));
			sb.AppendLine(string.Format("Allow directory access without auth   : {0}",this.AllowDirListAccessWithoutAuth));
			sb.AppendLine(string.Format("Allow create or delete without auth   : {0}",this.AllowCreateOrDeleteFilesWithoutAuth));
			return sb.ToString();
		}
	}
}
