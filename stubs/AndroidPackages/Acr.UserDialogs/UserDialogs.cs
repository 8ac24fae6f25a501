// Replacement for the Android part of the Acr.UserDialogs library: Init(activity) and the dialog
// service, which shows alerts, confirmations and action sheets as Android dialogs (on the phone's
// screen, answered by tapping their buttons or items) and toasts as Android toasts.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        static IUserDialogs instance;

        public static void Init(Activity activity) => Init(() => activity);

        public static void Init(Func<Activity> topActivityFactory) => instance = new UserDialogsImpl(topActivityFactory);

        public static IUserDialogs Instance
        {
            get => instance ?? throw new ArgumentException("[Acr.UserDialogs] You must call UserDialogs.Init(Activity) in your MainActivity");
            set => instance = value;
        }
    }

    public class UserDialogsImpl : IUserDialogs
    {
        readonly Func<Activity> topActivity;

        public UserDialogsImpl(Func<Activity> topActivity)
        {
            this.topActivity = topActivity;
        }

        /// <summary>Builds and shows a dialog on the main thread; disposing dismisses it.</summary>
        IDisposable Show(Action<AlertDialog.Builder> build)
        {
            var activity = topActivity();
            AlertDialog dialog = null;
            activity.RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(activity);
                build(builder);
                dialog = builder.Create();
                dialog.Show();
            });
            return new Disposer(() => activity.RunOnUiThread(() => dialog?.Dismiss()));
        }

        public IDisposable Alert(string message, string title = null, string okText = null) => Alert(message, title, okText, null);

        IDisposable Alert(string message, string title, string okText, Action ok)
        {
            return Show(b => b.SetTitle(title).SetMessage(message).SetCancelable(false)
                              .SetPositiveButton(okText ?? "Ok", (s, e) => ok?.Invoke()));
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            var tcs = new TaskCompletionSource<object>();
            var dialog = Alert(message, title, okText, () => tcs.TrySetResult(null));
            Cancelling(cancelToken, dialog, tcs);
            return tcs.Task;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            var tcs = new TaskCompletionSource<bool>();
            var dialog = Show(b => b.SetTitle(title).SetMessage(message).SetCancelable(false)
                                    .SetPositiveButton(okText ?? "Ok", (s, e) => tcs.TrySetResult(true))
                                    .SetNegativeButton(cancelText ?? "Cancel", (s, e) => tcs.TrySetResult(false)));
            Cancelling(cancelToken, dialog, tcs);
            return tcs.Task;
        }

        /// <summary>Lists the options as items; cancel and destructive are the dialog's buttons, and back runs cancel.</summary>
        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            var texts = new string[config.Options.Count];
            for (int i = 0; i < texts.Length; i++)
                texts[i] = config.Options[i].Text;
            return Show(b =>
            {
                b.SetTitle(config.Title).SetCancelable(config.Cancel != null);
                if (config.Message != null)
                    b.SetMessage(config.Message);
                b.SetItems(texts, (s, e) => config.Options[e.Which].Action?.Invoke());
                if (config.Destructive != null)
                    b.SetNegativeButton(config.Destructive.Text, (s, e) => config.Destructive.Action?.Invoke());
                if (config.Cancel != null)
                    b.SetNeutralButton(config.Cancel.Text, (s, e) => config.Cancel.Action?.Invoke());
            });
        }

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            var tcs = new TaskCompletionSource<string>();
            var config = new ActionSheetConfig { Title = title };
            if (cancel != null)
                config.SetCancel(cancel, () => tcs.TrySetResult(cancel));
            if (destructive != null)
                config.SetDestructive(destructive, () => tcs.TrySetResult(destructive));
            foreach (var text in buttons)
                config.Add(text, () => tcs.TrySetResult(text));
            var dialog = ActionSheet(config);
            Cancelling(cancelToken, dialog, tcs);
            return tcs.Task;
        }

        public IDisposable Toast(string title, TimeSpan? dismissTimer = null) => Toast(new ToastConfig(title) { Duration = dismissTimer ?? ToastConfig.DefaultDuration });

        public IDisposable Toast(ToastConfig cfg)
        {
            var activity = topActivity();
            Android.Widget.Toast toast = null;
            activity.RunOnUiThread(() =>
            {
                // Only the message and duration of the config are used here, and the duration only
                // picks Android's short or long toast (3 seconds gives long, 2 gives short). The
                // library instead keeps the toast up for the exact duration and applies the
                // config's colours and action.
                toast = Android.Widget.Toast.MakeText(activity, cfg.Message, cfg.Duration.TotalSeconds > 2.5 ? ToastLength.Long : ToastLength.Short);
                toast.Show();
            });
            return new Disposer(() => activity.RunOnUiThread(() => toast?.Cancel()));
        }

        static void Cancelling<T>(CancellationToken? cancelToken, IDisposable dialog, TaskCompletionSource<T> tcs)
        {
            cancelToken?.Register(() =>
            {
                dialog.Dispose();
                tcs.TrySetCanceled();
            });
        }

        sealed class Disposer : IDisposable
        {
            Action action;

            public Disposer(Action action) { this.action = action; }

            public void Dispose()
            {
                action?.Invoke();
                action = null;
            }
        }
    }
}
