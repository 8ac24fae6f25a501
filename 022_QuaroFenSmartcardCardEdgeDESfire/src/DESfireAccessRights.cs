namespace QuaroFen.Smartcard.CardEdge.DESfire {
	using System;
	using System.Text;

	/// <summary>
	/// Specifies the access rights associated with a file.
	/// </summary>
	public class DESfireAccessRights : object {
		DESfireKeyId readAccess;
		DESfireKeyId writeAccess;
		DESfireKeyId rwAccess;
		DESfireKeyId changeAccess;

		/// <summary>
		/// Initializes a new instance of <see cref="DESfireAccessRights"/>.
		/// </summary>
		public DESfireAccessRights(UInt16 value){
			// The 16-bit value holds four nibbles, from high to low: read, write, read/write and
			// change. For example, 0x1234 gives read 1, write 2, read/write 3 and change 4.
			this.readAccess = (DESfireKeyId)((value >> 12) & 0x0F);
			this.writeAccess = (DESfireKeyId)((value >> 8) & 0x0F);
			this.rwAccess = (DESfireKeyId)((value >> 4) & 0x0F);
			this.changeAccess = (DESfireKeyId)((value & 0x0F));
		}

		/// <summary>
		/// Initializes a new instance of <see cref="DESfireAccessRights"/>.
		/// </summary>
		public DESfireAccessRights(DESfireKeyId readAccess, DESfireKeyId writeAccess, DESfireKeyId readWriteAccess, DESfireKeyId changeKeyAccess){
			this.readAccess = readAccess;
			this.writeAccess = writeAccess;
			this.rwAccess = readWriteAccess;
			this.changeAccess = changeKeyAccess;
		}

		/// <summary>
		/// Returns a new instance of <see cref="DESfireAccessRights"/> with free read and write access.
		/// </summary>
		public static DESfireAccessRights FreeAccess {
			get{
				// Every nibble is set to 0x0E, which encodes as 0xEEEE through EncodedValue.
				return new DESfireAccessRights(DESfireKeyId.FreeAccess, DESfireKeyId.FreeAccess, DESfireKeyId.FreeAccess, DESfireKeyId.FreeAccess);
			}
		}

		/// <summary>
		/// The Id of the key needed for read access.
		/// </summary>
		public DESfireKeyId ReadAccess{ get{return this.readAccess;}}
		/// <summary>
		/// The Id of the key needed for write access.
		/// </summary>
		public DESfireKeyId WriteAccess{ get{return this.writeAccess;}}
		/// <summary>
		/// The Id of the key needed for read/write (encrypt/decrypt) access.
		/// </summary>
		public DESfireKeyId ReadWriteAccess{ get{return this.rwAccess;}}
        /// <summary>
		/// The Id of the key needed for change access.
		/// </summary>
		public DESfireKeyId ChangeSettingsAccess{ get{return this.changeAccess;}}

		/// <summary>
		/// Gets an 16 bit value of this instance encoded with the values of the keys to use.
		/// </summary>
		public ushort EncodedValue{
			// This is the inverse of the UInt16 constructor, so a decoded value encodes back to
			// itself. Ids above 15 would spill into the next nibble, because nothing masks them.
			get {return (UInt16)(((int)this.readAccess<<12) | ((int)this.writeAccess<<8) | ((int)this.rwAccess<<4) | ((int)this.changeAccess) );}
		}

		/// <summary>
		/// Returns a string representation of this instance.
		/// </summary>
		public override string ToString(){
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(string.Format("Read   key : {0}",this.readAccess));
			sb.AppendLine(string.Format("Write  key : {0}",this.writeAccess));
			sb.AppendLine(string.Format("ReadWrite key : {0}",this.rwAccess));
			sb.AppendLine(string.Format("Change key : {0}",this.changeAccess));
			return sb.ToString();
		}
	}
}
