// Stand-in for Android.App Dialog and AlertDialog of the phone: a dialog is shown over the page on
// the phone's text screen; its buttons and items are tapped by their text.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.StandIn;

namespace Android.Content
{
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }

        /// <summary>The button (DialogButtonType) or the index of the item tapped.</summary>
        public int Which { get; }
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }
}

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal readonly Overlay overlay;

        public Dialog(Context context)
        {
            Context = context;
            overlay = new Overlay { Kind = "dialog", Cancel = () => Cancel() };
        }

        public Context Context { get; }

        public bool IsShowing { get; private set; }

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        public void SetTitle(string title) => overlay.Title = title;

        public void SetCancelable(bool flag) => overlay.Cancelable = flag;

        /// <summary>
        /// Passing false changes nothing here, because the stub keeps no separate outside-tap
        /// setting; passing true also makes the dialog cancelable, as Android does.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel)
        {
            if (cancel)
                overlay.Cancelable = true;
        }

        public void Show()
        {
            if (IsShowing)
                return;
            IsShowing = true;
            Phone.Screen.Show(overlay);
        }

        public void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            Phone.Screen.Remove(overlay);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Cancel()
        {
            if (!IsShowing)
                return;
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }
    }

    public interface IDialogInterface : Android.Runtime.IJavaObject
    {
        void Dismiss();
        void Cancel();
    }

    public class AlertDialog : Dialog
    {
        AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message) => overlay.Message = message;

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            string title, message;
            bool cancelable = true;
            Android.Views.View view;
            string[] items;
            EventHandler<DialogClickEventArgs> itemHandler;
            readonly List<Tuple<DialogButtonType, string, EventHandler<DialogClickEventArgs>>> buttons = new List<Tuple<DialogButtonType, string, EventHandler<DialogClickEventArgs>>>();

            public Builder(Context context) { this.context = context; }

            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
            public Builder SetView(Android.Views.View view) { this.view = view; return this; }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                this.items = items;
                itemHandler = handler;
                return this;
            }

            Builder Button(DialogButtonType type, string text, EventHandler<DialogClickEventArgs> handler)
            {
                buttons.RemoveAll(b => b.Item1 == type);
                buttons.Add(Tuple.Create(type, text, handler));
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, text, handler);

            /// <summary>Tapping an item or a button runs its handler, then closes the dialog.</summary>
            public AlertDialog Create()
            {
                var dialog = new AlertDialog(context);
                var o = dialog.overlay;
                o.Title = title;
                o.Message = message;
                o.Cancelable = cancelable;
                // Only an EditText view reaches the dialog, where it becomes a text entry; any
                // other view given to SetView is dropped, unlike Android, which shows whatever
                // view is set.
                if (view is Android.Widget.EditText edit)
                    o.Entries.Add(edit);
                if (items != null)
                {
                    for (int i = 0; i < items.Length; i++)
                    {
                        int which = i;
                        o.Items.Add(new Overlay.Choice(items[i], () => { itemHandler?.Invoke(dialog, new DialogClickEventArgs(which)); dialog.Dismiss(); }));
                    }
                }
                foreach (var type in new[] { DialogButtonType.Negative, DialogButtonType.Neutral, DialogButtonType.Positive })
                {
                    var b = buttons.Find(x => x.Item1 == type);
                    if (b != null)
                        o.Buttons.Add(new Overlay.Choice(b.Item2, () => { b.Item3?.Invoke(dialog, new DialogClickEventArgs((int)type)); dialog.Dismiss(); }));
                }
                return dialog;
            }

            public AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
        }
    }
}
