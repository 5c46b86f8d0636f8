// Unity エディタの役（メニュー、ウィンドウ、ダイアログ、ヒエラルキーとインスペクタ）を、一行一コマンドで演じる。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEditor;
using UnityEngine;
using UnityStandIn;
using Object = UnityEngine.Object;

namespace UnityEditorHost
{
    /// <summary>
    /// Plays the editor for the tool assembly: each input line is one command, and after each one
    /// every window gets an Update and OnGUI pass and a redraw, then its numbered controls and the
    /// current selection are printed.
    /// </summary>
    public class EditorHost
    {
        private readonly TextReader m_input;
        private readonly TextWriter m_output;
        /// <summary>
        /// Menu items and component types are looked up in the assembly that declares Node;
        /// component types are also looked up in the engine assembly.
        /// </summary>
        private readonly Assembly m_tools = typeof(DrateFen.Tools.Editor.NodeBase.Node).Assembly;

        public EditorHost(TextReader input, TextWriter output)
        {
            m_input = input;
            m_output = output;
            // Debug output and prompts share the host's streams: a prompt prints its text and
            // takes the next input line as its answer, so answers must follow the command that
            // asks, and end of input answers with an empty string.
            UnityEngine.Debug.Output = m_output.WriteLine;
            Prompt.Ask = text =>
            {
                m_output.WriteLine(text);
                return m_input.ReadLine() ?? "";
            };
        }

        /// <summary>入力が終わるか quit まで、コマンドを一行ずつ実行して画面を表示する</summary>
        public void Run()
        {
            string line;
            while ((line = m_input.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped without echo, so scripts can
                // hold comments; quit is echoed before the loop stops.
                if (line == "" || line.StartsWith("#"))
                {
                    continue;
                }
                m_output.WriteLine($"> {line}");
                if (line == "quit")
                {
                    break;
                }
                // A failing command is reported by Guard, and the frame and printout still run, so
                // the state after a failed command is shown too.
                Guard(() => Execute(line));
                Frame();
                Print();
            }
            // After quit or end of input, each open window is closed while iterating over a
            // snapshot of the list, so closing cannot disturb the loop, and a failing Close does
            // not stop the rest.
            foreach (EditorWindow window in EditorWindow.Windows.ToList())
            {
                Guard(window.Close);
            }
        }

        /// <summary>
        /// Reports any exception as a single "Exception: Type: message" line and keeps the host
        /// running; menu methods run through MethodInfo.Invoke, which wraps their exceptions in
        /// TargetInvocationException, so those wrappers are peeled off to show the real cause.
        /// </summary>
        private void Guard(System.Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                m_output.WriteLine($"Exception: {e.GetType().Name}: {e.Message}");
            }
        }

        private void Execute(string line)
        {
            // Words are split on spaces with empty entries dropped; the trimmed line is never
            // empty here, so words[0] exists. Rest rejoins words from an index with single spaces,
            // so "set 1 3 a  b" stores "a b".
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string Rest(int from) => string.Join(" ", words.Skip(from));
            switch (words[0])
            {
                // Bare menu lists every menu path in ordinal order; with more words, the rest is
                // the exact path, and that static method is invoked with no arguments.
                case "menu" when words.Length == 1:
                    foreach (string path in MenuItems().Keys)
                    {
                        m_output.WriteLine(path);
                    }
                    break;
                case "menu":
                    if (!MenuItems().TryGetValue(Rest(1), out MethodInfo method))
                    {
                        throw new ArgumentException($"no menu item: {Rest(1)}");
                    }
                    method.Invoke(null, null);
                    break;
                case "click":
                    // click and set only store input in the window's state, keyed by the control
                    // numbers that Print shows, and nothing runs until Frame follows the command;
                    // a later set for the same number overwrites the earlier text.
                    Gui.StateOf(Window(words[1])).Clicks.Add(int.Parse(words[2]));
                    break;
                case "set":
                    Gui.StateOf(Window(words[1])).Sets[int.Parse(words[2])] = Rest(3);
                    break;
                case "context":
                    // The last two words count as a position only with at least five words and
                    // both parsing as floats: "context Tool Add Node 10 20" gives item "Add Node"
                    // at (10, 20), while "context Tool 10 20" has four words, so the item is "10
                    // 20" at (0, 0).
                    EditorWindow target = Window(words[1]);
                    var position = Vector2.zero;
                    int end = words.Length;
                    if (words.Length >= 5 && float.TryParse(words[^2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                        && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                    {
                        position = new Vector2(x, y);
                        end -= 2;
                    }
                    WindowState state = Gui.StateOf(target);
                    state.ContextItem = string.Join(" ", words.Skip(2).Take(end - 2));
                    // Reset so that a non-null value after the pass can only come from this
                    // context click.
                    state.ContextItems = null;
                    Guard(() => Gui.Pass(target, new Event { type = EventType.ContextClick, mousePosition = position }));
                    // No menu but a still-set item means the click hit nothing that offers one; if
                    // the pass cleared the item, nothing is printed.
                    if (state.ContextItems != null)
                    {
                        m_output.WriteLine("context menu: " + string.Join(", ", state.ContextItems));
                    }
                    else if (state.ContextItem != null)
                    {
                        m_output.WriteLine("no context menu here");
                    }
                    // Cleared so that later Frame passes see no pending context item.
                    state.ContextItem = null;
                    break;
                case "close":
                    Window(words[1]).Close();
                    break;
                case "object":
                case "cube":
                    // object creates an empty GameObject and cube a primitive cube; an optional
                    // third word names a parent, found with GameObject.Find, which must already
                    // exist.
                    GameObject go = words[0] == "cube" ? GameObject.CreatePrimitive(PrimitiveType.Cube) : new GameObject();
                    go.name = words[1];
                    if (words.Length > 2)
                    {
                        go.transform.parent = Find(words[2]).transform;
                    }
                    break;
                case "component":
                    // The component type may be given by its simple or full name; see
                    // ComponentType.
                    Find(words[1]).AddComponent(ComponentType(words[2]));
                    break;
                case "field":
                    SetField(Find(words[1]), words[2], Rest(3));
                    break;
                case "scene":
                    PrintScene();
                    break;
                default:
                    throw new ArgumentException($"unknown command: {words[0]}");
            }
        }

        /// <summary>開いているウィンドウすべてに Update と操作を渡す OnGUI を一回ずつ（途中で開いたものも）、続けて再描画</summary>
        private void Frame()
        {
            // Each round takes the first window not yet handled instead of walking a fixed list,
            // so windows opened during Update or OnGUI get their pass in this same frame; a window
            // that closes itself in Update gets no OnGUI pass.
            var done = new HashSet<EditorWindow>();
            for (EditorWindow window; (window = EditorWindow.Windows.FirstOrDefault(w => !done.Contains(w))) != null;)
            {
                done.Add(window);
                Guard(() => Messages.Send(window, "Update"));
                if (EditorWindow.Windows.Contains(window))
                {
                    Guard(() => Gui.Pass(window, new Event()));
                }
            }
            // 操作の後の再描画（表示するのはこの結果）
            foreach (EditorWindow window in EditorWindow.Windows.ToList())
            {
                // Runs over a copy taken before the loop, so a window opened while drawing gets no
                // pass until the next frame but is still listed by Print.
                Guard(() => Gui.Pass(window, new Event()));
            }
        }

        private void Print()
        {
            // Windows are numbered from 1 in list order, the same numbers Window accepts; controls
            // sharing a Line print on one row, indented by two spaces plus two per Depth of the
            // row's first control.
            for (int i = 0; i < EditorWindow.Windows.Count; i++)
            {
                EditorWindow window = EditorWindow.Windows[i];
                m_output.WriteLine($"[{i + 1}] {window.title}");
                foreach (var line in Gui.StateOf(window).Controls.GroupBy(c => c.Line))
                {
                    m_output.WriteLine(new string(' ', 2 + 2 * line.First().Depth) + string.Join("  ", line.Select(Describe)));
                }
            }
            if (Selection.activeGameObject)
            {
                m_output.WriteLine($"selection: {Selection.activeGameObject.name}");
            }
        }

        /// <summary>
        /// Buttons show [label], window headers == label ==, labels plain text, and every other
        /// kind label=&lt;value&gt;, or &lt;value&gt; with no label, plus {a|b} options; disabled
        /// controls get (disabled). For example, field 3 labeled Speed with value 1 prints
        /// 3:Speed=&lt;1&gt;.
        /// </summary>
        private static string Describe(Control c)
        {
            var text = new StringBuilder($"{c.Number}:");
            switch (c.Kind)
            {
                case "button": text.Append($"[{c.Label}]"); break;
                case "window": text.Append($"== {c.Label} =="); break;
                case "label": text.Append(c.Label); break;
                default:
                    text.Append(c.Label == "" ? $"<{c.Value}>" : $"{c.Label}=<{c.Value}>");
                    if (c.Options != null)
                    {
                        text.Append(" {" + string.Join("|", c.Options) + "}");
                    }
                    break;
            }
            return c.Disabled ? text + "(disabled)" : text.ToString();
        }

        /// <summary>
        /// A number from 1 to the window count selects by position; anything else, including an
        /// out-of-range number, is matched against titles, and the first match wins.
        /// </summary>
        private EditorWindow Window(string key)
        {
            List<EditorWindow> windows = EditorWindow.Windows;
            if (int.TryParse(key, out int number) && number >= 1 && number <= windows.Count)
            {
                return windows[number - 1];
            }
            return windows.FirstOrDefault(w => w.title == key) ?? throw new ArgumentException($"no window: {key}");
        }

        /// <summary>
        /// Rebuilt on every call from the static methods of any visibility in the tool assembly
        /// that carry MenuItem; ordinal sorting fixes the listing order, and ToDictionary throws if
        /// two methods share a path.
        /// </summary>
        private Dictionary<string, MethodInfo> MenuItems()
        {
            return m_tools.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (method: m, item: m.GetCustomAttribute<MenuItem>()))
                .Where(p => p.item != null)
                .OrderBy(p => p.item.menuItem, StringComparer.Ordinal)
                .ToDictionary(p => p.item.menuItem, p => p.method);
        }

        private static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException($"no object: {name}");

        /// <summary>
        /// Searches the tool assembly before the engine assembly and returns the first Component
        /// type whose simple or full name matches, so a tool type shadows an engine type with the
        /// same simple name.
        /// </summary>
        private Type ComponentType(string name)
        {
            return new[] { m_tools, typeof(Object).Assembly }.SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && (t.Name == name || t.FullName == name))
                ?? throw new ArgumentException($"no component type: {name}");
        }

        /// <summary>インスペクタでの入力: Type.member または transform.position / eulerAngles / localScale</summary>
        private void SetField(GameObject go, string member, string value)
        {
            // The member must contain a dot; splitting at the last one means "transform.position"
            // targets the Transform and "Foo.Bar.Speed" targets the component named "Foo.Bar".
            int dot = member.LastIndexOf('.');
            string typeName = member.Substring(0, dot), name = member.Substring(dot + 1);
            object target = typeName == "transform" ? go.transform : Component(go, typeName);
            // The first public instance member with that name wins; any member that is not a field
            // is treated as a property, and the text is converted to the member's type before
            // assignment.
            MemberInfo info = target.GetType().GetMember(name, BindingFlags.Instance | BindingFlags.Public).FirstOrDefault()
                ?? throw new ArgumentException($"no member: {member}");
            Type type = info is FieldInfo f ? f.FieldType : ((PropertyInfo)info).PropertyType;
            object converted = Convert(value, type);
            if (info is FieldInfo field)
            {
                field.SetValue(target, converted);
            }
            else
            {
                ((PropertyInfo)info).SetValue(target, converted);
            }
        }

        /// <summary>
        /// Returns the first component on the object that is an instance of the named type, so a
        /// derived type also matches.
        /// </summary>
        private Component Component(GameObject go, string typeName)
        {
            Type type = ComponentType(typeName);
            return FindComponents(go).FirstOrDefault(type.IsInstanceOfType)
                ?? throw new ArgumentException($"{go.name} has no {typeName}");
        }

        /// <summary>
        /// Vector3 takes space-separated invariant-culture floats, so "1 2.5 -3" gives (1, 2.5,
        /// -3); extra numbers are ignored and fewer than three throw. Enums parse by name, and
        /// everything else goes through ChangeType with the invariant culture, so "0.5" reads the
        /// same in any locale.
        /// </summary>
        private static object Convert(string value, Type type)
        {
            if (type == typeof(Vector3))
            {
                float[] v = value.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                return new Vector3(v[0], v[1], v[2]);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only root objects start a walk; PrintObject recurses into children, so each object
        /// prints once, indented under its parent.
        /// </summary>
        private void PrintScene()
        {
            foreach (GameObject go in GameObject.Scene.Where(g => g.transform.parent == null).ToList())
            {
                PrintObject(go, 0);
            }
        }

        private void PrintObject(GameObject go, int depth)
        {
            m_output.WriteLine($"{new string(' ', depth * 2)}{go.name} position={go.transform.position} eulerAngles={go.transform.eulerAngles} localScale={go.transform.localScale}");
            foreach (Component component in FindComponents(go))
            {
                // Only public fields declared outside the engine assembly are listed, so a
                // component's own data appears but engine-declared fields do not.
                var fields = component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
                    .Where(f => f.DeclaringType.Assembly != typeof(Object).Assembly)
                    .Select(f => $"{f.Name}={f.GetValue(component)}");
                m_output.WriteLine($"{new string(' ', depth * 2 + 2)}+ {component.GetType().Name} {string.Join(" ", fields)}");
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                PrintObject(go.transform.GetChild(i).gameObject, depth + 1);
            }
        }

        /// <summary>
        /// Searches every component in the scene for the ones on this object and drops Transform,
        /// whose values PrintObject prints itself and which SetField reaches through the name
        /// transform.
        /// </summary>
        private static IEnumerable<Component> FindComponents(GameObject go)
        {
            return Object.FindObjectsOfType<Component>().Where(c => c.gameObject == go && !(c is Transform));
        }
    }
}
