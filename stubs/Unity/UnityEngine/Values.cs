// Unity (UnityEngine) の代替: プロジェクトが呼ぶ値型と Mathf / Debug / Application のみ。
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);

        public static Vector2 Min(Vector2 a, Vector2 b) => new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y));
        public static Vector2 Max(Vector2 a, Vector2 b) => new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y));

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);

        public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", x, y, z);
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        public Vector2 position
        {
            get => new Vector2(x, y);
            set { x = value.x; y = value.y; }
        }

        /// <summary>左上。設定すると右下を保ったまま左上を動かす</summary>
        public Vector2 min
        {
            get => new Vector2(x, y);
            set { width += x - value.x; height += y - value.y; x = value.x; y = value.y; }
        }

        public Vector2 max => new Vector2(x + width, y + height);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1.0f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
    }

    /// <summary>
    /// 4x4 行列（行優先 m[行, 列]）
    /// </summary>
    public struct Matrix4x4
    {
        private float[,] m;

        public float this[int row, int column]
        {
            // A null array reads as identity, so a default Matrix4x4 is the identity here, while
            // Unity's default matrix is all zeros.
            get => m == null ? (row == column ? 1 : 0) : m[row, column];
            set { m ??= Identity(); m[row, column] = value; }
        }

        private static float[,] Identity() => new float[4, 4] { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } };

        public static Matrix4x4 identity => new Matrix4x4 { m = Identity() };

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var r = new Matrix4x4 { m = new float[4, 4] };
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r.m[i, j] += a[i, k] * b[k, j];
            return r;
        }

        /// <summary>平行移動・回転（度、Z→X→Yの順）・拡大縮小</summary>
        public static Matrix4x4 TRS(Vector3 pos, Vector3 eulerAngles, Vector3 scale)
        {
            Matrix4x4 t = identity;
            t[0, 3] = pos.x; t[1, 3] = pos.y; t[2, 3] = pos.z;
            Matrix4x4 s = identity;
            s[0, 0] = scale.x; s[1, 1] = scale.y; s[2, 2] = scale.z;
            return t * Rotation(1, eulerAngles.y) * Rotation(0, eulerAngles.x) * Rotation(2, eulerAngles.z) * s;
        }

        private static Matrix4x4 Rotation(int axis, float degree)
        {
            double rad = degree * Math.PI / 180.0;
            float c = (float)Math.Cos(rad), s = (float)Math.Sin(rad);
            int a = (axis + 1) % 3, b = (axis + 2) % 3;
            Matrix4x4 r = identity;
            r[a, a] = c; r[a, b] = -s; r[b, a] = s; r[b, b] = c;
            return r;
        }

        public Vector3 MultiplyPoint(Vector3 p)
        {
            float w = this[3, 0] * p.x + this[3, 1] * p.y + this[3, 2] * p.z + this[3, 3];
            return new Vector3(
                (this[0, 0] * p.x + this[0, 1] * p.y + this[0, 2] * p.z + this[0, 3]) / w,
                (this[1, 0] * p.x + this[1, 1] * p.y + this[1, 2] * p.z + this[1, 3]) / w,
                (this[2, 0] * p.x + this[2, 1] * p.y + this[2, 2] * p.z + this[2, 3]) / w);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public static class Debug
    {
        /// <summary>ログの出力先（エディタホストが差し替える）</summary>
        public static Action<string> Output { get; set; } = Console.WriteLine;

        /// <summary>
        /// Every level goes to the same Output; an error is set apart only by its "Error: " prefix.
        /// </summary>
        public static void Log(object message) => Output(message?.ToString());
        public static void LogError(object message) => Output("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
    }

    public static class Application
    {
        /// <summary>プロジェクトフォルダ（カレントディレクトリ）の Assets</summary>
        public static string dataPath => System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "Assets").Replace('\\', '/');

        /// <summary>
        /// Fixed at false in this stub, while Unity returns true during play mode.
        /// </summary>
        public static bool isPlaying => false;
    }
}
