// Stand-in for the Unity engine (UnityEngine): pointer input, the main camera, the canvas and 2D trigger boxes.
namespace UnityEngine
{
    public static class Input
    {
        internal static bool held;
        internal static int downFrame = -1, upFrame = -1;

        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetMouseButton(int button) => button == 0 && held;
        // True only in the frame the button changed.
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.frame <= downFrame;
        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.frame <= upFrame;
    }

    // At z = -100 facing the canvas, one world unit to a screen pixel.
    public class Camera : Component
    {
        static Camera mainCamera;

        public static Camera main
        {
            get
            {
                if (mainCamera == null)
                {
                    var go = new GameObject("Main Camera");
                    go.transform.position = new Vector3(0, 0, -100);
                    Object.DontDestroyOnLoad(go);
                    mainCamera = go.AddComponent<Camera>();
                }
                return mainCamera;
            }
        }

        public RenderTexture targetTexture { get; set; }

        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x, position.y, transform.position.z + position.z);

        // The renderer is not rebuilt: nothing is drawn.
        public void Render() { }
    }

    public class Canvas : Component
    {
        public int sortingOrder { get; set; }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public class Collider2D : Component
    {
        internal Vector2? boxSize;

        public Vector2 offset { get; set; }

        // A box centred on the world position plus offset, its size times the world scale.
        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position + (Vector3)offset, b = other.transform.position + (Vector3)other.offset;
            Vector2 sa = Size(), sb = other.Size();
            return System.Math.Abs(a.x - b.x) * 2 < sa.x + sb.x && System.Math.Abs(a.y - b.y) * 2 < sa.y + sb.y;
        }

        Vector2 Size()
        {
            Vector2 size = boxSize ?? ((RectTransform)transform).sizeDelta;
            Vector3 scale = transform.lossyScale;
            return new Vector2(System.Math.Abs(size.x * scale.x), System.Math.Abs(size.y * scale.y));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get => boxSize ?? ((RectTransform)transform).sizeDelta; set => boxSize = value; }
    }

    public class PolygonCollider2D : Collider2D { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public void MovePosition(Vector2 position) => transform.position = new Vector3(position.x, position.y, transform.position.z);
    }
}
