// Stand-in for the Unity engine: the value types and attributes that the game's scripts use, with
// only the members that they and the host example call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => default;
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);

        /// <summary>
        /// Exact comparison in this stub; Unity's operator also counts vectors a tiny distance
        /// apart as equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    /// <summary>A rotation kept as its Euler angles: the scripts only make and hand on rotations.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color green => new Color(0, 1, 0);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        internal const float frame = 0.02f;
        /// <summary>
        /// Every frame lasts 0.02 seconds here, where Unity reports the real time since the last
        /// frame.
        /// </summary>
        public static float deltaTime => frame;
        public static float time => (float)Host.time;
    }

    public static class Input
    {
        public static bool GetButtonDown(string buttonName) => Host.buttonsDown.Contains(buttonName);
        /// <summary>
        /// An unknown axis name gives 0 in this stub, unlike Unity, which throws for an axis that
        /// is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => Host.axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    public static class Application
    {
        public static void Quit() => Host.Quit = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }
}
