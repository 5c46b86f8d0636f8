// Unity (UnityEngine) の代替: IMGUI。コントロールは描画順に記録され、エディタホストが表示と操作を受け持つ。
using UnityStandIn;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown,
        MouseMove,
        Repaint,
        ContextClick,
    }

    public class Event
    {
        public static Event current { get; set; } = new Event();

        public EventType type { get; set; } = EventType.Repaint;
        public Vector2 mousePosition { get; set; }
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        /// <summary>
        /// The name is ignored and an empty style is returned, while Unity looks the style up by
        /// name in the current skin.
        /// </summary>
        public static implicit operator GUIStyle(string name) => new GUIStyle();
    }

    public class GUISkin
    {
        public GUIStyle box { get; } = "box";
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static bool enabled { get; set; } = true;

        public static GUISkin skin { get; } = new GUISkin();

        public static bool Button(Rect position, string text) => Gui.Button(text);

        public static void Label(Rect position, string text) => Gui.Add("label", text, null);

        public static void Label(Rect position, string text, GUIStyle style) => Label(position, text);

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Gui.BeginWindow(text);
            try
            {
                func(id);
            }
            finally
            {
                Gui.EndWindow();
            }
            // DragWindow is empty, so the rectangle always comes back unchanged, while Unity
            // returns it moved by the user's drag.
            return clientRect;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) => Window(id, clientRect, func, text);

        public static void DragWindow()
        {
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;

        public static void EndScrollView()
        {
        }

        public static void FocusControl(string name)
        {
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption();

        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();

        public static void Space(float pixels)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options) => Gui.Button(text);

        public static string TextField(string text, params GUILayoutOption[] options) => Gui.Field("", text) ?? text;
    }
}
