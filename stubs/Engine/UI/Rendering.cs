// Stand-in for Unity's Renderer, SpriteRenderer, LineRenderer, SortingGroup and ParticleSystem: plain data and events, nothing rendered/simulated.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // Kept as given (a host sets bounds); nothing is measured.
        public Bounds bounds;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, Math.Max(0, value)); }
        }

        public void SetPositions(Vector3[] points)
        {
            var copy = new Vector3[positions.Length];
            Array.Copy(points, copy, Math.Min(points.Length, copy.Length));
            positions = copy;
        }
    }

    public class ParticleSystem : Component
    {
        // Counts what was asked for; no particle lives or dies.
        public int particleCount;

        public void Emit(int count) { particleCount += count; }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
}
