/*
 * Persists a first-run flag in app preferences; it reads true until set.
 */
using Xamarin.Essentials;

namespace QuaroFen.ArtemisManager.Portable
{
	public class UserSettings
	{
		public static bool FirstRun
		{
			get { return Preferences.Get("FirstRun", true); }
			set { Preferences.Set("FirstRun", value); }
		}
	}
}
