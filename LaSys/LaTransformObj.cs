/*
 * Builds a transform matrix from editable scale, rotation in degrees and position. calc_matrix
 * first lets the operators add time-driven offsets to copies of those values, in list order, then
 * composes scale, X-Y-Z rotation and translation, and caches the result for the Matrix getter.
 * update only advances the clock the operators read, so a new pose shows after the next
 * calc_matrix. Setting Matrix goes the other way: it splits the matrix back into the three values.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// Scale, rotation (degrees, applied in x, y, z order) and position, editable through
    /// windows, and the matrix made from them by calc_matrix.
    /// </summary>
    public class LaTransformObj
    {
        /// <summary>
        /// An operator that moves a transform over time; added and removed with += and -= on
        /// LaTransformObj.operator.
        /// </summary>
        public abstract class TransformOp
        {
            public abstract void apply(float time, ref Vector3 scl, ref Vector3 rot, ref Vector3 pos);

            public static List<TransformOp> operator +(List<TransformOp> list, TransformOp op)
            {
                list.Add(op);
                return list;
            }

            public static List<TransformOp> operator -(List<TransformOp> list, TransformOp op)
            {
                list.Remove(op);
                return list;
            }
        }

        /// <summary>
        /// Adds to one axis of scale, rotation or position a value that runs from Min to Max
        /// every m_cycle seconds (Max to Min when reversed), eased when Hermite.
        /// </summary>
        public class SingleValueOp : TransformOp
        {
            public EXYZ Axis;
            public ETransform SRT;
            public BoolObj m_isReverse = new BoolObj(false);
            public BoolObj m_isHermite = new BoolObj(false);
            public FloatObj m_cycle = new FloatObj(1);
            public FloatObj m_min = new FloatObj();
            public FloatObj m_max = new FloatObj();

            public float Min
            {
                get { return m_min.Value; }
                set { m_min.Value = value; }
            }

            public float Max
            {
                get { return m_max.Value; }
                set { m_max.Value = value; }
            }

            public override void apply(float time, ref Vector3 scl, ref Vector3 rot, ref Vector3 pos)
            {
                // Phase in [0,1) within the current cycle: time 2.5 with cycle 1 gives 0.5, and
                // with cycle 2 gives 0.25.
                float t = time / m_cycle.Value % 1.0f;
                if (m_isReverse.Value)
                {
                    t = 1.0f - t;
                }
                if (m_isHermite.Value)
                {
                    // Smoothstep easing keeps the ends at 0 and 1 but slows near them: t 0.25
                    // becomes 0.15625.
                    t = t * t * (3.0f - 2.0f * t);
                }
                // Any Axis other than X or Y selects Z.
                Vector3 axis = Axis == EXYZ.X ? Vector3.UnitX : Axis == EXYZ.Y ? Vector3.UnitY : Vector3.UnitZ;
                // With Min 0, Max 10 and t 0.5 the offset is 5 along the chosen axis.
                Vector3 value = axis * MathHelper.Lerp(Min, Max, t);
                // Offsets add to the base values rather than replace them, so a scale op on the
                // default scale of 1 yields 1 plus the offset.
                switch (SRT)
                {
                    case ETransform.Scale: scl += value; break;
                    case ETransform.Rotation: rot += value; break;
                    case ETransform.Translation: pos += value; break;
                }
            }
        }

        public Vector3Obj m_scl = new Vector3Obj(Vector3.One);
        public Vector3Obj m_rot = new Vector3Obj(Vector3.Zero);
        public Vector3Obj m_pos = new Vector3Obj(Vector3.Zero);
        public List<TransformOp> @operator = new List<TransformOp>();

        Matrix m_matrix = Matrix.Identity;
        float m_time;

        public Vector3 Scale
        {
            get { return m_scl.Value; }
            set { m_scl.Value = value; }
        }

        public Vector3 Rot
        {
            get { return m_rot.Value; }
            set { m_rot.Value = value; }
        }

        public Vector3 Position
        {
            get { return m_pos.Value; }
            set { m_pos.Value = value; }
        }

        /// <summary>
        /// The matrix of the last calc_matrix; setting it takes the matrix apart into scale,
        /// rotation and position.
        /// </summary>
        public Matrix Matrix
        {
            get { return m_matrix; }
            set
            {
                Vector3 scale, pos;
                Quaternion q;
                // The rotation is read back as Euler degrees in the same X, Y, Z order that
                // rotation_xyz builds. Clamp keeps Asin inside its domain when rounding pushes the
                // element past ±1.
                value.Decompose(out scale, out q, out pos);
                Matrix r = Matrix.CreateFromQuaternion(q);
                m_scl.Value = scale;
                m_rot.Value = new Vector3(
                    MathHelper.ToDegrees((float)Math.Atan2(r.M23, r.M33)),
                    MathHelper.ToDegrees((float)Math.Asin(MathHelper.Clamp(-r.M13, -1, 1))),
                    MathHelper.ToDegrees((float)Math.Atan2(r.M12, r.M11)));
                m_pos.Value = pos;
                // Operators are applied again here, so reading Matrix afterwards can differ from
                // the value just assigned whenever operators are present.
                calc_matrix();
            }
        }

        internal static Matrix rotation_xyz(Vector3 degrees)
        {
            // Under XNA's row-vector convention, X is applied first, then Y, then Z.
            return Matrix.CreateRotationX(MathHelper.ToRadians(degrees.X))
                * Matrix.CreateRotationY(MathHelper.ToRadians(degrees.Y))
                * Matrix.CreateRotationZ(MathHelper.ToRadians(degrees.Z));
        }

        /// <summary>
        /// Advances the time the operators run on.
        /// </summary>
        public void update(float elapsed)
        {
            m_time += elapsed;
        }

        public Matrix calc_matrix()
        {
            // Working on copies keeps the stored values free of operator offsets, so each call
            // starts again from the base values.
            Vector3 scl = m_scl.Value, rot = m_rot.Value, pos = m_pos.Value;
            foreach (TransformOp op in @operator)
            {
                op.apply(m_time, ref scl, ref rot, ref pos);
            }
            // Scale happens first, then rotation, then translation, so the scale acts in the
            // object's own axes.
            m_matrix = Matrix.CreateScale(scl) * rotation_xyz(rot) * Matrix.CreateTranslation(pos);
            return m_matrix;
        }

        public void set_identity()
        {
            m_scl.Value = Vector3.One;
            m_rot.Value = Vector3.Zero;
            m_pos.Value = Vector3.Zero;
            // Operators stay in the list, so the result is identity only when none remain.
            calc_matrix();
        }

        public void clear_operator()
        {
            @operator.Clear();
        }
    }
}
