// Stands in for the engine's Input, Touch, TouchPhase, Screen, Application, RuntimePlatform and
// LogType. The host (EngineHost) sets the pointer, the touches, the screen and the platform.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static bool mouseDown, mouseHeld, mouseUp;
        static readonly List<Touch> current = new List<Touch>();

        public static Vector3 mousePosition { get; private set; }

        // Only button 0 (the left button, or the first touch on a device) is fed by the host.
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        public static int touchCount => current.Count;
        public static Touch[] touches => current.ToArray();

        // Host: button 0 this frame; down and up last one frame, the button counts as held from down until up.
        internal static void SetMouse(Vector3 position, bool down, bool held, bool up)
        {
            mousePosition = position;
            mouseDown = down;
            mouseUp = up;
            mouseHeld = (down || held) && !up;
        }

        // Host: adds or updates the touch of that finger for this frame.
        internal static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            int i = current.FindIndex(t => t.fingerId == fingerId);
            Touch touch = new Touch { fingerId = fingerId, position = position, phase = phase };
            if (i >= 0)
                current[i] = touch;
            else
                current.Add(touch);
        }

        // Host: after each frame. Mouse down/up end; ended and cancelled touches drop; the others stand still.
        internal static void EndFrame()
        {
            mouseDown = false;
            mouseUp = false;
            current.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < current.Count; i++)
            {
                Touch t = current[i];
                t.phase = TouchPhase.Stationary;
                current[i] = t;
            }
        }

        // Host: no pointer, no touches.
        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            mouseDown = mouseHeld = mouseUp = false;
            current.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        // Host: the screen size in pixels.
        internal static void Set(int w, int h) { width = w; height = h; }

        // Host: back to the default 1080x1920 portrait phone screen.
        internal static void Reset() { Set(1080, 1920); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // The default is a desktop player, i.e. off Android.
        public static RuntimePlatform platform { get; private set; } = RuntimePlatform.LinuxPlayer;

        // Host: the device the game believes it runs on.
        internal static void SetPlatform(RuntimePlatform value) { platform = value; }

        // Host: Debug raises logMessageReceived through this.
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        // Host: the default platform again and no log subscribers.
        internal static void Reset()
        {
            platform = RuntimePlatform.LinuxPlayer;
            logMessageReceived = null;
        }
    }
}
