/*
 * WebView renderer that sets the native WebSettings default font size to 30 each time a new
 * WebView element is attached.
 */
using Xamarin.Forms;

#pragma warning disable CS1591

namespace QuaroFen.ArtemisManager.Android.Renderers
{
    public class RMWebViewRenderer : Xamarin.Forms.Platform.Android.WebViewRenderer
    {
        public RMWebViewRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // DefaultFontSize covers page text that sets no size of its own; the null check
                // skips this step on detach.
                Control.Settings.DefaultFontSize = 30;
            }
        }
    }
}
