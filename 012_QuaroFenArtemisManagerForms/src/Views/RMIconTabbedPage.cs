/*
 * IconTabbedPage subclass with an empty constructor and no behavior of its own.
 */
using FormsPlugin.Iconize;
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Views
{
	public class RMIconTabbedPage : IconTabbedPage
	{
		public RMIconTabbedPage()
		{
		}

	}
}
