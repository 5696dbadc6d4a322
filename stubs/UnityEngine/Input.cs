// Stand-in for the Unity engine's Input, Camera, Screen and Application. The host's part presses
// keys and the pointer (Input.Press, Input.MovePointer); a press shows as "down" in the next frame
// and a release as "up". The main camera is orthographic: ScreenToWorldPoint maps the screen's
// pixels onto the world around the camera's position.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        KeypadPlus, KeypadMinus, F2, F8, F10, F11, F12, Mouse0
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// The host's part holds a key (or the pointer's button, KeyCode.Mouse0) down or lets it go.
        /// </summary>
        public static void Press(KeyCode key, bool pressed)
        {
            if (pressed)
            {
                held.Add(key);
            }
            else
            {
                held.Remove(key);
            }
        }

        public static void MovePointer(Vector3 screenPosition)
        {
            mousePosition = screenPosition;
        }

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode key in held)
            {
                if (!heldLastFrame.Contains(key))
                {
                    down.Add(key);
                }
            }
            foreach (KeyCode key in heldLastFrame)
            {
                if (!held.Contains(key))
                {
                    up.Add(key);
                }
            }
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return down.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up.Contains(KeyCode.Mouse0 + button);
        }
    }

    public static class Screen
    {
        public static int width = 640;
        public static int height = 960;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return Object.FindObjectOfType<Camera>(); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - Screen.width / 2f) * unitsPerPixel, eye.y + (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            Vector3 eye = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - eye.x) * pixelsPerUnit, Screen.height / 2f + (position.y - eye.y) * pixelsPerUnit, 0);
        }
    }

    public static class Application
    {
        /// <summary>
        /// The addresses opened, in order; the stand-in opens no browser.
        /// </summary>
        public static readonly List<string> openedUrls = new List<string>();

        public static string persistentDataPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Game");

        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
        }
    }
}
