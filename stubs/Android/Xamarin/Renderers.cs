// Stand-in for the renderer bases of Xamarin.Forms' Android platform: a renderer is an Android
// view bound to a Forms element; it hears the element being set and its property changes.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup where TElement : VisualElement
    {
        public VisualElementRenderer(global::Android.Content.Context context) : base(context) { }

        public TElement Element { get; private set; }

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
                old.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null)
                element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
                Element.PropertyChanged -= OnElementPropertyChanged;
            base.Dispose(disposing);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(global::Android.Content.Context context) : base(context) { }

        public TNativeView Control { get; private set; }

        /// <summary>
        /// The control is only stored. Real Forms also adds it as this view's child.
        /// </summary>
        protected void SetNativeControl(TNativeView control) => Control = control;

        protected abstract TNativeView CreateNativeControl();

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
            // Here the native control is created for the first element automatically. In real
            // Forms each subclass calls SetNativeControl itself.
            if (e.NewElement != null && Control == null)
                SetNativeControl(CreateNativeControl());
        }
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        public LabelRenderer(global::Android.Content.Context context) : base(context) { }

        protected override global::Android.Widget.TextView CreateNativeControl() => new global::Android.Widget.TextView(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            // The text is set once per element and never updated on property changes, unlike the
            // real label renderer.
            if (e.NewElement != null)
                Control.Text = e.NewElement.Text ?? "";
        }
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(global::Android.Content.Context context) : base(context) { }

        protected override global::Android.Webkit.WebView CreateNativeControl() => new global::Android.Webkit.WebView(Context);
    }

    public class BoxRenderer : VisualElementRenderer<BoxView>
    {
        public BoxRenderer(global::Android.Content.Context context) : base(context) { }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        sealed class ToolbarTracker
        {
            public IEnumerable<ToolbarItem> ToolbarItems { get; set; } = new List<ToolbarItem>();
        }

        readonly ToolbarTracker _toolbarTracker = new ToolbarTracker();

        public NavigationPageRenderer(global::Android.Content.Context context) : base(context) { }

        [Obsolete("Use NavigationPageRenderer(Context) instead")]
        public NavigationPageRenderer() : base(Forms.Context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                _toolbarTracker.ToolbarItems = e.NewElement.ToolbarItems;
                foreach (var item in e.NewElement.ToolbarItems)
                    item.PropertyChanged += HandleToolbarItemPropertyChanged;
            }
        }

        void HandleToolbarItemPropertyChanged(object sender, PropertyChangedEventArgs e) => Invalidate();
    }

    public class TabbedPageRenderer : VisualElementRenderer<TabbedPage>
    {
        bool _useAnimations = true;

        public TabbedPageRenderer(global::Android.Content.Context context) : base(context) { }

        [Obsolete("Use TabbedPageRenderer(Context) instead")]
        public TabbedPageRenderer() : base(Forms.Context) { }

        /// <summary>Whether switching tabs animates.</summary>
        internal bool UseAnimations => _useAnimations;
    }
}

namespace Xamarin.Android.Net
{
    /// <summary>The Android HTTP handler: on the phone, .NET's own.</summary>
    public class AndroidClientHandler : System.Net.Http.HttpClientHandler
    {
    }
}
