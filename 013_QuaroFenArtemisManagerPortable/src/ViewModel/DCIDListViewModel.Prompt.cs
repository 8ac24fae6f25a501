namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    using System.Threading;
    using System.Threading.Tasks;
    using Acr.UserDialogs;

    public partial class DCIDListViewModel
    {
        /// <summary>
        /// Shows an action sheet and returns the label of the option chosen; cancel and
        /// destructive return their own labels.
        /// </summary>
        private async Task<string> Prompt(
            string title,
            string cancel,
            string destructive,
            CancellationToken? cancelToken = null,
            params string[] buttons)
        {
            var tcs = new TaskCompletionSource<string>();
            var config = new ActionSheetConfig();

            config.UseBottomSheet = true;

            if (title != null)
                config.Title = title;

            config.SetCancel(cancel, () => tcs.TrySetResult(cancel));

            if (destructive != null)
                config.SetDestructive(destructive, () => tcs.TrySetResult(destructive));

            foreach (var btn in buttons)
                config.Add(btn, () => tcs.TrySetResult(btn));

            var subscription = userDialogs.ActionSheet(config);

            using (cancelToken?.Register(subscription.Dispose))
            {
                return await tcs.Task;
            }
        }
    }
}
