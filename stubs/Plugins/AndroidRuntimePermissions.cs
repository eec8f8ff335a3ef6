// Replaces the AndroidRuntimePermissions plug-in: answers a permission request from the device's permission table.
public static class AndroidRuntimePermissions
{
    public enum Permission { Denied = 0, Granted = 1 }

    public static Permission RequestPermission(string permission)
    {
        return UnityEngine.Android.Permission.HasUserAuthorizedPermission(permission) ? Permission.Granted : Permission.Denied;
    }
}
