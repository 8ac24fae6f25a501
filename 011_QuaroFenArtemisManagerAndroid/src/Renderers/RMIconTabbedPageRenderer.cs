/*
 * Tabbed page renderer that clears the base AppCompat renderer's private _useAnimations field by
 * reflection while the base OnElementChanged runs, then sets it back to true afterwards.
 */
using System.Reflection;
using FormsPlugin.Iconize.Droid;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace QuaroFen.ArtemisManager.Android.Renderers
{
    public class RMIconTabbedPageRenderer : IconTabbedPageRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            TypeInfo info = typeof(Xamarin.Forms.Platform.Android.AppCompat.TabbedPageRenderer).GetTypeInfo();
            // The field is looked up by its private name on the AppCompat base type, so it must
            // exist there or the SetValue below fails.
            FieldInfo fieldUseAnims = info.GetField("_useAnimations",
                BindingFlags.NonPublic | BindingFlags.Instance);
            fieldUseAnims.SetValue(this, false);

            base.OnElementChanged(e);

            fieldUseAnims.SetValue(this, true);
        }
    }
}
