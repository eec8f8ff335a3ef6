// Stand-in for Unity's Application: an Android phone whose data lives under Player.DataPath.
using System.IO;

namespace UnityEngine
{
    public enum UserAuthorization
    {
        WebCam = 1
    }

    public static class Application
    {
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

        /// <summary>
        /// Shows no permission prompt, unlike Unity; the operation simply completes once Player
        /// runs the posted callback.
        /// </summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            AsyncOperation op = new AsyncOperation();
            Player.Post(op.Complete);
            return op;
        }

        public static bool HasUserAuthorization(UserAuthorization mode)
        {
            return Android.Permission.HasUserAuthorizedPermission("android.permission.CAMERA");
        }
    }
}
