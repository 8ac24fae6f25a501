namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    using System.Threading;
    using System.Threading.Tasks;

    public partial class DCIDListViewModel
    {
        /// <summary>
        /// Shows an action sheet and returns the label of the option chosen; cancel and
        /// destructive return their own labels.
        /// </summary>
        private Task<string> Prompt(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
            => userDialogs.ActionSheetAsync(title, cancel, destructive, cancelToken, buttons);
    }
}
