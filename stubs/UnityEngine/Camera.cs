// Stands in for Unity's Camera: maps screen points to rays and world points to the screen, perspective or orthographic,
// from the camera's transform, so a tap at an object's screen point hits it.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public int cullingMask = -1;
        float m_aspect = -1f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.SceneObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled)
                        return c;
                return null;
            }
        }

        public float aspect
        {
            get { return m_aspect > 0f ? m_aspect : (float)Screen.width / Screen.height; }
            set { m_aspect = value; }
        }

        float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeight(p.z);
            float nx = p.x / (halfHeight * aspect), ny = p.y / halfHeight;
            // Spans the whole screen in this stub, whereas Unity maps into the camera's own
            // viewport rect.
            return new Vector3((nx + 1f) / 2f * Screen.width, (ny + 1f) / 2f * Screen.height, p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            // Here too the whole screen is the viewport, where Unity uses the camera's rect.
            float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
            if (orthographic)
            {
                Vector3 offset = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane);
                return new Ray(transform.position + transform.rotation * offset, transform.forward);
            }
            float halfHeight = HalfHeight(1f);
            Vector3 direction = transform.rotation * new Vector3(nx * halfHeight * aspect, ny * halfHeight, 1f);
            return new Ray(transform.position, direction);
        }
    }
}
