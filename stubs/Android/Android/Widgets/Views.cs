// Stand-in for Android.Views, Android.Widget, Android.Webkit, Android.Graphics and Android.Util of
// the phone: views keep their state and drawing goes to a canvas that records what was drawn;
// a toast is shown as a notice on the phone's text screen.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.StandIn;

namespace Android.Util
{
    /// <summary>
    /// Views keep position and flags in plain properties and draw nothing by themselves. TextView
    /// turns a size in any unit into pixels from the system display metrics. Canvas adds one text
    /// line per call to Drawn instead of painting.
    /// </summary>
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        AllowLockWhileScreenOn = 1, DimBehind = 2, NotFocusable = 8, NotTouchable = 16, KeepScreenOn = 128,
        Fullscreen = 1024, Secure = 8192, TranslucentStatus = 67108864, DrawsSystemBarBackgrounds = int.MinValue,
    }

    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;

        public bool WillNotDraw { get; private set; } = true;

        internal int Invalidations { get; private set; }

        public void Layout(int l, int t, int r, int b)
        {
            Left = l; Top = t; Right = r; Bottom = b;
        }

        public void SetWillNotDraw(bool willNotDraw) => WillNotDraw = willNotDraw;

        /// <summary>
        /// Invalidate only counts calls in Invalidations; no redraw is scheduled, unlike Android.
        /// </summary>
        public void Invalidate() => Invalidations++;

        /// <summary>
        /// Android offsets this rect by the view's scroll; this stub has no scrolling, so it always
        /// starts at 0,0.
        /// </summary>
        public void GetDrawingRect(Android.Graphics.Rect outRect) => outRect.Set(0, 0, Width, Height);

        /// <summary>
        /// Draw does nothing here, where Android's View draws its background and content.
        /// </summary>
        public virtual void Draw(Android.Graphics.Canvas canvas) { }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text, ToastLength duration)
        {
            this.text = text;
            Duration = duration;
        }

        public ToastLength Duration { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

        public void Show() => Phone.Notice("toast: " + text);

        /// <summary>
        /// Cancel does nothing; the notice is already shown.
        /// </summary>
        public void Cancel() { }
    }

    public class TextView : Android.Views.View
    {
        public TextView(Context context) : base(context) { }

        public string Text { get; set; } = "";

        public string Hint { get; set; }

        /// <summary>The size in pixels.</summary>
        public float TextSize { get; private set; } = 14 * 2.625f;

        public void SetTextSize(Android.Util.ComplexUnitType unit, float size)
        {
            float density = Android.Content.Res.Resources.System.DisplayMetrics.Density;
            float scaled = Android.Content.Res.Resources.System.DisplayMetrics.ScaledDensity;
            switch (unit)
            {
                case Android.Util.ComplexUnitType.Px: TextSize = size; break;
                case Android.Util.ComplexUnitType.Dip: TextSize = size * density; break;
                case Android.Util.ComplexUnitType.Sp: TextSize = size * scaled; break;
                case Android.Util.ComplexUnitType.Pt: TextSize = size * Android.Content.Res.Resources.System.DisplayMetrics.Xdpi / 72f; break;
                case Android.Util.ComplexUnitType.In: TextSize = size * Android.Content.Res.Resources.System.DisplayMetrics.Xdpi; break;
                case Android.Util.ComplexUnitType.Mm: TextSize = size * Android.Content.Res.Resources.System.DisplayMetrics.Xdpi / 25.4f; break;
            }
        }
    }

    /// <summary>A text field; on a dialog it is typed into by its hint.</summary>
    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }
}

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public int DefaultFontSize { get; set; } = 16;
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebView : Android.Views.ViewGroup
    {
        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a;
        }

        public Color(int argb) : this((argb >> 16) & 0xff, (argb >> 8) & 0xff, argb & 0xff, (argb >> 24) & 0xff) { }

        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

        public static Color Transparent => new Color(0, 0, 0, 0);
        public static Color Black => new Color(0, 0, 0, 255);
        public static Color White => new Color(255, 255, 255, 255);

        public override string ToString() => "#" + ToArgb().ToString("X8");
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
        public bool AntiAlias { get; set; }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Set(left, top, right, bottom); }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }

        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }

        public RectF(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom) { }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
        public float Width() => Right - Left;
        public float Height() => Bottom - Top;
    }

    /// <summary>Records each drawing call, e.g. "roundrect 0,0,300,100 r=30,30 #FF2196F3".</summary>
    public class Canvas : Java.Lang.Object
    {
        public IList<string> Drawn { get; } = new List<string>();

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint)
        {
            Drawn.Add(FormattableString.Invariant($"roundrect {rect.Left},{rect.Top},{rect.Right},{rect.Bottom} r={rx},{ry} {paint.Color}"));
        }
    }
}
