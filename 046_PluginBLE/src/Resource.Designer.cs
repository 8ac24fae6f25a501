#pragma warning disable 1591

namespace Plugin.BLE {
	
	
	/// <summary>
	/// Fallback for unsupported (preview) builds of Xamarin.Android
	/// It is recommended that users update to the released version of Xamarin.Android
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		static Resource() {
			Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public Resource() {
		}
		
		public partial class Attribute {
			static Attribute() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class String {
			// aapt resource value: 0x7f020000
			public static int library_name = 2130837504;
			static String() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
