// Stand-in for Unity's value types, Time, Random, Debug, Camera and the inspector attributes (the
// Unity engine can't be had here).
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        /// <summary>
        /// Compares exactly, unlike Unity, where == on Vector2 is true when the two vectors differ
        /// by less than a tiny tolerance.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (float) Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => (x, y).GetHashCode();
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color green => new Color(0, 1, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);
    }

    /// <summary>
    /// Scaled time: Time.deltaTime is a frame's 1/60 s times timeScale.
    /// </summary>
    public static class Time
    {
        public static float timeScale = 1;

        internal static double Clock;

        public static float deltaTime { get; private set; }

        public static int frameCount { get; private set; }

        internal static void Restart()
        {
            timeScale = 1;
            Clock = 0;
            deltaTime = 0;
            frameCount = 0;
        }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = (float) (SceneHost.FrameTime * timeScale);
            Clock += SceneHost.FrameTime * timeScale;
        }
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        /// <summary>
        /// The top is excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : _random.Next(min, max);
        }

        /// <summary>
        /// The top is included.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float) (_random.Next(int.MaxValue) / (double) (int.MaxValue - 1)) * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Writes the message to standard output with an "Error: " prefix, unlike Unity, which logs
        /// it as an error entry in its console.
        /// </summary>
        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    /// <summary>
    /// The game's objects are UI in screen pixels, so WorldToScreenPoint is the identity. The
    /// screen is 1920x1080 unless the host is given -screen-width and -screen-height.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns any Camera that FindObjectOfType finds, unlike Unity, which returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        public float aspect => (float) SceneHost.ScreenWidth / SceneHost.ScreenHeight;

        public Rect pixelRect => new Rect(0, 0, SceneHost.ScreenWidth, SceneHost.ScreenHeight);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is discarded, unlike Unity, which keeps it in the attribute's header
        /// field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }
}
