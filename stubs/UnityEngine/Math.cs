// Stand-in for Unity's math types (Vector3, Vector2Int, Quaternion, Mathf, Random, Ray, Plane), written from what src/ calls.
using System.Globalization;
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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);

        public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);

        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        internal static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        // Equal when closer than about 1e-5, as in Unity.
        public static bool operator ==(Vector3 a, Vector3 b) => Dot(a - b, a - b) < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    // Rotations are System.Numerics quaternions: CreateFromYawPitchRoll(y, x, z) is Unity's Euler(x, y, z),
    // and * composes as Unity's does (the right-hand rotation first).
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;
        const float degrees = 180 / (float)System.Math.PI;

        Quaternion(Numerics.Quaternion q)
        {
            x = q.X;
            y = q.Y;
            z = q.Z;
            w = q.W;
        }

        Numerics.Quaternion numerics => new Numerics.Quaternion(x, y, z, w);

        public static Quaternion identity => new Quaternion(Numerics.Quaternion.Identity);

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(y / degrees, x / degrees, z / degrees));
        }

        // Up is the world's up: a pitch and a yaw that turn the forward axis onto the direction.
        public static Quaternion LookRotation(Vector3 forward)
        {
            var f = forward.normalized;
            return Euler(-(float)System.Math.Asin(f.y) * degrees, (float)System.Math.Atan2(f.x, f.z) * degrees, 0);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            return new Quaternion(Numerics.Quaternion.Slerp(a.numerics, b.numerics, Mathf.Clamp(t, 0, 1)));
        }

        internal static Quaternion Inverse(Quaternion rotation)
        {
            return new Quaternion(Numerics.Quaternion.Inverse(rotation.numerics));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.numerics * b.numerics);

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            var v = Numerics.Vector3.Transform(new Numerics.Vector3(point.x, point.y, point.z), rotation.numerics);
            return new Vector3(v.X, v.Y, v.Z);
        }

        // Unity's order: z first, then x, then y; each angle in [0, 360).
        public Vector3 eulerAngles
        {
            get
            {
                var pitch = System.Math.Asin(System.Math.Clamp(2 * (w * x - y * z), -1, 1));
                var yaw = System.Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                var roll = System.Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3(Angle(pitch), Angle(yaw), Angle(roll));
            }
        }

        static float Angle(double radians)
        {
            return ((float)radians * degrees + 360) % 360;
        }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)System.Math.Floor(f);
        /// <summary>
        /// System.Math.Clamp throws an ArgumentException when min is greater than max, unlike
        /// Unity's Mathf.Clamp, which does not throw.
        /// </summary>
        public static float Clamp(float value, float min, float max) => System.Math.Clamp(value, min, max);
        public static float Max(float a, float b) => System.Math.Max(a, b);
        public static float Min(float a, float b) => System.Math.Min(a, b);
    }

    public static class Random
    {
        /// <summary>
        /// Numbers come from System.Random, so a seed gives a different sequence than Unity's
        /// generator would with the same seed.
        /// </summary>
        static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + value * (maxInclusive - minInclusive);
        /// <summary>
        /// NextDouble never returns 1, so value is below 1 and the float Range never reaches its
        /// maximum. Unity's value can be 1.
        /// </summary>
        public static float value => (float)generator.NextDouble();
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public struct Plane
    {
        Vector3 normal;
        float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        // True when the ray meets the plane ahead of its origin; enter is the distance along it.
        public bool Raycast(Ray ray, out float enter)
        {
            var along = Vector3.Dot(ray.direction, normal);
            enter = along == 0 ? 0 : (-Vector3.Dot(ray.origin, normal) - distance) / along;
            return enter > 0;
        }
    }
}
