namespace QuaroFen.UniversalEncoder.Stubs.DESFireProgrammer
{
	/// <summary>
	/// Operation codes of the DESFire programmer's interpreter commands, sent as the first byte of
	/// each command. Values in the order DESFireProgrammer.cs and DESFireProgrammerStructs.cs first
	/// name them, then the key settings read, from 0x01 on. The codes the parameter classes send
	/// themselves are passed over: 0x03 (change key), 0x05 (create application) and 0x16 (create
	/// SO application); 0x22 (key rolling) lies above the last.
	/// </summary>
	public enum DESFireOperation : byte
	{
		SelectApp = 0x01,
		Authenticate = 0x02,
		FormatPicc = 0x04,
		CreateStandardDataFile = 0x06,
		ChangeFileSettings = 0x07,
		ChangePiccMasterKeySettings = 0x08,
		WriteData = 0x09,
		DeleteFile = 0x0A,
		ReadData = 0x0B,
		ListApplications = 0x0C,
		ListFiles = 0x0D,
		GetFormattedUid = 0x0E,
		GetVersion = 0x0F,
		FreeMem = 0x10,
		CommitTransaction = 0x11,
		AbortTransaction = 0x12,
		ReadSOCredentials = 0x13,
		GetFileSettings = 0x14,
		DeleteApp = 0x15,
		IsGenuineElbetoCard = 0x17,
		PersonalizeMedia = 0x18,
		PersonalizeMediaNoOverwrite = 0x19,
		GetKeySettings = 0x1A
	}
}
