// Unity (UnityEditor) の代替: エディタウィンドウ、IMGUI の入力欄、ダイアログ、メニュー。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    /// <summary>
    /// Only the menu path is stored here; the MenuItem constructor overloads for validation
    /// functions and priority are absent.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MenuItem : Attribute
    {
        public string menuItem;

        public MenuItem(string itemName) { menuItem = itemName; }
    }

    public class EditorWindow : ScriptableObject
    {
        /// <summary>開いているウィンドウ（開いた順）</summary>
        public static List<EditorWindow> Windows { get; } = new List<EditorWindow>();

        public string title { get; set; } = "";
        public Rect position { get; set; } = new Rect(0, 0, 800, 600);
        public bool wantsMouseMove { get; set; }
        public Vector2 minSize { get; set; }

        public static T GetWindow<T>(bool utility, string title, bool focus) where T : EditorWindow
        {
            return (T)GetWindow(typeof(T), utility, title, focus);
        }

        /// <summary>開いている同じ型のウィンドウを返す。なければ作って開く</summary>
        public static EditorWindow GetWindow(Type t, bool utility, string title, bool focus)
        {
            // A window closed with Close is removed from Windows, so the next call for that type
            // builds a new instance.
            EditorWindow window = Windows.FirstOrDefault(w => w.GetType() == t);
            if (window == null)
            {
                window = (EditorWindow)Activator.CreateInstance(t);
                Messages.Send(window, "OnEnable");
                window.title = title ?? t.Name;
                window.Show();
            }
            if (focus)
            {
                window.Focus();
            }
            return window;
        }

        public void Show()
        {
            if (!Windows.Contains(this))
            {
                Windows.Add(this);
            }
        }

        /// <summary>
        /// Only OnDisable is sent here, while Unity also sends OnDestroy to a window that is
        /// closed.
        /// </summary>
        public void Close()
        {
            if (destroyed)
            {
                return;
            }
            destroyed = true;
            Windows.Remove(this);
            s_focused = s_focused == this ? null : s_focused;
            Messages.Send(this, "OnDisable");
        }

        private static EditorWindow s_focused;

        public void Focus()
        {
            if (s_focused != this)
            {
                if (s_focused != null)
                {
                    Messages.Send(s_focused, "OnLostFocus");
                }
                s_focused = this;
                Messages.Send(this, "OnFocus");
            }
        }

        /// <summary>
        /// Empty in this stub, while Unity schedules the window to be redrawn.
        /// </summary>
        public void Repaint()
        {
        }

        /// <summary>
        /// BeginWindows and EndWindows do nothing here, while Unity marks the region where
        /// GUI.Window may be used.
        /// </summary>
        public void BeginWindows()
        {
        }

        public void EndWindows()
        {
        }
    }

    public static class EditorGUIUtility
    {
        public static float labelWidth { get; set; } = 150.0f;
    }

    public static class EditorGUILayout
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public static void BeginHorizontal(params GUILayoutOption[] options) => Gui.BeginHorizontal();
        public static void EndHorizontal() => Gui.EndHorizontal();
        /// <summary>
        /// No vertical group is opened in this stub, so the style and layout options are unused.
        /// </summary>
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        /// <summary>
        /// The position comes back unchanged, while Unity returns the position the user has
        /// scrolled to.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }

        public static void LabelField(string label, params GUILayoutOption[] options) => Gui.Add("label", label, null);

        public static string TextField(string text, params GUILayoutOption[] options) => TextField("", text);
        public static string TextField(string label, string text, params GUILayoutOption[] options) => Gui.Field(label, text) ?? text;

        public static int IntField(int value, params GUILayoutOption[] options) => IntField("", value);
        public static int IntField(string label, int value, params GUILayoutOption[] options)
        {
            string text = Gui.Field(label, value.ToString(Invariant));
            return text != null && int.TryParse(text, NumberStyles.Integer, Invariant, out int result) ? result : value;
        }

        public static float FloatField(float value, params GUILayoutOption[] options) => FloatField("", value);
        public static float FloatField(string label, float value, params GUILayoutOption[] options)
        {
            string text = Gui.Field(label, value.ToString(Invariant));
            return text != null && float.TryParse(text, NumberStyles.Float, Invariant, out float result) ? result : value;
        }

        public static bool Toggle(bool value, params GUILayoutOption[] options) => Toggle("", value);
        public static bool Toggle(string label, bool value, params GUILayoutOption[] options)
        {
            string text = Gui.Field(label, value ? "true" : "false");
            return text != null && bool.TryParse(text, out bool result) ? result : value;
        }

        public static Enum EnumPopup(Enum selected, params GUILayoutOption[] options) => EnumPopup("", selected);
        public static Enum EnumPopup(string label, Enum selected, params GUILayoutOption[] options)
        {
            string text = Gui.Field(label, selected.ToString(), Enum.GetNames(selected.GetType()));
            return text != null && Enum.TryParse(selected.GetType(), text, out object result) ? (Enum)result : selected;
        }

        public static int IntPopup(int selectedValue, string[] displayedOptions, int[] optionValues, params GUILayoutOption[] options)
        {
            int index = Array.IndexOf(optionValues, selectedValue);
            string text = Gui.Field("", index >= 0 ? displayedOptions[index] : "", displayedOptions);
            index = text == null ? -1 : Array.IndexOf(displayedOptions, text);
            return index >= 0 ? optionValues[index] : selectedValue;
        }

        public static Vector3 Vector3Field(string label, Vector3 value, params GUILayoutOption[] options)
        {
            string text = Gui.Field(label, string.Format(Invariant, "{0} {1} {2}", value.x, value.y, value.z));
            string[] parts = text?.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts != null && parts.Length == 3
                && float.TryParse(parts[0], NumberStyles.Float, Invariant, out float x)
                && float.TryParse(parts[1], NumberStyles.Float, Invariant, out float y)
                && float.TryParse(parts[2], NumberStyles.Float, Invariant, out float z))
            {
                return new Vector3(x, y, z);
            }
            return value;
        }

        public static Object ObjectField(Object obj, Type objType, params GUILayoutOption[] options) => ObjectField(obj, objType, true, options);

        /// <summary>アセットのパス、またはシーンのオブジェクト名で指定する</summary>
        public static Object ObjectField(Object obj, Type objType, bool allowSceneObjects, params GUILayoutOption[] options)
        {
            string text = Gui.Field(objType.Name, obj ? (AssetDatabase.GetAssetPath(obj) is string path && path != "" ? path : obj.name) : "None");
            if (text == null)
            {
                return obj;
            }
            Object result = AssetDatabase.LoadAssetAtPath(text, objType);
            if (result == null && allowSceneObjects && objType == typeof(GameObject))
            {
                result = GameObject.Find(text);
            }
            return result;
        }
    }

    public static class EditorUtility
    {
        public static bool DisplayDialog(string title, string message, string ok)
        {
            Debug.Output($"[{title}] {message} ({ok})");
            return true;
        }

        /// <summary>押されたボタンの文字を読む。ok と同じなら true</summary>
        public static bool DisplayDialog(string title, string message, string ok, string cancel)
        {
            return Prompt.Ask($"[{title}] {message} ({ok} / {cancel})") == ok;
        }

        public static string OpenFilePanel(string title, string directory, string extension)
            => Prompt.Ask($"[{title}] file (*.{extension}) in '{directory}':");

        public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
            => Prompt.Ask($"[{title}] save as '{defaultName}.{extension}' in '{directory}':");

        public static string OpenFolderPanel(string title, string folder, string defaultName)
            => Prompt.Ask($"[{title}] folder in '{folder}' ('{defaultName}'):");

        public static void SetDirty(Object target) => AssetDatabase.SetDirty(target);
    }

    public class GenericMenu
    {
        public delegate void MenuFunction2(object userData);

        private readonly List<(string path, MenuFunction2 func, object userData)> m_items = new();

        /// <summary>
        /// The on flag is dropped, so no checkmark state is kept, unlike Unity.
        /// </summary>
        public void AddItem(GUIContent content, bool on, MenuFunction2 func, object userData)
        {
            m_items.Add((content.text, func, userData));
        }

        /// <summary>ホストが選んだ項目を呼ぶ。該当がなければ項目一覧を残す</summary>
        public void ShowAsContext()
        {
            WindowState state = Gui.Current;
            if (state?.ContextItem == null)
            {
                return;
            }
            string wanted = state.ContextItem;
            state.ContextItem = null;
            var item = m_items.Find(i => i.path == wanted);
            if (item.func != null)
            {
                item.func(item.userData);
            }
            else
            {
                state.ContextItems = m_items.Select(i => i.path).ToList();
            }
        }
    }

    public static class Handles
    {
        /// <summary>
        /// Empty in this stub, while Unity draws the curve.
        /// </summary>
        public static void DrawBezier(Vector3 startPosition, Vector3 endPosition, Vector3 startTangent, Vector3 endTangent, Color color, Texture2D texture, float width)
        {
        }
    }

    public static class Selection
    {
        public static GameObject activeGameObject { get; set; }
    }
}
