// Unity (UnityEditor) の代替: アセットデータベース、プレハブ、モデルのインポート、アニメーション。
// アセットはプロジェクトフォルダ（カレントディレクトリ）以下のファイルで、平文 (JSON) で読み書きする。
// .fbx の中身は解析しない（FBX インポーターはエンジンのもの）: ファイル名のモデルと、インポート設定のフレーム数の長さのクリップになる。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEditor.Animations;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public static class AssetDatabase
    {
        private static readonly Dictionary<(string, Type), Object> Cache = new Dictionary<(string, Type), Object>();
        private static readonly HashSet<Object> Dirty = new HashSet<Object>();
        internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        /// <summary>プロジェクトフォルダからの相対パス（区切りは /）</summary>
        internal static string Normalize(string path)
        {
            string full = Path.GetFullPath(path ?? "");
            string root = Path.GetFullPath(Directory.GetCurrentDirectory()).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return (full.StartsWith(root) ? full.Substring(root.Length) : full).Replace('\\', '/');
        }

        public static void CreateAsset(Object asset, string path)
        {
            path = Normalize(path);
            Cache[(path, asset.GetType())] = asset;
            asset.name = Path.GetFileNameWithoutExtension(path);
            Write(path, asset);
        }

        public static string CreateFolder(string parentFolder, string newFolderName)
        {
            Directory.CreateDirectory(Path.Combine(parentFolder, newFolderName));
            // Returns a new random GUID that nothing else records, unlike Unity, whose returned
            // GUID identifies the created folder; folders also get no .meta file here.
            return Guid.NewGuid().ToString("N");
        }

        public static bool DeleteAsset(string path)
        {
            path = Normalize(path);
            foreach (var key in Cache.Keys.Where(k => k.Item1 == path).ToList())
            {
                Cache.Remove(key);
            }
            if (!File.Exists(path))
            {
                return false;
            }
            File.Delete(path);
            return true;
        }

        /// <summary>名前に filter を含むアセットのパス</summary>
        public static string[] FindAssets(string filter)
        {
            // Returns project-relative paths of every file, including .meta files, whose path
            // contains filter as plain text, unlike Unity, which returns GUIDs and reads filter as
            // search syntax.
            return Directory.EnumerateFiles(".", "*", SearchOption.AllDirectories)
                .Select(Normalize).Where(p => p.Contains(filter)).ToArray();
        }

        public static string GetAssetPath(Object asset)
        {
            return Cache.Where(p => p.Value == asset).Select(p => p.Key.Item1).FirstOrDefault() ?? "";
        }

        /// <summary>.fbx のインポート設定 (clipAnimations) を .meta に書き、次の読み込みに使う</summary>
        public static void ImportAsset(string path)
        {
            // Only an .fbx whose importer came from GetAtPath is handled, by writing its clip
            // settings and dropping the cached clip; any other path is ignored, unlike Unity,
            // which reimports any asset it is given.
            path = Normalize(path);
            if (ModelImporter.Pending.TryGetValue(path, out ModelImporter importer))
            {
                File.WriteAllText(path + ".meta", JsonSerializer.Serialize(importer.clipAnimations, Json));
                Cache.Remove((path, typeof(AnimationClip)));
            }
        }

        public static Object LoadAssetAtPath(string path, Type type)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            path = Normalize(path);
            if (Path.GetExtension(path).ToLowerInvariant() == ".fbx")
            {
                Type kind = typeof(AnimationClip).IsAssignableFrom(type) ? typeof(AnimationClip) : typeof(GameObject);
                if (!Cache.TryGetValue((path, kind), out Object model))
                {
                    Cache[(path, kind)] = model = kind == typeof(GameObject) ? new GameObject(Path.GetFileNameWithoutExtension(path), false) : ImportedClip(path);
                }
                return type.IsInstanceOfType(model) ? model : null;
            }
            Object asset = LoadMainAssetAtPath(path);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static Object LoadMainAssetAtPath(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            path = Normalize(path);
            Object cached = Cache.Where(p => p.Key.Item1 == path).Select(p => p.Value).FirstOrDefault();
            if (cached != null)
            {
                return cached;
            }
            Object asset = Read(path);
            if (asset != null)
            {
                Cache[(path, asset.GetType())] = asset;
            }
            return asset;
        }

        /// <summary>
        /// Does nothing, unlike Unity, which imports changed files here; this stub reads files only
        /// when they are loaded.
        /// </summary>
        public static void Refresh()
        {
        }

        internal static void SetDirty(Object asset)
        {
            if (asset != null)
            {
                Dirty.Add(asset);
            }
        }

        /// <summary>変更されたアセットとアニメーターコントローラーを書き出す</summary>
        public static void SaveAssets()
        {
            foreach (var pair in Cache.ToList())
            {
                if (Dirty.Contains(pair.Value) || pair.Value is AnimatorController)
                {
                    Write(pair.Key.Item1, pair.Value);
                }
            }
            Dirty.Clear();
        }

        internal static void Store(string path, Object asset)
        {
            Cache[(Normalize(path), asset.GetType())] = asset;
            Write(Normalize(path), asset);
        }

        private static AnimationClip ImportedClip(string path)
        {
            var clip = new AnimationClip { name = Path.GetFileNameWithoutExtension(path), frameRate = 30.0f };
            ModelImporterClipAnimation[] clips = File.Exists(path + ".meta")
                ? JsonSerializer.Deserialize<ModelImporterClipAnimation[]>(File.ReadAllText(path + ".meta"), Json) : null;
            if (clips != null && clips.Length > 0)
            {
                clip.length = (clips[0].lastFrame - clips[0].firstFrame) / clip.frameRate;
            }
            return clip;
        }

        private static void Write(string path, Object asset)
        {
            var node = new JsonObject { ["type"] = asset.GetType().FullName };
            switch (asset)
            {
                case GameObject go:
                    node["objects"] = new JsonArray(Flatten(go).Select(ToJson).ToArray());
                    break;
                case AnimationClip clip:
                    node["frameRate"] = clip.frameRate;
                    node["length"] = clip.length;
                    node["curves"] = new JsonArray(clip.curves.Select(c => (JsonNode)new JsonObject
                    {
                        ["path"] = c.path, ["type"] = c.type?.FullName, ["propertyName"] = c.propertyName,
                        ["keys"] = JsonSerializer.SerializeToNode(c.curve.keys, Json),
                    }).ToArray());
                    break;
                case AnimatorController controller:
                    node["layers"] = new JsonArray(controller.layerList.Select(l => (JsonNode)new JsonObject
                    {
                        ["name"] = l.name,
                        ["states"] = new JsonArray(l.stateMachine.states.Select(s => (JsonNode)new JsonObject
                        {
                            ["name"] = s.state.name,
                            ["position"] = JsonSerializer.SerializeToNode(s.position, Json),
                            ["motion"] = s.state.motion ? GetAssetPath(s.state.motion) : null,
                        }).ToArray()),
                    }).ToArray());
                    break;
            }
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(path, node.ToJsonString(Json));
        }

        private static Object Read(string path)
        {
            JsonObject node;
            try
            {
                node = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
            }
            catch (JsonException)
            {
                return null;
            }
            switch ((string)node?["type"])
            {
                case "UnityEngine.GameObject":
                    var objects = new List<GameObject>();
                    foreach (JsonNode o in node["objects"].AsArray())
                    {
                        int parent = (int)o["parent"];
                        objects.Add(FromJson(o, parent >= 0 ? objects[parent] : null));
                    }
                    return objects.FirstOrDefault();
                case "UnityEngine.AnimationClip":
                    var clip = new AnimationClip { name = Path.GetFileNameWithoutExtension(path), frameRate = (float)node["frameRate"], length = (float)node["length"] };
                    foreach (JsonNode c in node["curves"].AsArray())
                    {
                        clip.curves.Add(((string)c["path"], FindType((string)c["type"]), (string)c["propertyName"],
                            new AnimationCurve { keys = c["keys"].Deserialize<List<float[]>>(Json) }));
                    }
                    return clip;
                case "UnityEditor.Animations.AnimatorController":
                    var controller = new AnimatorController { name = Path.GetFileNameWithoutExtension(path) };
                    foreach (JsonNode l in node["layers"].AsArray())
                    {
                        controller.AddLayer((string)l["name"]);
                        foreach (JsonNode s in l["states"].AsArray())
                        {
                            AnimatorState state = controller.layerList.Last().stateMachine.AddState((string)s["name"], s["position"].Deserialize<Vector3>(Json));
                            state.motion = LoadAssetAtPath((string)s["motion"], typeof(Motion)) as Motion;
                        }
                    }
                    return controller;
            }
            return null;
        }

        private static IEnumerable<GameObject> Flatten(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children)
            {
                foreach (GameObject item in Flatten(child.gameObject))
                {
                    yield return item;
                }
            }
        }

        private static JsonNode ToJson(GameObject go, int index)
        {
            return new JsonObject
            {
                ["name"] = go.name,
                ["parent"] = go.transform.parent == null ? -1 : Flatten(Root(go)).ToList().IndexOf(go.transform.parent.gameObject),
                ["position"] = JsonSerializer.SerializeToNode(go.transform.localPosition, Json),
                ["eulerAngles"] = JsonSerializer.SerializeToNode(go.transform.localEulerAngles, Json),
                ["scale"] = JsonSerializer.SerializeToNode(go.transform.localScale, Json),
                ["components"] = new JsonArray(go.components.Skip(1).Select(c =>
                {
                    var fields = new JsonObject();
                    foreach (FieldInfo f in PublicFields(c.GetType()))
                    {
                        fields[f.Name] = JsonSerializer.SerializeToNode(f.GetValue(c), f.FieldType, Json);
                    }
                    return (JsonNode)new JsonObject { ["type"] = c.GetType().AssemblyQualifiedName, ["fields"] = fields };
                }).ToArray()),
            };
        }

        private static GameObject Root(GameObject go) => go.transform.parent == null ? go : Root(go.transform.parent.gameObject);

        private static GameObject FromJson(JsonNode o, GameObject parent)
        {
            var go = new GameObject((string)o["name"], false);
            go.transform.parent = parent?.transform;
            go.transform.localPosition = o["position"].Deserialize<Vector3>(Json);
            go.transform.localEulerAngles = o["eulerAngles"].Deserialize<Vector3>(Json);
            go.transform.localScale = o["scale"].Deserialize<Vector3>(Json);
            foreach (JsonNode c in o["components"].AsArray())
            {
                Type type = Type.GetType((string)c["type"]);
                if (type == null)
                {
                    continue;
                }
                Component component = go.AddComponent(type);
                foreach (FieldInfo f in PublicFields(type))
                {
                    if (c["fields"][f.Name] is JsonNode value)
                    {
                        f.SetValue(component, value.Deserialize(f.FieldType, Json));
                    }
                }
            }
            return go;
        }

        /// <summary>シリアライズされる public フィールド（Unity の型が宣言したものを除く）</summary>
        internal static IEnumerable<FieldInfo> PublicFields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Where(f => f.DeclaringType.Assembly != typeof(Object).Assembly && !typeof(Object).IsAssignableFrom(f.FieldType));
        }

        private static Type FindType(string name)
        {
            return name == null ? null : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }
    }

    public static class PrefabUtility
    {
        /// <summary>GameObject を複製してプレハブとして書き出す</summary>
        public static GameObject CreatePrefab(string path, GameObject go)
        {
            GameObject prefab = go.Clone(null, false);
            AssetDatabase.Store(path, prefab);
            return prefab;
        }
    }

    public class AssetImporter : Object
    {
        /// <summary>存在する .fbx には ModelImporter を返す</summary>
        public static AssetImporter GetAtPath(string path)
        {
            // Gives null for anything but an existing .fbx, unlike Unity, which returns an
            // importer for any asset type; each call makes a new ModelImporter that replaces the
            // pending one for that path.
            path = AssetDatabase.Normalize(path);
            if (!File.Exists(path) || Path.GetExtension(path).ToLowerInvariant() != ".fbx")
            {
                return null;
            }
            var importer = new ModelImporter();
            ModelImporter.Pending[path] = importer;
            return importer;
        }
    }

    public class ModelImporter : AssetImporter
    {
        internal static readonly Dictionary<string, ModelImporter> Pending = new Dictionary<string, ModelImporter>();

        public ModelImporterClipAnimation[] clipAnimations { get; set; } = new ModelImporterClipAnimation[0];
    }

    public class ModelImporterClipAnimation
    {
        public string name { get; set; }
        public float firstFrame { get; set; }
        public float lastFrame { get; set; }
        public bool loopTime { get; set; }
    }

    public struct EditorCurveBinding
    {
        public string path;
        public Type type;
        public string propertyName;
    }

    public class AnimationClipCurveData
    {
        public string path;
        public Type type;
        public string propertyName;
        public AnimationCurve curve;
    }

    public static class AnimationUtility
    {
        /// <summary>
        /// includeCurveData is ignored, and each result carries its curve; Unity leaves the curve
        /// out when the flag is false.
        /// </summary>
        public static AnimationClipCurveData[] GetAllCurves(AnimationClip clip, bool includeCurveData)
        {
            return clip.curves.Select(c => new AnimationClipCurveData { path = c.path, type = c.type, propertyName = c.propertyName, curve = c.curve }).ToArray();
        }

        public static void SetEditorCurve(AnimationClip clip, EditorCurveBinding binding, AnimationCurve curve)
        {
            clip.curves.RemoveAll(c => c.path == binding.path && c.type == binding.type && c.propertyName == binding.propertyName);
            clip.curves.Add((binding.path, binding.type, binding.propertyName, curve));
            float end = curve.keys.Count > 0 ? curve.keys.Max(k => k[0]) : 0;
            clip.length = Math.Max(clip.length, end);
        }
    }
}

namespace UnityEditor.Animations
{
    public class AnimatorController : Object
    {
        internal readonly List<AnimatorControllerLayer> layerList = new List<AnimatorControllerLayer>();

        public AnimatorControllerLayer[] layers => layerList.ToArray();

        public void AddLayer(string name)
        {
            layerList.Add(new AnimatorControllerLayer { name = name, stateMachine = new AnimatorStateMachine() });
        }

        public void RemoveLayer(int index) => layerList.RemoveAt(index);

        public static AnimatorController CreateAnimatorControllerAtPath(string path)
        {
            var controller = new AnimatorController();
            controller.AddLayer("Base Layer");
            AssetDatabase.CreateAsset(controller, path);
            return controller;
        }
    }

    public class AnimatorControllerLayer
    {
        public string name;
        public AnimatorStateMachine stateMachine;
    }

    public class AnimatorStateMachine : Object
    {
        private readonly List<ChildAnimatorState> m_states = new List<ChildAnimatorState>();

        public ChildAnimatorState[] states => m_states.ToArray();

        public AnimatorState AddState(string name, Vector3 position)
        {
            var state = new AnimatorState { name = name };
            m_states.Add(new ChildAnimatorState { state = state, position = position });
            return state;
        }
    }

    public struct ChildAnimatorState
    {
        public AnimatorState state;
        public Vector3 position;
    }

    public class AnimatorState : Object
    {
        public Motion motion { get; set; }
    }
}
