// Stand-in for Unity's time, input, logging, camera, rendering and sound, written from what src/ calls.
// No renderer and no sound device: logs and sounds print, drawing draws nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float time;
        public static float fixedDeltaTime = 0.02f;

        // A frame is 0.02 s of real time unless the host sets another frame rate.
        public static float frameTime = 0.02f;
        public static float deltaTime => frameTime * timeScale;
    }

    public enum KeyCode { W, A, S, D, Space, E, F, R, Mouse0, Mouse1 }

    // The host sets the held keys and the mouse; Engine.Step turns them into this frame's presses.
    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        static HashSet<KeyCode> last = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        public static float GetAxis(string axisName)
        {
            return axisName == "Horizontal" ? Axis(KeyCode.D, KeyCode.A) : Axis(KeyCode.W, KeyCode.S);
        }

        static float Axis(KeyCode positive, KeyCode negative)
        {
            return (GetKey(positive) ? 1 : 0) - (GetKey(negative) ? 1 : 0);
        }

        internal static void NextFrame()
        {
            pressed = new HashSet<KeyCode>(held.Except(last));
            last = new HashSet<KeyCode>(held);
        }

        internal static void Reset()
        {
            held.Clear();
            last.Clear();
            pressed.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
        public static void LogWarning(object message) => System.Console.WriteLine("warning: " + message);
        public static void LogError(object message) => System.Console.WriteLine("error: " + message);

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;

        public static Color red => new Color { r = 1 };
        public static Color yellow => new Color { r = 1, g = 1 };
    }

    public static class Screen
    {
        public static int width => 800;
        public static int height => 600;
    }

    public class Camera : Component
    {
        public static Camera main => Engine.ActiveObjects().Where(o => o.CompareTag("MainCamera")).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        // A perspective ray through the pixel, 60 degrees of vertical field of view; screen y grows upward.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var tan = (float)System.Math.Tan(System.Math.PI / 6);
            var x = (2 * pos.x / Screen.width - 1) * tan * Screen.width / Screen.height;
            var y = (2 * pos.y / Screen.height - 1) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    public class Material : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    // The line's two ends are kept for the host to show.
    public class LineRenderer : Renderer
    {
        public bool enabled = true;
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            System.Console.WriteLine("sound: " + clip.name);
        }
    }

    public class WaitForFixedUpdate
    {
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
