// Stand-in for the glove vendor's SGCore kinematics (not its code): vectors, quaternions and the
// interpolation set of a hand profile, with their ordinary arithmetic.
using System;

namespace SGCore.Kinematics
{
    public class Vect3D
    {
        public float x;
        public float y;
        public float z;

        public Vect3D(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vect3D operator -(Vect3D a, Vect3D b)
        {
            return new Vect3D(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public float Magnitude()
        {
            return (float)Math.Sqrt(x * x + y * y + z * z);
        }
    }

    public class Quat
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quat(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quat identity
        {
            get { return new Quat(0, 0, 0, 1); }
        }

        public static Quat Normalize(Quat q)
        {
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m > 0 ? new Quat(q.x / m, q.y / m, q.z / m, q.w / m) : identity;
        }

        public static Quat Invert(Quat q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            return n > 0 ? new Quat(-q.x / n, -q.y / n, -q.z / n, q.w / n) : identity;
        }

        public static Quat operator *(Quat a, Quat b)
        {
            return new Quat(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        /// <summary> Rotations about x, y and z (radians). </summary>
        public Vect3D ToEuler()
        {
            double sinPitch = Math.Max(-1, Math.Min(1, 2 * (w * y - z * x)));
            return new Vect3D(
                (float)Math.Atan2(2 * (w * x + y * z), 1 - 2 * (x * x + y * y)),
                (float)Math.Asin(sinPitch),
                (float)Math.Atan2(2 * (w * z + x * y), 1 - 2 * (y * y + z * z)));
        }
    }

    /// <summary> Maps a sensor angle from x0..x1 onto a joint angle y0..y1. </summary>
    public class JointInterpolation
    {
        public float x0;
        public float x1 = 1;
        public float y0;
        public float y1 = 1;
    }

    /// <summary> One interpolation per joint angle of each finger. </summary>
    public class HandInterpolator
    {
        public JointInterpolation[][] jointInterpolations;

        public static HandInterpolator Default(bool rightHand)
        {
            HandInterpolator result = new HandInterpolator() { jointInterpolations = new JointInterpolation[5][] };
            for (int f = 0; f < 5; f++)
            {
                result.jointInterpolations[f] = new JointInterpolation[5];
                for (int j = 0; j < 5; j++)
                {
                    result.jointInterpolations[f][j] = new JointInterpolation();
                }
            }
            return result;
        }
    }
}
