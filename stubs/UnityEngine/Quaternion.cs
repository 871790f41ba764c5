// Stands in for Unity's Quaternion: only the members the game's scripts call.
namespace UnityEngine
{
    public struct Quaternion
    {
        public const float kEpsilon = 1E-06f;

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

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        // Euler angles in degrees, each in [0, 360). Unity applies z, then x, then y
        // (rotation = Ry * Rx * Rz), all about the fixed axes.
        public Vector3 eulerAngles
        {
            get { return ToEuler(this); }
            set { this = Euler(value.x, value.y, value.z); }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * (System.Math.PI / 360.0);
            double hy = y * (System.Math.PI / 360.0);
            double hz = z * (System.Math.PI / 360.0);
            double sx = System.Math.Sin(hx), cx = System.Math.Cos(hx);
            double sy = System.Math.Sin(hy), cy = System.Math.Cos(hy);
            double sz = System.Math.Sin(hz), cz = System.Math.Cos(hz);
            // (qy * qx) * qz, expanded.
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double len = System.Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (len < 1E-06)
            {
                return identity;
            }
            double half = angle * (System.Math.PI / 360.0);
            double s = System.Math.Sin(half) / len;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)System.Math.Cos(half));
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        // Rotation whose z axis points along forward and whose y axis is as close to upwards as possible.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            if (f == Vector3.zero)
            {
                // Unity logs "Look rotation viewing vector is zero" and returns identity.
                return identity;
            }
            Vector3 r = Vector3.Cross(upwards, f);
            if (r.sqrMagnitude < 1E-10f)
            {
                // Up is parallel to forward: fall back to the shortest rotation from z to forward.
                return FromToRotation(Vector3.forward, f);
            }
            r = r.normalized;
            Vector3 u = Vector3.Cross(f, r);
            return FromAxes(r, u, f);
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 from = fromDirection.normalized;
            Vector3 to = toDirection.normalized;
            if (from == Vector3.zero || to == Vector3.zero)
            {
                return identity;
            }
            float d = Vector3.Dot(from, to);
            if (d >= 1f - kEpsilon)
            {
                return identity;
            }
            if (d <= -1f + kEpsilon)
            {
                Vector3 axis = Vector3.Cross(Vector3.right, from);
                if (axis.sqrMagnitude < 1E-06f)
                {
                    axis = Vector3.Cross(Vector3.up, from);
                }
                return AngleAxis(180f, axis);
            }
            Vector3 c = Vector3.Cross(from, to);
            return Normalized(new Quaternion(c.x, c.y, c.z, 1f + d));
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x2 = rotation.x * 2f;
            float y2 = rotation.y * 2f;
            float z2 = rotation.z * 2f;
            float xx = rotation.x * x2;
            float yy = rotation.y * y2;
            float zz = rotation.z * z2;
            float xy = rotation.x * y2;
            float xz = rotation.x * z2;
            float yz = rotation.y * z2;
            float wx = rotation.w * x2;
            float wy = rotation.w * y2;
            float wz = rotation.w * z2;
            Vector3 result;
            result.x = (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
            result.y = (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z;
            result.z = (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z;
            return result;
        }

        public override bool Equals(object other)
        {
            if (!(other is Quaternion))
            {
                return false;
            }
            Quaternion q = (Quaternion)other;
            return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return "(" + Mathf.Format(x, "F1") + ", " + Mathf.Format(y, "F1") + ", " + Mathf.Format(z, "F1") + ", " + Mathf.Format(w, "F1") + ")";
        }

        private static Quaternion Normalized(Quaternion q)
        {
            double len = System.Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
            if (len < 1E-12)
            {
                return identity;
            }
            return new Quaternion((float)(q.x / len), (float)(q.y / len), (float)(q.z / len), (float)(q.w / len));
        }

        // Quaternion from an orthonormal basis (the columns of the rotation matrix).
        private static Quaternion FromAxes(Vector3 right, Vector3 up, Vector3 forward)
        {
            double m00 = right.x, m01 = up.x, m02 = forward.x;
            double m10 = right.y, m11 = up.y, m12 = forward.y;
            double m20 = right.z, m21 = up.z, m22 = forward.z;
            double trace = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if (trace > 0.0)
            {
                double s = System.Math.Sqrt(trace + 1.0) * 2.0;
                qw = 0.25 * s;
                qx = (m21 - m12) / s;
                qy = (m02 - m20) / s;
                qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = System.Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
                qw = (m21 - m12) / s;
                qx = 0.25 * s;
                qy = (m01 + m10) / s;
                qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = System.Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
                qw = (m02 - m20) / s;
                qx = (m01 + m10) / s;
                qy = 0.25 * s;
                qz = (m12 + m21) / s;
            }
            else
            {
                double s = System.Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
                qw = (m10 - m01) / s;
                qx = (m02 + m20) / s;
                qy = (m12 + m21) / s;
                qz = 0.25 * s;
            }
            return Normalized(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
        }

        private static Vector3 ToEuler(Quaternion q)
        {
            double qx = q.x, qy = q.y, qz = q.z, qw = q.w;
            double len = System.Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
            if (len < 1E-12)
            {
                return Vector3.zero;
            }
            qx /= len;
            qy /= len;
            qz /= len;
            qw /= len;
            // Rotation matrix entries needed for R = Ry * Rx * Rz.
            double m12 = 2.0 * (qy * qz - qw * qx);
            double ex, ey, ez;
            if (m12 < -0.999999 || m12 > 0.999999)
            {
                // Gimbal lock (x = +-90): only y + z or y - z is defined; put it all in y.
                ex = m12 < 0.0 ? System.Math.PI / 2.0 : -System.Math.PI / 2.0;
                double m20 = 2.0 * (qx * qz - qw * qy);
                double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
                ey = System.Math.Atan2(-m20, m00);
                ez = 0.0;
            }
            else
            {
                ex = System.Math.Asin(-m12);
                double m02 = 2.0 * (qx * qz + qw * qy);
                double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);
                double m10 = 2.0 * (qx * qy + qw * qz);
                double m11 = 1.0 - 2.0 * (qx * qx + qz * qz);
                ey = System.Math.Atan2(m02, m22);
                ez = System.Math.Atan2(m10, m11);
            }
            return new Vector3(MakePositive(ex), MakePositive(ey), MakePositive(ez));
        }

        // Radians to degrees in [0, 360).
        private static float MakePositive(double radians)
        {
            double d = radians * (180.0 / System.Math.PI);
            d = d - System.Math.Floor(d / 360.0) * 360.0;
            float f = (float)d + 0f;
            if (f >= 360f || f < 0f)
            {
                f = 0f;
            }
            return f;
        }
    }
}
