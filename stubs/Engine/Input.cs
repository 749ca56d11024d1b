// Stand-in for the game engine: the screen, input, the camera and 2D picking.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>A host presses the mouse or begins a touch; the next frame reports it, and no other.</summary>
    public static class Input
    {
        static bool mouseDown;
        static readonly List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => touches.Count;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static Touch GetTouch(int index) => touches[index];

        public static void PressMouse(Vector3 position)
        {
            mouseDown = true;
            mousePosition = position;
        }

        public static void BeginTouch(Vector2 position) => touches.Add(new Touch { phase = TouchPhase.Began, position = position });

        // Screen points where a press began this frame.
        internal static IEnumerable<Vector3> Presses() =>
            touches.Select(t => (Vector3)t.position).Concat(mouseDown ? new[] { mousePosition } : new Vector3[0]);

        internal static void EndFrame()
        {
            mouseDown = false;
            touches.Clear();
        }
    }

    /// <summary>An orthographic camera of its size and position, over the whole screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => GameObject.LiveComponents().OfType<Camera>().FirstOrDefault();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 at = transform.position;
            return new Vector3(at.x + (position.x * 2f / Screen.width - 1f) * halfWidth,
                               at.y + (position.y * 2f / Screen.height - 1f) * orthographicSize,
                               at.z + position.z);
        }
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal bool Holds(Vector2 point) =>
            System.Math.Abs(point.x - transform.position.x) <= size.x / 2f &&
            System.Math.Abs(point.y - transform.position.y) <= size.y / 2f;
    }

    public struct RaycastHit2D
    {
        public Transform transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.transform != null;
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction, as the game casts it: the collider that holds the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { transform = GameObject.LiveComponents().OfType<BoxCollider2D>().FirstOrDefault(c => c.Holds(origin))?.transform };
    }
}
