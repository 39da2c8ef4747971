// Stand-in for the Unity engine's built-in components and assets (namespace UnityEngine): camera,
// renderers, text, colliders and raycasts, audio, with only the members that the project calls.
// Nothing is drawn or heard: a camera is always orthographic, a renderer's bounds are its
// transform's box, and audio only keeps its state.
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Sprite : Object { }
    public class Mesh : Object { }
    public class AudioClip : Object { }

    public class Material
    {
        public Color color = new Color(1, 1, 1, 1);
        public Texture mainTexture;

        public void SetColor(string propertyName, Color value) { if (propertyName == "_Color") color = value; }
        public void SetTexture(string propertyName, Texture value) { if (propertyName == "_MainTex") mainTexture = value; }
    }

    public class Renderer : Component
    {
        private Material ownMaterial;

        public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } }

        // A unit box under the transform's position and lossy scale.
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = new Color(1, 1, 1, 1);
        public Sprite sprite;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class BoxCollider : Component { }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public static class Physics
    {
        // The nearest box collider of an active object on the ray, its box from the transform's
        // position and lossy scale.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            foreach (BoxCollider box in Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<BoxCollider>())
            {
                Bounds bounds = new Bounds(box.transform.position, box.transform.lossyScale);
                float near = 0, far = maxDistance;
                for (int axis = 0; axis < 3; axis++)
                {
                    float low = System.Math.Min(bounds.min[axis], bounds.max[axis]), high = System.Math.Max(bounds.min[axis], bounds.max[axis]);
                    if (direction[axis] == 0)
                    {
                        if (origin[axis] <= low || origin[axis] >= high) far = -1;
                        continue;
                    }
                    float t1 = (low - origin[axis]) / direction[axis], t2 = (high - origin[axis]) / direction[axis];
                    near = System.Math.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, System.Math.Max(t1, t2));
                }
                if (near <= far && (hitInfo.transform == null || near < hitInfo.distance))
                {
                    hitInfo.transform = box.transform;
                    hitInfo.distance = near;
                }
            }
            return hitInfo.transform != null;
        }
    }

    // Orthographic: screen points in pixels from the bottom left, over orthographicSize * 2 world
    // units of height centred on the camera.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float height = orthographicSize * 2, width = height * Screen.width / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x / Screen.width - 0.5f) * width, centre.y + (position.y / Screen.height - 0.5f) * height, centre.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float height = orthographicSize * 2, width = height * Screen.width / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(((position.x - centre.x) / width + 0.5f) * Screen.width, ((position.y - centre.y) / height + 0.5f) * Screen.height, position.z - centre.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        private void Awake() { if (playOnAwake && clip) Play(); }

        public void Play() { isPlaying = clip; }

        public void PlayOneShot(AudioClip oneShot) { if (!mute && oneShot) Debug.Log("sound: " + oneShot.name); }
    }
}
