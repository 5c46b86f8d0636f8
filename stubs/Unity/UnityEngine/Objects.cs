// Unity (UnityEngine) の代替: シーンのオブジェクトとアセットの型のみ。
// シーンは new / CreatePrimitive で作られ、破棄されていない GameObject すべて。
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; } = "";

        internal bool destroyed;

        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.Scene.SelectMany(go => new Object[] { go }.Concat(go.components)).OfType<T>().ToArray();
        }

        /// <summary>
        /// Destruction happens at once here, while Unity delays Destroy until the end of the
        /// current frame.
        /// </summary>
        public static void Destroy(Object obj) => DestroyImmediate(obj);

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyImmediate(child.gameObject);
                }
                go.transform.parent = null;
                GameObject.Scene.Remove(go);
            }
            // A component is only marked as destroyed and remains in its GameObject's component
            // list, while Unity removes it from the object.
            if (obj != null)
            {
                obj.destroyed = true;
            }
        }

        /// <summary>GameObject を子も含めて複製しシーンに置く</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go)
            {
                // The copy keeps the original name, while Unity adds a "(Clone)" suffix; a
                // component given as the original is copied shallowly on its own, while Unity
                // clones its whole GameObject and returns the copied component.
                return go.Clone(null, true) as T;
            }
            return (T)original.Copy();
        }

        internal Object Copy() => (Object)MemberwiseClone();

        public override string ToString() => name;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
    }

    public enum PrimitiveType
    {
        Cube,
    }

    public class GameObject : Object
    {
        /// <summary>シーン上の GameObject（作成順）</summary>
        public static List<GameObject> Scene { get; } = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (inScene)
            {
                Scene.Add(this);
            }
        }

        /// <summary>
        /// True exactly while the object is in Scene; there is no active flag, unlike Unity's
        /// SetActive state.
        /// </summary>
        public bool activeInHierarchy => Scene.Contains(this);

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Scene.FirstOrDefault(go => go.name == name);

        /// <summary>一辺1の立方体メッシュを持つ GameObject</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Only a MeshFilter is added here, while Unity's cube primitive also gets a
            // MeshRenderer and a BoxCollider.
            go.AddComponent<MeshFilter>().sharedMesh = Mesh.Cube();
            return go;
        }

        internal GameObject Clone(Transform parent, bool inScene)
        {
            var copy = new GameObject(name, inScene);
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Skip(1))
            {
                Component c = (Component)component.Copy();
                c.gameObject = copy;
                copy.components.Add(c);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(copy.transform, inScene);
            }
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform m_parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => m_parent;
            // Local values are kept, so the world position moves with the new parent, while
            // Unity's parent setter keeps the world position.
            set
            {
                m_parent?.children.Remove(this);
                m_parent = value;
                m_parent?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localEulerAngles, localScale);
                return parent == null ? local : parent.localToWorldMatrix * local;
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.localToWorldMatrix.MultiplyPoint(localPosition);
            // Only the parent's position is subtracted, ignoring its rotation and scale, which
            // Unity's setter takes into account.
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles
        {
            // The angles are added per axis, while Unity composes the rotations.
            get => parent == null ? localEulerAngles : localEulerAngles + parent.eulerAngles;
            set => localEulerAngles = parent == null ? value : value - parent.eulerAngles;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount => vertices.Length;

        /// <summary>原点中心、一辺1の立方体（8頂点、12三角形）</summary>
        internal static Mesh Cube()
        {
            // This cube has 8 shared corners, while Unity's cube mesh has 24 vertices, four per
            // face.
            var mesh = new Mesh { name = "Cube" };
            var vertices = new List<Vector3>();
            for (int i = 0; i < 8; i++)
            {
                vertices.Add(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
            }
            mesh.vertices = vertices.ToArray();
            mesh.triangles = new[]
            {
                0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4,
                2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5,
            };
            return mesh;
        }
    }

    public class Motion : Object
    {
    }

    public class AnimationCurve
    {
        public List<float[]> keys { get; set; } = new List<float[]>();
    }

    public class AnimationClip : Motion
    {
        public float frameRate { get; set; } = 60.0f;
        public float length { get; set; }

        /// <summary>path, type, propertyName ごとのカーブ</summary>
        internal readonly List<(string path, Type type, string propertyName, AnimationCurve curve)> curves = new();
    }

    public class Animator : Component
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            // Only OnEnable is sent here, while Unity calls Awake before OnEnable.
            var obj = new T();
            UnityStandIn.Messages.Send(obj, "OnEnable");
            return obj;
        }
    }

    public class Texture2D : Object
    {
    }
}
