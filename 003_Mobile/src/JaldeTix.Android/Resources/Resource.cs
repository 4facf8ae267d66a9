#pragma warning disable 1591

namespace JaldeTix.Droid {
	// Ids of Color, Layout, Mipmap and Style: from a one-off aapt run (aapt package -m) over Resources/ and Properties/AndroidManifest.xml.
	public partial class Resource {
		public partial class Color {
			
			// aapt resource value: 0x7f040000
			public const int colorPrimary = 2130968576;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f030000
			public const int Tabbar = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int Toolbar = 2130903041;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Mipmap {
			
			// aapt resource value: 0x7f020000
			public const int ic_launcher = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int xamagonLogo = 2130837505;
			
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap() {
			}
		}
		
		public partial class Style {
			
			// aapt resource value: 0x7f050000
			public const int MainTheme = 2131034112;
			
			// aapt resource value: 0x7f050001
			public const int SplashTheme = 2131034113;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
