// Stand-in for UnityEngine.Camera: a plain perspective projection from the transform's position and rotation.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float aspect => Screen.width / (float)Screen.height;

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        private float TanHalfFov => (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);

        // x, y in 0..1 across the view; z = distance along the camera's forward axis.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = local.z * TanHalfFov;
            return new Vector3(0.5f + 0.5f * local.x / (h * aspect), 0.5f + 0.5f * local.y / h, local.z);
        }

        private Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = position.z * TanHalfFov;
            Vector3 local = new Vector3((position.x * 2f - 1f) * h * aspect, (position.y * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));

        // From the near plane, away from the camera through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, origin - transform.position);
        }
    }
}
