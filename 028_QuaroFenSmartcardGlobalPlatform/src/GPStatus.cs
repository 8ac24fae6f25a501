/*
 * Lists the failure outcomes a GlobalPlatform operation can report, pairing each member with
 * readable text through a Description attribute that callers can read by reflection. Members have
 * no explicit values, so they are numbered from 0 in declaration order, and inserting one shifts
 * every later value.
 */
namespace QuaroFen.Smartcard.GlobalPlatform
{
	/// <summary>
	///     Represents the current status of GPInterface.
	/// </summary>
	public enum GPStatus
	{
		/// <summary>
		/// Because it comes first, CommunicationFailure has value 0, which is also the value of an
		/// uninitialised GPStatus.
		/// </summary>
		[System.ComponentModel.Description ("RF Communication Failed.")]
		CommunicationFailure,

		[System.ComponentModel.Description ("Failure to obtain the data to analyze the configuration of GP Card")]
		FailedAnalyzeConfiguration,

		[System.ComponentModel.Description ("Application or file not present on card")]
		ApplicationNotFound,

		[System.ComponentModel.Description ("Delete Operation failed")]
		DeleteOperationFailed,

		[System.ComponentModel.Description ("Install Operation failed")]
		InstallOperationFailed,

		[System.ComponentModel.Description ("Cap File Validation failure.")]
		InvalidCapFile,

		[System.ComponentModel.Description ("Parsed AID is not valid.")]
		InvalidAID,

		[System.ComponentModel.Description ("Load Operation failed.")]
		LoadOperationFailed,

		[System.ComponentModel.Description ("GetStatus Operation failed.")]
		GetStatusOperationFailed,

		[System.ComponentModel.Description ("No JCOP card found.")]
		NoMedia,
		[System.ComponentModel.Description ("Changing of the security domain keys failed.")]
		ChangeSecurityDomainKeysFailed,

		[System.ComponentModel.Description ("Select failed.")]
		SelectFailed
	}
}
