// Replacement for the Plugin.CurrentActivity library: the activity in front. Unless one is set, it
// is the activity that initialised Xamarin.Forms (the app's only activity).
using System;
using Android.App;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
    }

    public static class CrossCurrentActivity
    {
        static readonly Lazy<ICurrentActivity> implementation = new Lazy<ICurrentActivity>(() => new CurrentActivityImplementation());

        public static ICurrentActivity Current => implementation.Value;
    }

    public class CurrentActivityImplementation : ICurrentActivity
    {
        Activity activity;

        public Activity Activity
        {
            get => activity ?? Xamarin.Forms.Forms.Context as Activity;
            set => activity = value;
        }
    }
}
