/*
 * Defines a Forms view with no layout or drawing of its own, which only carries an ad unit
 * identifier as a bindable string.
 */
using Xamarin.Forms;

namespace ZallaLix.App.Elements
{
    public class AdMobView : View
    {
        public AdMobView()
        {
        }

        /// <summary>
        /// Defaults to an empty string, so AdUnitId reads empty rather than null unless null is
        /// assigned.
        /// </summary>
        public static readonly BindableProperty AdUnitIdProperty = BindableProperty.Create(nameof(AdUnitId), typeof(string), typeof(AdMobView), string.Empty);

        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }
    }
}
