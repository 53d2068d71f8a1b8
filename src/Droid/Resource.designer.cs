#pragma warning disable 1591

#nullable disable
#pragma warning disable RS0016
#pragma warning disable IDE1006

namespace ZallaLix.App.Droid {
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.0.0.73")]
	public partial class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public partial class Drawable {
			// aapt resource value: 0x7F020001
			public const int bar_background_fall = 2130837505;

			// aapt resource value: 0x7F020002
			public const int bar_background_spring = 2130837506;

			// aapt resource value: 0x7F020003
			public const int bar_background_summer = 2130837507;

			// aapt resource value: 0x7F020004
			public const int bar_background_winter = 2130837508;

			private Drawable() {
			}
		}

		public partial class Id {
			// aapt resource value: 0x7F050000
			public const int toolbar = 2131034112;

			private Id() {
			}
		}

		public partial class Layout {
			// aapt resource value: 0x7F030000
			public const int Tabbar = 2130903040;

			// aapt resource value: 0x7F030001
			public const int Toolbar = 2130903041;

			private Layout() {
			}
		}

		public partial class Style {
			// aapt resource value: 0x7F040000
			public const int MainTheme = 2130968576;

			static Style() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
#pragma warning restore RS0016
#pragma warning restore IDE1006
