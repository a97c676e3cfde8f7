// Stand-in for UnityEngine's Camera and Screen (Unity does not run here): an orthographic projection from
// the camera's world pose (looking along its forward, +z unrotated) onto a host-sized screen.
namespace UnityEngine {
    public static class Screen {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static void HostSetSize(int w, int h) { width = w; height = h; }
    }

    public class Camera : Behaviour {
        // Only orthographic projection is done here, whatever this says.
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        static float Aspect => (float)Screen.width / Screen.height;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main {
            get {
                foreach (Camera c in Object.AllActive<Camera>()) if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // Viewport (0..1 across the view, z = distance along forward) <-> world.
        public Vector3 WorldToViewportPoint(Vector3 p) {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = 2f * orthographicSize;
            return new Vector3(l.x / (h * Aspect) + 0.5f, l.y / h + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) {
            float h = 2f * orthographicSize;
            Vector3 l = new Vector3((v.x - 0.5f) * h * Aspect, (v.y - 0.5f) * h, v.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        // Rays start on the near plane and run along the camera's forward.
        public Ray ScreenPointToRay(Vector3 s) {
            Vector3 v = ScreenToViewportPoint(s);
            return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.rotation * Vector3.forward);
        }
    }
}
