// Stand-in for Mono.Android (and the support library's Toolbar): the part of Android's activity,
// resources and views that MainActivity and the plug-ins call. Resources are the app's own: names
// come from its Resource class, layouts from its Resources/layout files beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
    public class Context
    {
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        // The app's ids are fixed in its Resource class; there are no library resources to renumber.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Views
{
    public class View
    {
        public int Id { get; set; }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        public Drawable(string name)
        {
            Name = name;
        }

        /// <summary>The resource name it was loaded from, e.g. bar_background_winter.</summary>
        public string Name { get; }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : View
    {
        public Drawable Background { get; private set; }

        public void SetBackgroundDrawable(Drawable drawable)
        {
            Background = drawable;
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public bool Exported { get; set; }
    }

    public class Activity : Context
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly Dictionary<int, View> views = new Dictionary<int, View>();
        private readonly HashSet<string> granted = new HashSet<string>();

        /// <summary>The system's create call: Android runs OnCreate when it starts the activity.</summary>
        public void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public T FindViewById<T>(int id) where T : View
        {
            return views.TryGetValue(id, out var view) ? (T)view : null;
        }

        public Drawable GetDrawable(int id)
        {
            return new Drawable(ResourceName("Drawable", id));
        }

        public Permission CheckSelfPermission(string permission)
        {
            return granted.Contains(permission) ? Permission.Granted : Permission.Denied;
        }

        /// <summary>The device asks its user, who allows; the answer comes back through OnRequestPermissionsResult.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            granted.UnionWith(permissions);
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray());
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>Inflates a layout of Resources/layout: each element with an android:id becomes a view with that id.</summary>
        protected void Inflate(int layoutResId)
        {
            var layout = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", ResourceName("Layout", layoutResId) + ".xml"));
            foreach (var element in layout.Descendants())
            {
                var id = (string)element.Attribute(AndroidNs + "id");
                if (id == null)
                    continue;
                var type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => string.Equals(t.FullName, element.Name.LocalName, StringComparison.OrdinalIgnoreCase)) ?? typeof(View);
                var view = (View)Activator.CreateInstance(type);
                view.Id = (int)ResourceClass("Id").GetField(id.Substring(id.IndexOf('/') + 1)).GetValue(null);
                views[view.Id] = view;
            }
        }

        private string ResourceName(string kind, int id)
        {
            return ResourceClass(kind).GetFields().First(f => (int)f.GetValue(null) == id).Name;
        }

        private Type ResourceClass(string kind)
        {
            return GetType().Assembly.GetType(GetType().Namespace + ".Resource+" + kind, true);
        }
    }
}
