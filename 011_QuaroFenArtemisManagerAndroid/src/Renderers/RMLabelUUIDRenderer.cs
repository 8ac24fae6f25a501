/*
 * Label renderer that reapplies the element's FontSize to the native text view once the base
 * renderer has created the control.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace QuaroFen.ArtemisManager.Android.Renderers
{
    public class RMLabelUUIDRenderer : LabelRenderer
    {
        public RMLabelUUIDRenderer(global::Android.Content.Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            // Detaching gives a null NewElement, so there is no size to read.
            if (e.NewElement == null)
                return;

            // With Dip, a FontSize of 14 gives 14 dp, so the text ignores the system font scale
            // that sp units would follow.
            Control.SetTextSize(global::Android.Util.ComplexUnitType.Dip, (float)e.NewElement.FontSize);
        }
    }
}
