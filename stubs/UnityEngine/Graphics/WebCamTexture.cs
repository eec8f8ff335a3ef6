// Stand-in for Unity's WebCamTexture: the phone's one camera, whose 1280 x 720 picture is blank.
namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices
        {
            // Always this one device, whatever cameras the machine has; Unity lists the real ones.
            get { return new WebCamDevice[] { new WebCamDevice { name = "Camera 0" } }; }
        }

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Ignores all four arguments; Unity uses them to pick the camera and size.
        /// </summary>
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) : base(1280, 720)
        {
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
