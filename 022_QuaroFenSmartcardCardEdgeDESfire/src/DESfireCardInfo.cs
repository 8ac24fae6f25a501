namespace QuaroFen.Smartcard.CardEdge.DESfire {
	using System.Collections.Generic;

	/// <summary>
	/// Encapsulates the whole DESfire card content.
	/// </summary>
	public class DESfireCardInfo : object {
		DESfirePICCMasterApplication piccMasterApplication;
		List<DESfireApplication> applications;
		DESfireVersion cardVersion;

        /// <summary>
        /// Initializes a new instance of <see cref="DESfireCardInfo"/> .
        /// </summary>
		public DESfireCardInfo() {
			// A new instance has a master application and an empty application list, but no
			// version, so CardVersion stays null until it is set.
			this.piccMasterApplication = new DESfirePICCMasterApplication();
			this.applications = new List<DESfireApplication>();
		}

		///<summary><see cref="DESfireVersion"/> of the card .</summary>
		public DESfireVersion CardVersion {
			get { return this.cardVersion; }
			set { this.cardVersion = value; }
		}
		///<summary><see cref="DESfirePICCMasterApplication"/> of the card .</summary>
		public DESfirePICCMasterApplication PICCMasterApplication {
			get { return this.piccMasterApplication; }
			set { this.piccMasterApplication = value; }
		}
		///<summary>List of <see cref="DESfireApplication"/>.</summary>
		public List<DESfireApplication> Applications {
			// The list has no setter, so callers add applications to this instance rather than
			// replace it.
			get { return this.applications; }
		}

		/// <summary>
		/// Retruns a string representation of this instance.
		/// </summary>
		public override string ToString() {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// This throws if CardVersion was never set, and also if PICCMasterApplication was set
			// to null.
			sb.AppendLine(CardVersion.ToString());
			sb.AppendLine(this.piccMasterApplication.ToString());
			foreach (DESfireApplication app in this.Applications) {
				sb.AppendLine(app.ToString());
			}
			return sb.ToString();
		}
	}
}
