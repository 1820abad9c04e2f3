// Stand-in for Unity's Quaternion: a rotation, built from an angle in degrees about an axis, from Euler angles or from a
// forward direction.
using System;

namespace UnityEngine
{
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

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            // This stub works in double and rounds each part to float only at the end, where
            // Unity's Quaternion math runs in float, so results can differ from Unity's in the
            // last bits.
            double length = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (length < 1e-6)
            {
                return identity;
            }
            double half = angle * Math.PI / 360.0;
            double s = Math.Sin(half) / length;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
        }

        /// <summary>The rotation that turns +Z to forward and keeps +Y as near to upwards as it can.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            double length = Math.Sqrt((double)forward.x * forward.x + (double)forward.y * forward.y + (double)forward.z * forward.z);
            if (length < 1e-6)
            {
                return identity;
            }
            double zx = forward.x / length, zy = forward.y / length, zz = forward.z / length;
            // x axis = upwards x z; when forward is along upwards, +X is kept.
            double xx = upwards.y * zz - upwards.z * zy, xy = upwards.z * zx - upwards.x * zz, xz = upwards.x * zy - upwards.y * zx;
            double xLength = Math.Sqrt(xx * xx + xy * xy + xz * xz);
            if (xLength < 1e-6)
            {
                xx = 1.0;
                xy = 0.0;
                xz = 0.0;
            }
            else
            {
                xx /= xLength;
                xy /= xLength;
                xz /= xLength;
            }
            double yx = zy * xz - zz * xy, yy = zz * xx - zx * xz, yz = zx * xy - zy * xx;
            // From the rotation matrix with columns x, y, z.
            double trace = xx + yy + zz;
            if (trace > 0.0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2.0;
                return new Quaternion((float)((yz - zy) / s), (float)((zx - xz) / s), (float)((xy - yx) / s), (float)(0.25 * s));
            }
            if (xx > yy && xx > zz)
            {
                double s = Math.Sqrt(1.0 + xx - yy - zz) * 2.0;
                return new Quaternion((float)(0.25 * s), (float)((yx + xy) / s), (float)((zx + xz) / s), (float)((yz - zy) / s));
            }
            if (yy > zz)
            {
                double s = Math.Sqrt(1.0 + yy - xx - zz) * 2.0;
                return new Quaternion((float)((yx + xy) / s), (float)(0.25 * s), (float)((zy + yz) / s), (float)((zx - xz) / s));
            }
            double t = Math.Sqrt(1.0 + zz - xx - yy) * 2.0;
            return new Quaternion((float)((zx + xz) / t), (float)((zy + yz) / t), (float)(0.25 * t), (float)((xy - yx) / t));
        }

        /// <summary>Turns z degrees about Z, then x about X, then y about Y, as Unity does.</summary>
        public static Quaternion Euler(Vector3 euler)
        {
            return AngleAxis(euler.y, Vector3.up) * AngleAxis(euler.x, new Vector3(1f, 0f, 0f)) * AngleAxis(euler.z, Vector3.forward);
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return Euler(new Vector3(x, y, z));
        }

        /// <summary>The angles that Euler turns back into this rotation, each from 0 to 360.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                double m12 = 2.0 * (y * z - w * x), m02 = 2.0 * (x * z + w * y), m22 = 1.0 - 2.0 * (x * x + y * y);
                double m10 = 2.0 * (x * y + w * z), m11 = 1.0 - 2.0 * (x * x + z * z), m20 = 2.0 * (x * z - w * y), m00 = 1.0 - 2.0 * (y * y + z * z);
                double ax = Math.Asin(Math.Max(-1.0, Math.Min(1.0, -m12)));
                double ay = Math.Abs(m12) < 0.99999 ? Math.Atan2(m02, m22) : Math.Atan2(-m20, m00);
                double az = Math.Abs(m12) < 0.99999 ? Math.Atan2(m10, m11) : 0.0;
                return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
            }
        }

        private static float Degrees(double radians)
        {
            double degrees = radians * 180.0 / Math.PI % 360.0;
            return (float)(degrees < 0.0 ? degrees + 360.0 : degrees);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float norm = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (norm == 0f)
            {
                return q;
            }
            return new Quaternion(-q.x / norm, -q.y / norm, -q.z / norm, q.w / norm);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v' = v + 2w (u x v) + 2 u x (u x v), with u the vector part of q.
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }
    }
}
