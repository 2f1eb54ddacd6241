// Stand-in for the Unity engine: vectors, rotations, Mathf, Random and the drawing structs.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up
        {
            get { return new Vector3(0, 1, 0); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public float this[int i]
        {
            // Any index other than 0 and 1 reaches z here, where Unity throws for indexes outside
            // 0 to 2.
            get { return i == 0 ? x : i == 1 ? y : z; }
            set
            {
                if (i == 0)
                {
                    x = value;
                }
                else if (i == 1)
                {
                    y = value;
                }
                else
                {
                    z = value;
                }
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Mathf.Clamp(t, 0, 1);
        }

        public static float Magnitude(Vector3 v)
        {
            return v.magnitude;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, 0).magnitude;
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }
    }

    /// <summary>
    /// A rotation kept as its Euler angles in degrees; eulerAngles reads them in 0 to 360.
    /// </summary>
    public struct Quaternion
    {
        Vector3 angles;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { angles = new Vector3(x, y, z) };
        }

        /// <summary>
        /// Angles come back as they were set, only wrapped into 0 to 360. Unity rebuilds them from
        /// the rotation, so Euler(100, 0, 0) reads back there as (80, 180, 180).
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return new Vector3(Wrap(angles.x), Wrap(angles.y), Wrap(angles.z)); }
        }

        internal static float Wrap(float degrees)
        {
            return (degrees % 360 + 360) % 360;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp(t, 0, 1);
        }

        // The shortest turn from current to target, from -180 to 180 degrees.
        public static float DeltaAngle(float current, float target)
        {
            float delta = Quaternion.Wrap(target - current);
            return delta > 180 ? delta - 360 : delta;
        }

        // Goes up from 0 to length and back down again as t grows.
        public static float PingPong(float t, float length)
        {
            t -= (float)Math.Floor(t / (length * 2)) * length * 2;
            return length - Math.Abs(t - length);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }

        /// <summary>
        /// Unity's float Range can return max itself. NextDouble stays below 1, so max is never
        /// returned here.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}
