using System;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// Matrix helpers. Rows are axes (Right, Up, Backward) as in XNA; rotations apply X, then Y,
    /// then Z.
    /// </summary>
    public static class MatrixUtil
    {
        public static void set_x_axis(ref Matrix m, Vector3 v)
        {
            m.Right = v;
        }

        public static void set_y_axis(ref Matrix m, Vector3 v)
        {
            m.Up = v;
        }

        public static void set_z_axis(ref Matrix m, Vector3 v)
        {
            m.Backward = v;
        }

        /// <summary>
        /// Keeps the axis directions and gives them the lengths sx, sy and sz.
        /// </summary>
        public static void set_scale(ref Matrix m, float sx, float sy, float sz)
        {
            m.Right = Vector3.Normalize(m.Right) * sx;
            m.Up = Vector3.Normalize(m.Up) * sy;
            m.Backward = Vector3.Normalize(m.Backward) * sz;
        }

        public static void set_scale(ref Matrix m, float s)
        {
            set_scale(ref m, s, s, s);
        }

        /// <summary>
        /// Multiplies the lengths of all three axes by s.
        /// </summary>
        public static void apply_scale(ref Matrix m, float s)
        {
            m.Right *= s;
            m.Up *= s;
            m.Backward *= s;
        }

        /// <summary>
        /// Replaces m with the rotation by x, y and z radians.
        /// </summary>
        public static void rotation_xyz(ref Matrix m, float x, float y, float z)
        {
            m = Matrix.CreateRotationX(x) * Matrix.CreateRotationY(y) * Matrix.CreateRotationZ(z);
        }

        public static void rotation_xyz(ref Matrix m, Vector3 rad)
        {
            rotation_xyz(ref m, rad.X, rad.Y, rad.Z);
        }

        /// <summary>
        /// The radians that rotation_xyz needs to rebuild the rotation of m, scale ignored.
        /// </summary>
        public static Vector3 get_euler_angle(Matrix m)
        {
            Vector3 right = Vector3.Normalize(m.Right);
            Vector3 up = Vector3.Normalize(m.Up);
            Vector3 back = Vector3.Normalize(m.Backward);
            return new Vector3(
                (float)Math.Atan2(up.Z, back.Z),
                (float)Math.Asin(MathHelper.Clamp(-right.Z, -1.0f, 1.0f)),
                (float)Math.Atan2(right.Y, right.X));
        }

        /// <summary>
        /// Splits m into axis lengths, rotation in degrees and translation.
        /// </summary>
        public static void get_transform(Matrix m, out Vector3 scl, out Vector3 rot, out Vector3 pos)
        {
            scl = new Vector3(m.Right.Length(), m.Up.Length(), m.Backward.Length());
            rot = get_euler_angle(m) * Calc.rad2degValue;
            pos = m.Translation;
        }

        /// <summary>
        /// Scales matObj by its distance from the camera, so it keeps one size on screen: one
        /// unit spans a tenth of the screen height.
        /// </summary>
        public static void calc_2d_const_scale(ref Matrix matObj, ref Matrix matView, ref Matrix matProj)
        {
            float w = Vector4.Transform(new Vector4(matObj.Translation, 1.0f), matView * matProj).W;
            apply_scale(ref matObj, 0.2f * w / matProj.M22);
        }
    }
}
