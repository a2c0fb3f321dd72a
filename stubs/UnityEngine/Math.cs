// Stand-in for the Unity engine's math types (Vector3, Quaternion, Mathf, Random, Color): not Unity,
// only the members that src/, host/ and the tests call. Rotations use Unity's Euler order (Z, then X,
// then Y), in degrees; System.Numerics does the quaternion math.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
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

        public static Vector3 up => new Vector3(0f, 1f, 0f);

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        /// <summary>
        /// Ends exactly on b.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            // A t of 1 or more returns b itself, whereas Unity clamps t and computes a + (b - a) *
            // t, which at t = 1 can miss b by rounding.
            return t >= 1f ? b : a + (b - a) * Math.Max(t, 0f);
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

        public override string ToString()
        {
            return $"({x:F2}, {y:F2}, {z:F2})";
        }
    }

    public struct Quaternion
    {
        private const float Deg2Rad = MathF.PI / 180f;

        public float x;
        public float y;
        public float z;
        public float w;

        private Quaternion(Numerics.Quaternion q)
        {
            x = q.X;
            y = q.Y;
            z = q.Z;
            w = q.W;
        }

        private Numerics.Quaternion Numeric => new Numerics.Quaternion(x, y, z, w);

        public static Quaternion identity => new Quaternion(Numerics.Quaternion.Identity);

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(y * Deg2Rad, x * Deg2Rad, z * Deg2Rad));
        }

        /// <summary>
        /// Angles in 0..360, read back in the order Euler takes them.
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                var angleX = MathF.Asin(Math.Clamp(-2f * (y * z - w * x), -1f, 1f));
                var angleY = MathF.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
                var angleZ = MathF.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
                return new Vector3(Degrees(angleX), Degrees(angleY), Degrees(angleZ));
            }
        }

        private static float Degrees(float radians)
        {
            var degrees = radians / Deg2Rad % 360f;
            return degrees < 0f ? degrees + 360f : degrees;
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(Numerics.Quaternion.Inverse(q.Numeric));
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            return t >= 1f ? b : new Quaternion(Numerics.Quaternion.Slerp(a.Numeric, b.Numeric, Math.Max(t, 0f)));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.Numeric * b.Numeric);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var rotated = Numerics.Vector3.Transform(new Numerics.Vector3(v.x, v.y, v.z), q.Numeric);
            return new Vector3(rotated.X, rotated.Y, rotated.Z);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }

    public static class Random
    {
        private static readonly System.Random Generator = new System.Random();

        /// <summary>
        /// Leaves out max.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive > minInclusive ? Generator.Next(minInclusive, maxExclusive) : minInclusive;
        }

        /// <summary>
        /// Includes both ends.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)(Generator.Next(int.MaxValue) / (double)(int.MaxValue - 1)) * (maxInclusive - minInclusive);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color yellow => new Color(1f, 0.92f, 0.016f, 1f);

        public static Color blue => new Color(0f, 0f, 1f, 1f);
    }
}
