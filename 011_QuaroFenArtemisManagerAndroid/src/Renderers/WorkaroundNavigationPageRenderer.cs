/*
 * Navigation page renderer that, before calling the base Dispose, unhooks the base renderer's
 * private HandleToolbarItemPropertyChanged handler from each toolbar item's PropertyChanged event.
 * It reaches the items through the private _toolbarTracker field and that object's public
 * ToolbarItems property, all by reflection. Once unhooked, the disposed renderer is no longer
 * called when one of those items changes later.
 */
using Android.Content;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using System.Reflection;

namespace QuaroFen.ArtemisManager.Android.Renderers
{
    public sealed class WorkaroundNavigationPageRenderer : NavigationPageRenderer
    {
        public WorkaroundNavigationPageRenderer(Context context)
            : base(context)
        {
        }

        protected override void Dispose(bool disposing)
        {
            var navigationPageRendererType = typeof(Xamarin.Forms.Platform.Android.AppCompat.NavigationPageRenderer);
            FieldInfo toolbarTrackerField = navigationPageRendererType.GetField("_toolbarTracker", BindingFlags.NonPublic | BindingFlags.Instance);
            object instance = toolbarTrackerField.GetValue(this);
            PropertyInfo toolbarItemsProperty = instance.GetType().GetProperty("ToolbarItems", BindingFlags.Public | BindingFlags.Instance);
            IEnumerable<ToolbarItem> toolbarItems = (IEnumerable<ToolbarItem>)toolbarItemsProperty.GetValue(instance);
            MethodInfo handlerInfo = navigationPageRendererType.GetMethod("HandleToolbarItemPropertyChanged", BindingFlags.NonPublic | BindingFlags.Instance);

            // Select is lazy, so the removals inside it only run when ToList enumerates the items;
            // the resulting list is discarded.
            toolbarItems.Select(item =>
            {
                // CreateDelegate binds the private method to this renderer, which yields a
                // delegate equal to the one the base added, and RemoveEventHandler needs that
                // equality to find the subscription.
                item.GetType().GetEvent("PropertyChanged").RemoveEventHandler(item, (PropertyChangedEventHandler)handlerInfo.CreateDelegate(typeof(PropertyChangedEventHandler), this));
                return item;
            })
            .ToList(); // force execution

            base.Dispose(disposing);
        }
    }
}
