// Stand-in for Unity's Application: an Android phone whose data lives under Player.DataPath.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum UserAuthorization
    {
        WebCam = 1,
        Microphone = 2
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(Player.DataPath, "Android/data/app/files");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        static string PermissionFor(UserAuthorization mode) => mode == UserAuthorization.WebCam ? "android.permission.CAMERA" : "android.permission.RECORD_AUDIO";

        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            AsyncOperation op = new AsyncOperation();
            Player.Post(op.Complete);
            return op;
        }

        public static bool HasUserAuthorization(UserAuthorization mode)
        {
            return Android.Permission.HasUserAuthorizedPermission(PermissionFor(mode));
        }
    }
}
