/*
 * Static helpers that check and request runtime permissions through the permissions plugin.
 * CheckPermissions returns the current status, asks again off iOS when access is missing, and when
 * access is still refused offers a dialog that can open the app settings. The camera helpers
 * reduce the plugin status to a granted flag.
 */
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace TrackIT.Helpers
{
    public class PremissionHelper
    {
        public static async Task<PermissionStatus> CheckPermissions(Permission permission)
        {
            var permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);

            bool Request = false;
            // On iOS a denied status is never requested again: the user is offered the Settings
            // page and the denied status is returned unchanged, whatever is chosen.
            if (permissionStatus == PermissionStatus.Denied)
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    var title = $"{permission} Permission";
                    var question = $"To use this plugin the {permission} permission is required. Please go into Settings and turn on {permission} for the app.";
                    var positive = "Settings";
                    var negative = "Maybe Later";
                    var task = Application.Current?.MainPage?.DisplayAlert(title, question, positive, negative);
                    // With no application or main page there is nothing to show, so the status
                    // returns without a dialog.
                    if (task == null)
                        return permissionStatus;

                    var result = await task;
                    if (result)
                    {
                        CrossPermissions.Current.OpenAppSettings();
                    }

                    return permissionStatus;
                }

                Request = true;

            }

            // Request is only set for Denied, which already differs from Granted, so any
            // non-granted status, e.g. Unknown, reaches the request.
            if (Request || permissionStatus != PermissionStatus.Granted)
            {
                var newStatus = await CrossPermissions.Current.RequestPermissionsAsync(permission);

                // If the plugin result has no entry for this permission, the earlier status is
                // kept.
                if (!newStatus.ContainsKey(permission))
                    return permissionStatus;

                permissionStatus = newStatus[permission];

                // Still not granted after asking: the refused status is returned after the
                // optional Settings dialog, and the user's answer does not change it.
                if (newStatus[permission] != PermissionStatus.Granted)
                {
                    permissionStatus = newStatus[permission];

                    var title = $"{permission} Permission";
                    var question = $"To use the plugin the {permission} permission is required.";
                    var positive = "Settings";
                    var negative = "Maybe Later";
                    var task = Application.Current?.MainPage?.DisplayAlert(title, question, positive, negative);
                    if (task == null)
                        return permissionStatus;

                    var result = await task;
                    if (result)
                    {
                        CrossPermissions.Current.OpenAppSettings();
                    }
                    return permissionStatus;
                }
            }

            return permissionStatus;
        }

        public static async Task<bool> RequestCameraPermissions()
        {
            var statusCamera = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
            // True only when the returned Camera entry is Granted; that entry must be present in
            // the result.
            if (statusCamera[Permission.Camera] == PermissionStatus.Granted)
                return true;
            else
                return false;
        }

        public static async Task<bool> CheckCameraPermissions()
        {
            // Only reads the status; the user is not prompted.
            var statusCamera = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            if (statusCamera != PermissionStatus.Granted)
                return false;
            else
                return true;
        }
    }
}
