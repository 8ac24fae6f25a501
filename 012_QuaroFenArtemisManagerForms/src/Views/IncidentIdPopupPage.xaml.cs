/*
 * Shows an inspection incident ID in a popup, with support and sales labels that open as links
 * when tapped. Only the close button dismisses it, through the navigator; background taps are
 * ignored.
 */
using System;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using Plugin.Logging.Abstractions;
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Views
{
	public partial class IncidentIdPopupPage : BasePopupPage
	{
		public string CommunicationLogUrl { get; set; }

		public IncidentIdPopupPage (Portable.Models.InspectionIncidentInfo inspectionIncidentInfo)
		{
			InitializeComponent ();

			supportLabel.GestureRecognizers.Add (new TapGestureRecognizer {
				Command = new Command (() => {
                    // The label text is parsed as an absolute URI at tap time; text that is not a
                    // valid URI makes the Uri constructor throw inside the command.
                    Xamarin.Essentials.Launcher.OpenAsync(new Uri(supportLabel.Text));
				})
			});
			
			salesLabel.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(() =>
				{
                    Xamarin.Essentials.Launcher.OpenAsync(new Uri(salesLabel.Text));
				})
			});

			// The incident info is read straight away, so a null argument throws here.
			incidentIdSpan.Text = inspectionIncidentInfo.IncidentId;
		}

		public async void OnCloseClicked(object sender /* Button */,
										 EventArgs args /* Click */)
		{
			// The navigator is resolved on each click rather than kept in a field.
			var _navigationService = IoC.Get<INavigator>();
			await _navigationService.PopPopupAsync(true);
		}

		protected override bool OnBackgroundClicked()
		{
			// the popup does not close on background click
			return false;
		}
	}
}
