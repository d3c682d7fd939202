using Microsoft.Xna.Framework;
using LaSys.Device;

namespace LaSys
{
    /// <summary>
    /// The editor's actor camera: it looks at the golf ball (the point set by
    /// set_golfball_pos), from a distance kept between its least and most; with cam_operation
    /// the right mouse button turns it around the ball. A pan moves PanOfs, which the scene adds
    /// to the ball.
    /// </summary>
    public class PlayerOfsCamera : InterpCamera
    {
        float m_minDist;
        float m_maxDist;
        float m_dist;
        Vector3 m_golfball;
        public float HeightOfs;
        public Vector3 PanOfs;
        public bool cam_operation = true;

        public PlayerOfsCamera(float minDist, float maxDist, float dist, float fov)
        {
            m_minDist = minDist;
            m_maxDist = maxDist;
            m_dist = dist;
            Fov = fov;
        }

        public void init_pos()
        {
            m_pos = m_int + Vector3.Backward * m_dist;
        }

        /// <summary>
        /// Without interp the camera is moved there at once; with it operate takes it there.
        /// </summary>
        public void set_golfball_pos(Vector3 pos, bool interp)
        {
            m_golfball = pos;
            if (!interp)
            {
                m_pos += pos - m_int;
                m_int = pos;
            }
        }

        public void operate(float elapsed)
        {
            if (cam_operation && MouseControl.Instance.is_hold(MouseControl.EButton.Right))
            {
                int dx, dy;
                MouseControl.Instance.get_move_sum(out dx, out dy);
                operate_orbit(dx, dy);
            }
            Vector3 ofs = m_pos - m_int;
            float len = ofs.Length();
            ofs *= MathHelper.Clamp(len, m_minDist, m_maxDist) / len;
            move_to(m_golfball, m_golfball + ofs, elapsed);
        }

        public override void operate_pan(int dx, int dy)
        {
            Vector3 prev = m_int;
            base.operate_pan(dx, dy);
            PanOfs += m_int - prev;
        }
    }
}
