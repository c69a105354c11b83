// Stand-in for Unity's UnityEngine.Camera: an orthographic camera looking along +z, mapping screen pixels
// (Screen.width x Screen.height) to world units from orthographicSize and its position; it renders nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static Camera current;

        public float orthographicSize = 5f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The camera last set, else the first active and enabled one found; kept while it stays so.
        public static Camera main
        {
            get
            {
                if (current != null && current.isActiveAndEnabled) return current;
                current = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c != null && c.isActiveAndEnabled) { current = c; break; }
                }
                return current;
            }
            set { current = value; }
        }

        // Half the screen height spans orthographicSize units; the screen centre is the camera's x and y.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                c.y + (position.y - Screen.height / 2f) * unitsPerPixel, c.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);
        }
    }
}
