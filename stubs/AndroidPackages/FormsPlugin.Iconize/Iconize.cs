// Replacement for the FormsPlugin.Iconize library: the icon image and tabbed page, and the Android
// renderer and Init. No icon font is registered, so an icon is shown by its name.
using Xamarin.Forms;

namespace FormsPlugin.Iconize
{
    /// <summary>An image that draws a named icon in a colour.</summary>
    public class IconImage : Image
    {
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(IconImage), null);
        public static readonly BindableProperty IconColorProperty = BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(IconImage), Color.Default);

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set => SetValue(IconColorProperty, value);
        }

        /// <summary>The icon's colour, as the XAML names it.</summary>
        public Color TextColor
        {
            get => IconColor;
            set => IconColor = value;
        }
    }

    /// <summary>A tabbed page whose tabs show the icons named by the children's icon sources.</summary>
    public class IconTabbedPage : TabbedPage
    {
    }
}

namespace FormsPlugin.Iconize.Droid
{
    public static class IconControls
    {
        public static int ToolbarLayout { get; private set; }
        public static int TabLayout { get; private set; }

        /// <summary>Takes the app's toolbar and tab layouts, which the renderers inflate.</summary>
        public static void Init(int toolbarResourceId, int tabLayoutResourceId)
        {
            ToolbarLayout = toolbarResourceId;
            TabLayout = tabLayoutResourceId;
        }
    }

    public class IconTabbedPageRenderer : Xamarin.Forms.Platform.Android.AppCompat.TabbedPageRenderer
    {
        public IconTabbedPageRenderer(Android.Content.Context context) : base(context) { }

        public IconTabbedPageRenderer() : base(Xamarin.Forms.Forms.Context) { }
    }
}
