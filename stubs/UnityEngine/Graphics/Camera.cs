// Stand-in for Unity's Camera: a perspective camera (vertical field of view) that renders nothing but casts rays from screen points.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField]
        private float _fieldOfView = 60f;
        [SerializeField]
        private float _nearClipPlane = 0.3f;
        [SerializeField]
        private RenderTexture _targetTexture;

        public float fieldOfView
        {
            get { return _fieldOfView; }
            set { _fieldOfView = value; }
        }

        public RenderTexture targetTexture
        {
            get { return _targetTexture; }
            set { _targetTexture = value; }
        }

        public float aspect
        {
            get { return (float)PixelWidth / PixelHeight; }
        }

        private int PixelWidth
        {
            get { return _targetTexture != null ? _targetTexture.width : Screen.width; }
        }

        private int PixelHeight
        {
            get { return _targetTexture != null ? _targetTexture.height : Screen.height; }
        }

        // The ray starts on the near plane and runs from the camera through the screen point.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((pos.x / PixelWidth * 2f - 1f) * tan * aspect, (pos.y / PixelHeight * 2f - 1f) * tan, 1f);
            Vector3 dir = transform.rotation * local;
            return new Ray(transform.position + dir * _nearClipPlane, dir);
        }
    }
}
