// Stand-in for the Plugin.Permissions plug-in: asks the current activity for Android's permissions
// and completes a request when the activity hands on the answer (OnRequestPermissionsResult).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.CurrentActivity;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    /// <summary>
    /// This stub has only these two members, while the plug-in's enum also lists other permission
    /// groups, such as Camera and Contacts.
    /// </summary>
    public enum Permission
    {
        Unknown,
        Location
    }

    /// <summary>
    /// The plug-in also has Disabled and Restricted, which this stub never reports.
    /// </summary>
    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static PermissionsImplementation Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation
    {
        private const int RequestCode = 25;

        private static readonly Dictionary<Permission, string[]> AndroidNames = new Dictionary<Permission, string[]>
        {
            [Permission.Location] = new[] { "android.permission.ACCESS_COARSE_LOCATION", "android.permission.ACCESS_FINE_LOCATION" }
        };

        private TaskCompletionSource<Dictionary<Permission, PermissionStatus>> pending;
        private Permission[] asked;

        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            var activity = CrossCurrentActivity.Current.Activity;
            var granted = AndroidNames[permission].All(name => activity.CheckSelfPermission(name) == Android.Content.PM.Permission.Granted);
            return Task.FromResult(granted ? PermissionStatus.Granted : PermissionStatus.Denied);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            pending = new TaskCompletionSource<Dictionary<Permission, PermissionStatus>>();
            asked = permissions;
            CrossCurrentActivity.Current.Activity.RequestPermissions(permissions.SelectMany(p => AndroidNames[p]).ToArray(), RequestCode);
            return pending.Task;
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode != RequestCode || pending == null)
                return;
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in asked)
            {
                var granted = AndroidNames[permission].All(name => grantResults[Array.IndexOf(permissions, name)] == Android.Content.PM.Permission.Granted);
                results[permission] = granted ? PermissionStatus.Granted : PermissionStatus.Denied;
            }
            pending.TrySetResult(results);
        }
    }
}
