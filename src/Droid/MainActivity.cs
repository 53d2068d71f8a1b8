/*
 * Android launch activity that hosts the Xamarin.Forms app. OnCreate sets the toolbar and tab
 * layouts, registers itself for plugins, initializes Popup and Forms, loads App, and then paints
 * the toolbar with a background chosen from the current month. Permission results are passed on to
 * the Permissions plugin.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;

using Android.OS;
using Plugin.CurrentActivity;
using Plugin.Permissions;
using Rg.Plugins.Popup;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace ZallaLix.App.Droid
{
    [Activity(Label = "ZallaLix.App", Theme = "@style/MainTheme", MainLauncher = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, Exported = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // These layouts are read while base.OnCreate builds the AppCompat chrome, so they must
            // be assigned before that call.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            // Makes this activity reachable by plugins that need an activity, such as the
            // permissions plugin.
            CrossCurrentActivity.Current.Activity = this;
            Popup.Init(this, bundle);
            Xamarin.Forms.Forms.Init(this, bundle);

            LoadApplication(new App());

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            // Looks up the toolbar after LoadApplication so that it is already part of the view
            // hierarchy.
            toolbar.SetBackgroundDrawable(GetDrawable(GetAndroidHeader()));
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Uses the local month to pick a background: months 3–5 give spring, 6–8 summer, 9–11
        /// fall, and 12, 1 and 2 fall through to winter. For example, July (7) returns the summer
        /// drawable.
        /// </summary>
        private int GetAndroidHeader()
        {
            var now = DateTime.Now;

            if (now.Month >= 3 && now.Month < 6)
            {
                return Resource.Drawable.bar_background_spring; // lente

            }else if (now.Month >= 6 && now.Month < 9)
            {
                return Resource.Drawable.bar_background_summer; // zomer

            } else if (now.Month >= 9 && now.Month < 12)
            {
                return Resource.Drawable.bar_background_fall; // herfst

            }
            else
            {
                return Resource.Drawable.bar_background_winter; // winter

            }

        }
    }
}
