/*
 * Android renderer that paints an RMRoundedBox as an anti-aliased rounded rectangle filled with
 * its background color, converting the corner radius from Forms units to pixels.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;
using QuaroFen.ArtemisManager.Forms.Controls;
using System.ComponentModel;
using QuaroFen.ArtemisManager.Android.Renderers;

namespace QuaroFen.ArtemisManager.Android.Renderers
{
    public class RMRoundedBoxRenderer : BoxRenderer
    {
        public RMRoundedBoxRenderer(global::Android.Content.Context context) : base(context) {}

        protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
        {
            base.OnElementChanged(e);

            // Clearing the will-not-draw flag makes Android call the Draw override below for this
            // view.
            SetWillNotDraw(false);
            Invalidate();
        }
        
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // A corner radius change triggers a repaint here.
            if (e.PropertyName == RMRoundedBox.CornerRadiusProperty.PropertyName)
            {
                Invalidate();
            }
        }

        public override void Draw(Canvas canvas)
        {
            var box = (Element as RMRoundedBox);
            var drawingRect = new global::Android.Graphics.Rect();
            var paint = new Paint { Color = box.BackgroundColor.ToAndroid(), AntiAlias = true };
            GetDrawingRect(drawingRect);
            // The pixel-to-Forms width ratio scales the radius, e.g. a 300-pixel drawing rect for
            // a 100-unit-wide box with CornerRadius 10 gives 30 pixels.
            float cornerRadius = (float)((drawingRect.Width() / box.Width) * box.CornerRadius);
            canvas.DrawRoundRect(new RectF(drawingRect), cornerRadius, cornerRadius, paint);
        }
    }
}
