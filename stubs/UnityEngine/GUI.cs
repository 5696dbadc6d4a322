// Stand-in for the Unity engine's immediate GUI, which scripts draw from OnGUI: GUI, GUILayout and
// GUIContent. It draws nothing. The host's part presses a button, a toggle or a grid's cell by its
// text or by a place (GUI coordinates: from the top left, in pixels) with GUI.Press; in the next
// frame's OnGUI the first call that matches returns the press (one that none takes is dropped). A
// place inside a scroll view is matched against the view's contents where they are shown.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIContent
    {
        public string text;
        public Texture2D image;

        public GUIContent(string text, Texture2D image = null)
        {
            this.text = text;
            this.image = image;
        }

        public GUIContent(Texture2D image)
        {
            this.image = image;
        }
    }

    public static class GUI
    {
        public static Color backgroundColor = Color.white;

        private static string pressedText;
        private static Vector2 pressedPlace;
        private static int pressFrame = -1;
        private static readonly Stack<Vector2> origins = new Stack<Vector2>();

        public static void Press(string text)
        {
            pressedText = text;
            pressFrame = Time.frameCount + 1;
        }

        public static void Press(Vector2 place)
        {
            pressedText = null;
            pressedPlace = place;
            pressFrame = Time.frameCount + 1;
        }

        internal static void Reset()
        {
            pressFrame = -1;
            origins.Clear();
        }

        /// <summary>
        /// Whether the pending press is for this control (a rect is given where the control has a
        /// place); a press is taken once.
        /// </summary>
        internal static bool Take(string text, Rect? position)
        {
            if (pressFrame != Time.frameCount)
            {
                return false;
            }
            Vector2 origin = origins.Count > 0 ? origins.Peek() : Vector2.zero;
            bool hit = pressedText != null ? pressedText == text : position.HasValue && new Rect(position.Value.x + origin.x, position.Value.y + origin.y, position.Value.width, position.Value.height).Contains(pressedPlace);
            if (hit)
            {
                pressFrame = -1;
            }
            return hit;
        }

        public static bool Button(Rect position, string text)
        {
            return Take(text, position);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            return Take(text, position) ? !value : value;
        }

        public static void Label(Rect position, GUIContent content)
        {
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            Vector2 origin = origins.Count > 0 ? origins.Peek() : Vector2.zero;
            origins.Push(origin + new Vector2(position.x, position.y) - scrollPosition);
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            origins.Pop();
        }

        /// <summary>
        /// The contents in rows of xCount cells that share the rect; gives the pressed cell's index,
        /// else the selected one.
        /// </summary>
        public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount)
        {
            float width = position.width / xCount;
            float height = position.height / ((contents.Length + xCount - 1) / xCount);
            for (int i = 0; i < contents.Length; i++)
            {
                if (Take(contents[i].text, new Rect(position.x + i % xCount * width, position.y + i / xCount * height, width, height)))
                {
                    return i;
                }
            }
            return selected;
        }
    }

    /// <summary>
    /// Controls placed one after another; they have no place of their own, so they are pressed by
    /// their text.
    /// </summary>
    public static class GUILayout
    {
        public static bool Button(string text)
        {
            return GUI.Take(text, null);
        }

        public static void Label(string text)
        {
        }

        public static void BeginHorizontal()
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void FlexibleSpace()
        {
        }

        public static int SelectionGrid(int selected, string[] texts, int xCount)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                if (GUI.Take(texts[i], null))
                {
                    return i;
                }
            }
            return selected;
        }
    }
}
