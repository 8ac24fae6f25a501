// Replacement for the Rg.Plugins.Popup library: popup pages shown over the page (on the phone's
// screen), pushed and popped through PopupNavigation; the back key goes to the top popup, which
// is popped unless it handles the key. Animations are kept as settings; the screen shows no motion.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.StandIn;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Only the flag is set and the context is ignored. The library's Init also keeps the
        /// context and readies its Android popup support.
        /// </summary>
        public static void Init(Android.Content.Context context)
        {
            IsInitialized = true;
        }
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom,
    }
}

namespace Rg.Plugins.Popup.Interfaces.Animations
{
    public interface IPopupAnimation
    {
        void Preparing(View content, PopupPage page);
        void Disposing(View content, PopupPage page);
        Task Appearing(View content, PopupPage page);
        Task Disappearing(View content, PopupPage page);
    }
}

namespace Rg.Plugins.Popup.Animations.Base
{
    public abstract class BaseAnimation : IPopupAnimation
    {
        public uint DurationIn { get; set; } = 200;
        public uint DurationOut { get; set; } = 200;
        public Easing EasingIn { get; set; } = Easing.Linear;
        public Easing EasingOut { get; set; } = Easing.Linear;

        public abstract void Preparing(View content, PopupPage page);
        public abstract void Disposing(View content, PopupPage page);
        public abstract Task Appearing(View content, PopupPage page);
        public abstract Task Disappearing(View content, PopupPage page);
    }
}

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>
    /// All four steps do nothing here, so a popup using this animation appears and disappears at
    /// once. The library fades the popup in and out over DurationIn and DurationOut.
    /// </summary>
    public class FadeAnimation : Base.BaseAnimation
    {
        public override void Preparing(View content, PopupPage page) { }
        public override void Disposing(View content, PopupPage page) { }
        public override Task Appearing(View content, PopupPage page) => Task.FromResult(true);
        public override Task Disappearing(View content, PopupPage page) => Task.FromResult(true);
    }

    public class ScaleAnimation : FadeAnimation
    {
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }

        /// <summary>The content starts at ScaleIn and grows to full size.</summary>
        public override void Preparing(View content, PopupPage page)
        {
            if (content != null)
                content.Scale = ScaleIn;
        }

        /// <summary>
        /// The scale jumps straight to full size, and PositionIn, PositionOut, the durations and
        /// the easings are ignored. The library animates the scale and moves the content in from
        /// the chosen side.
        /// </summary>
        public override Task Appearing(View content, PopupPage page)
        {
            if (content != null)
                content.Scale = 1;
            return Task.FromResult(true);
        }

        public override Task Disappearing(View content, PopupPage page)
        {
            if (content != null)
                content.Scale = ScaleOut;
            return Task.FromResult(true);
        }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public event EventHandler BackgroundClicked;

        public PopupPage()
        {
            BackgroundColor = Color.FromHex("#80000000");
        }

        public IPopupAnimation Animation { get; set; } = new Animations.ScaleAnimation();

        public bool IsAnimationEnabled { get; set; } = true;

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        /// <summary>Whether a tap on the background closes the popup.</summary>
        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

        /// <summary>A tap beside the content: closes the popup when the page agrees.</summary>
        public async Task SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            if (OnBackgroundClicked())
                await Services.PopupNavigation.RemovePageAsync(this);
        }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        static readonly List<PopupPage> stack = new List<PopupPage>();

        public static IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (stack) return stack.ToList(); }
        }

        public static Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            return OnMain(() =>
            {
                lock (stack)
                {
                    if (stack.Contains(page))
                        throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                    stack.Add(page);
                }
                page.Parent = Application.Current;
                if (animate && page.IsAnimationEnabled)
                    page.Animation?.Preparing(page.Content, page);
                Phone.Screen.ShowPopup(page, () => RemovePageAsync(page));
                return animate && page.IsAnimationEnabled && page.Animation != null ? page.Animation.Appearing(page.Content, page) : Task.FromResult(true);
            });
        }

        public static Task PopAsync(bool animate = true)
        {
            PopupPage top;
            lock (stack)
            {
                if (stack.Count == 0)
                    throw new IndexOutOfRangeException("There is not page in PopupStack");
                top = stack[stack.Count - 1];
            }
            return RemovePageAsync(top, animate);
        }

        public static async Task PopAllAsync(bool animate = true)
        {
            foreach (var page in PopupStack.Reverse())
                await RemovePageAsync(page, animate);
        }

        public static Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            return OnMain(async () =>
            {
                lock (stack)
                {
                    if (!stack.Remove(page))
                        throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
                }
                if (animate && page.IsAnimationEnabled && page.Animation != null)
                    await page.Animation.Disappearing(page.Content, page);
                Phone.Screen.RemovePopup(page);
                page.Animation?.Disposing(page.Content, page);
                page.Parent = null;
            });
        }

        static Task OnMain(Func<Task> action)
        {
            var tcs = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await action();
                    tcs.TrySetResult(true);
                }
                catch (Exception e)
                {
                    tcs.TrySetException(e);
                }
            });
            return tcs.Task;
        }
    }
}
