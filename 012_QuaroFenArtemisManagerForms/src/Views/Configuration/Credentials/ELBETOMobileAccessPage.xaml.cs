/*
 * Sets up the credentials page for an ELBETOMobileAccessViewModel. Every named list view clears
 * its selection after a tap, and the DESFire and Classic lists resize their own height whenever
 * the matching view-model collection changes. The view model then becomes the binding context. The
 * hardware back button is swallowed, so leaving the page depends on other navigation.
 */
using QuaroFen.ArtemisManager.Forms.Views.Configuration.Credentials;
using QuaroFen.ArtemisManager.Portable.Helper;
using QuaroFen.ArtemisManager.Portable.Services;
using QuaroFen.ArtemisManager.Portable.Services.Connection;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.Credentials;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.Credentials
{
    public partial class ELBETOMobileAccessPage : BasePage
    {
        public ELBETOMobileAccessPage(ELBETOMobileAccessViewModel viewModel)
        {
            InitializeComponent();
            ListViewProtocols.ItemTapped += (sender, e) => ListViewProtocols.SelectedItem = null;
            SeosListViewCredentials.ItemTapped += (sender, e) => SeosListViewCredentials.SelectedItem = null;
            IClassListViewCredentials.ItemTapped += (sender, e) => IClassListViewCredentials.SelectedItem = null;
            ISO14443AUIDListViewCredentials.ItemTapped += (sender, e) => ISO14443AUIDListViewCredentials.SelectedItem = null;
            MIFAREDESFireListViewCredentials.ItemTapped += (sender, e) => MIFAREDESFireListViewCredentials.SelectedItem = null;
            MIFAREClassicListViewCredentials.ItemTapped += (sender, e) => MIFAREClassicListViewCredentials.SelectedItem = null;
            TransitListViewCredentials.ItemTapped += (sender, e) => TransitListViewCredentials.SelectedItem = null;
            kHzLOWFREQUENCYListViewCredentials.ItemTapped += (sender, e) => kHzLOWFREQUENCYListViewCredentials.SelectedItem = null;
            MHzPRIORITYListViewCredentials.ItemTapped += (sender, e) => MHzPRIORITYListViewCredentials.SelectedItem = null;

            // The height is recomputed only when the collection changes, so items already present
            // when the page is built do not resize the list until the next change.
            viewModel.MIFAREDESFireCredentials.CollectionChanged += async (sender, e) => {
                // On Android, offset is 1 - Count, so the height becomes Count*RowHeight + Count -
                // 1: 3 rows of 40 give 122; elsewhere it is 3*40 - 1 = 119. An empty collection
                // yields -1 on both branches.
                int offset = Device.RuntimePlatform == Device.Android ? (1 - viewModel.MIFAREDESFireCredentials.Count) : 1;
                MIFAREDESFireListViewCredentials.HeightRequest = viewModel.MIFAREDESFireCredentials.Count * MIFAREDESFireListViewCredentials.RowHeight - offset;
            };

            viewModel.MIFAREClassicCredentials.CollectionChanged += async (sender, e) => {
                int offset = Device.RuntimePlatform == Device.Android ? (1 - viewModel.MIFAREClassicCredentials.Count) : 1;
                MIFAREClassicListViewCredentials.HeightRequest = viewModel.MIFAREClassicCredentials.Count * MIFAREClassicListViewCredentials.RowHeight - offset;
            };

            BindingContext = viewModel;
        }

        protected override bool OnBackButtonPressed()
        { // TO DISABLE ANDROID BACK BUTTON 
            return true;
        }
    }
}
