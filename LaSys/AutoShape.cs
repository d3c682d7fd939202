/*
 * Drives wave units from the motion of the skeleton node named by reference. doit, called each
 * step with seconds elapsed, takes the node's velocity from its last position plus GravityAccel
 * and sums its positive parts along each wave's directions. When that excitation beats the
 * decaying weight, the wave restarts at the new weight with phase 0. The parameters are FloatObj
 * values, so create_interface can offer them for editing within ranges. skeleton and reference
 * must be set before doit runs.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using static LaSys.WindowSys;

namespace LaSys
{
    /// <summary>
    /// Waves that the movement of a skeleton node sets off, for shapes such as hair to follow. A wave
    /// starts when the node moves along the directions it listens to, turns at Spring cycles a
    /// second and dies away over AttenuationTime milliseconds.
    /// </summary>
    public class AutoShape
    {
        public class WaveUnit
        {
            /// <summary>
            /// The direction bits set through the direction property.
            /// </summary>
            public int m_nDirection;
            /// <summary>
            /// Phase in radians, growing by 2π × Spring per second.
            /// </summary>
            public float m_shapeCircle;
            /// <summary>
            /// Current strength, between 0 and 1.
            /// </summary>
            public float m_shapeWeight;
        }

        FloatObj m_spring = new FloatObj(1);
        FloatObj m_infl = new FloatObj(1);
        FloatObj m_airResistance = new FloatObj(0);
        FloatObj m_attenuationTime = new FloatObj(500);
        FloatObj m_maxSpeed = new FloatObj(1);
        FloatObj m_maxModify = new FloatObj(1);
        List<WaveUnit> m_waveUnits = new List<WaveUnit>();
        Vector3 m_prevPos;
        /// <summary>
        /// On the first doit there is no previous position, so the velocity is GravityAccel alone.
        /// </summary>
        bool m_hasPrev;
        public Skeleton skeleton;
        public string reference;
        public Vector3 GravityAccel;

        public float Spring { get { return m_spring.Value; } set { m_spring.Value = value; } }
        public float Infl { get { return m_infl.Value; } set { m_infl.Value = value; } }
        public float AirResistance { get { return m_airResistance.Value; } set { m_airResistance.Value = value; } }
        public float AttenuationTime { get { return m_attenuationTime.Value; } set { m_attenuationTime.Value = value; } }
        public float MaxSpeed { get { return m_maxSpeed.Value; } set { m_maxSpeed.Value = value; } }
        public float MaxModify { get { return m_maxModify.Value; } set { m_maxModify.Value = value; } }

        public List<WaveUnit> WaveUnits
        {
            get { return m_waveUnits; }
        }

        /// <summary>
        /// The directions one wave listens to, as flags: "+X" 1, "-X" 2, "+Y" 4, "-Y" 8, "+Z" 16,
        /// "-Z" 32, and "c" 64 for a wave that drives a shape. Other characters are not read.
        /// </summary>
        public string direction
        {
            set
            {
                var wave = new WaveUnit();
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] == 'c') wave.m_nDirection |= 64;
                    // The next character's axis: X is 0, Y is 1, Z is 2, and anything else is -1.
                    int axis = i + 1 < value.Length ? "XYZ".IndexOf(value[i + 1]) : -1;
                    if ((value[i] == '+' || value[i] == '-') && axis >= 0)
                    {
                        // The bit is axis × 2 plus 1 for minus; "-Y" gives 1 × 2 + 1 = 3, the flag
                        // 8.
                        wave.m_nDirection |= 1 << (axis * 2 + (value[i] == '-' ? 1 : 0));
                    }
                }
                // Each assignment replaces the list with this single wave.
                m_waveUnits.Clear();
                m_waveUnits.Add(wave);
            }
        }

        public void create_interface(Window parent)
        {
            Window win = parent.add_window("AutoShape");
            win.add_value("Spring", m_spring, 0, 10);
            win.add_value("Infl", m_infl, 0, 10);
            win.add_value("AirResistance", m_airResistance, 0, 1);
            win.add_value("AttenuationTime", m_attenuationTime, 0, 5000);
            win.add_value("MaxSpeed", m_maxSpeed, 0, 10);
            win.add_value("MaxModify", m_maxModify, 0, 5);
        }

        public void doit(float elapsed)
        {
            // A zero or negative step is skipped, which avoids dividing by it.
            if (elapsed <= 0) return;
            Vector3 pos = Vector3.Zero;
            skeleton.get_global_pos(skeleton.get_node_id(reference), ref pos);
            // Velocity in units per second, plus GravityAccel.
            Vector3 vel = m_hasPrev ? (pos - m_prevPos) / elapsed + GravityAccel : GravityAccel;
            m_prevPos = pos;
            m_hasPrev = true;
            // Decay per step. With elapsed 0.016 and AttenuationTime 500, exp(-0.032) ≈ 0.969
            // before air damping; AttenuationTime is floored at 1 ms.
            float decay = (float)Math.Exp(-elapsed * 1000 / Math.Max(AttenuationTime, 1)) * Math.Max(0, 1 - AirResistance * elapsed);
            // The entries line up with the bits: index i is flag 1 << i.
            float[] axis = { vel.X, -vel.X, vel.Y, -vel.Y, vel.Z, -vel.Z };
            foreach (var wave in m_waveUnits)
            {
                float speed = 0;
                for (int i = 0; i < 6; i++)
                {
                    // Only the positive parts along listened directions count. With flags 1 | 8
                    // and a velocity of (3, 2, 0), +X gives 3 and -Y gives max(0, -2) = 0, so the
                    // speed is 3.
                    if ((wave.m_nDirection & (1 << i)) != 0) speed += Math.Max(0, axis[i]);
                }
                // With MaxSpeed 1 and Infl 1, a speed of 3 gives min(1, 3) = 1; the 1e-4 floor
                // avoids dividing by zero.
                float excite = Math.Min(1, speed / Math.Max(MaxSpeed, 1e-4f) * Infl);
                wave.m_shapeWeight *= decay;
                wave.m_shapeCircle += elapsed * Spring * MathHelper.TwoPi;
                // Only a stronger excitation restarts the wave; a weaker one leaves it fading.
                if (excite > wave.m_shapeWeight)
                {
                    wave.m_shapeWeight = excite;
                    wave.m_shapeCircle = 0;
                }
            }
        }
    }
}
