// Stand-in for the Unity engine, not the engine: UnityEngine.Quaternion, rotations.
using System;
using System.Runtime.Serialization;

namespace UnityEngine
{
    /// <summary>Unit quaternion rotation; Euler angles are degrees applied in Unity's order Z, then X, then Y.</summary>
    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>Rotation of euler.z degrees about z, then euler.x about x, then euler.y about y.</summary>
        public static Quaternion Euler(Vector3 euler)
        {
            const float halfRad = MathF.PI / 360f;
            float sx = MathF.Sin(euler.x * halfRad), cx = MathF.Cos(euler.x * halfRad);
            float sy = MathF.Sin(euler.y * halfRad), cy = MathF.Cos(euler.y * halfRad);
            float sz = MathF.Sin(euler.z * halfRad), cz = MathF.Cos(euler.z * halfRad);
            return new Quaternion(
                sx * cy * cz + cx * sy * sz,
                cx * sy * cz - sx * cy * sz,
                cx * cy * sz - sx * sy * cz,
                cx * cy * cz + sx * sy * sz);
        }

        /// <summary>The Euler angles in degrees, each in 0..360, that Euler turns back into this rotation.</summary>
        [IgnoreDataMember]
        public Vector3 eulerAngles
        {
            get
            {
                // Entries m[row][col] of the matrix R = Ry * Rx * Rz, in double for precision near +-90 pitch.
                double qx = x, qy = y, qz = z, qw = w;
                var m00 = 1 - 2 * (qy * qy + qz * qz);
                var m10 = 2 * (qx * qy + qw * qz);
                var m20 = 2 * (qx * qz - qw * qy);
                var m11 = 1 - 2 * (qx * qx + qz * qz);
                var m12 = 2 * (qy * qz - qw * qx);
                var cosX = Math.Sqrt(m10 * m10 + m11 * m11);
                var ax = Math.Atan2(-m12, cosX);
                // At +-90 pitch (gimbal lock) y takes all the turn; z then comes from Rz = Rx^-1 Ry^-1 R either way.
                var ay = cosX > 1e-6 ? Math.Atan2(2 * (qx * qz + qw * qy), 1 - 2 * (qx * qx + qy * qy)) : Math.Atan2(-m20, m00);
                double sy = Math.Sin(ay), cy = Math.Cos(ay);
                var az = Math.Atan2(Math.Cos(ax) * m10 + Math.Sin(ax) * (sy * m00 + cy * m20), cy * m00 - sy * m20);
                return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
            }
        }

        // Into 0..360 as Unity does, leaving values within 0.0001 rad of 0 or 360 near 0; + 0f turns -0 into 0.
        private static float Degrees(double radians)
        {
            const float flip = 0.0001f * 180f / MathF.PI;
            var d = (float)(radians * (180 / Math.PI));
            return (d < -flip ? d + 360f : d > 360f - flip ? d - 360f : d) + 0f;
        }

        /// <summary>The opposite rotation (the conjugate of a unit quaternion).</summary>
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        /// <summary>Rotation whose z axis points along forward and whose y axis leans towards upwards.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            var z = Normalise(forward);
            if (z == Vector3.zero)
            {
                return identity;
            }
            var x = Normalise(Cross(upwards, z));
            if (x == Vector3.zero)
            {
                // upwards is parallel to forward: lean towards world up, or away from the look direction when looking straight up or down.
                x = Normalise(Cross(MathF.Abs(z.y) < 0.9999f ? Vector3.up : new Vector3(0f, 0f, -z.y), z));
            }
            var y = Cross(z, x);
            // The basis x, y, z are the matrix columns; convert that matrix to a quaternion.
            var trace = x.x + y.y + z.z;
            if (trace > 0f)
            {
                var s = MathF.Sqrt(trace + 1f) * 2f;
                return new Quaternion((y.z - z.y) / s, (z.x - x.z) / s, (x.y - y.x) / s, 0.25f * s);
            }
            if (x.x > y.y && x.x > z.z)
            {
                var s = MathF.Sqrt(1f + x.x - y.y - z.z) * 2f;
                return new Quaternion(0.25f * s, (y.x + x.y) / s, (z.x + x.z) / s, (y.z - z.y) / s);
            }
            if (y.y > z.z)
            {
                var s = MathF.Sqrt(1f + y.y - x.x - z.z) * 2f;
                return new Quaternion((y.x + x.y) / s, 0.25f * s, (z.y + y.z) / s, (z.x - x.z) / s);
            }
            var t = MathF.Sqrt(1f + z.z - x.x - y.y) * 2f;
            return new Quaternion((z.x + x.z) / t, (z.y + y.z) / t, 0.25f * t, (x.y - y.x) / t);
        }

        private static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        private static Vector3 Normalise(Vector3 v)
        {
            var m = MathF.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            return m > 1e-5f ? v * (1f / m) : Vector3.zero;
        }

        /// <summary>Applies rhs first, then lhs.</summary>
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs) => new Quaternion(
            lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
            lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
            lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
            lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);

        /// <summary>Rotates the point.</summary>
        public static Vector3 operator *(Quaternion q, Vector3 p)
        {
            float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
            float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
            float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
            float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            return new Vector3(
                (1f - (yy + zz)) * p.x + (xy - wz) * p.y + (xz + wy) * p.z,
                (xy + wz) * p.x + (1f - (xx + zz)) * p.y + (yz - wx) * p.z,
                (xz - wy) * p.x + (yz + wx) * p.y + (1f - (xx + yy)) * p.z);
        }
    }
}
