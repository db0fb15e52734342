// Stand-in for the Unity engine's Input (mouse button 0, set by the host) and Camera (world = screen).
namespace UnityEngine
{
    public static class Input
    {
        static Vector3 nextPosition;
        static bool nextDown, nextUp, down, up, held;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && held;

        internal static void Set(Vector3 position, bool pressed, bool released)
        {
            nextPosition = position;
            nextDown |= pressed;
            nextUp |= released;
        }

        // The flags of one frame: down and up last exactly that frame.
        internal static void NextFrame()
        {
            mousePosition = nextPosition;
            down = nextDown;
            up = nextUp;
            held = (held || down) && !up;
            nextDown = nextUp = false;
        }

        internal static void Clear()
        {
            nextPosition = mousePosition = Vector3.zero;
            nextDown = nextUp = down = up = held = false;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get; } = new Camera();

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }
}
