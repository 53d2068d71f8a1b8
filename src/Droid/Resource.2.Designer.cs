#pragma warning disable 1591

#nullable disable
#pragma warning disable RS0016
#pragma warning disable IDE1006

namespace ZallaLix.App.Droid {
	public partial class Resource {

		public partial class Style {
			static Style() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style() {
			}
		}
	}
}
#pragma warning restore RS0016
#pragma warning restore IDE1006
