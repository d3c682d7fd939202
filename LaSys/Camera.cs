using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// A look-at camera: from m_pos toward m_int, with a perspective (m_fov degrees) or parallel
    /// (m_orthoW x m_orthoH) projection. calc_matrix makes m_view and m_proj from them.
    /// </summary>
    public class Camera
    {
        public enum ProjType
        {
            perspective,
            ortho,
            Parallel = ortho,
        }

        public string Name;
        public ProjType Type = ProjType.perspective;
        public Vector3 m_pos = new Vector3(0, 0, 50);
        public Vector3 m_int = Vector3.Zero;
        public Vector3 m_up = Vector3.Up;
        public FloatObj m_fov = new FloatObj(45);
        public FloatObj m_orthoW = new FloatObj(64);
        public FloatObj m_orthoH = new FloatObj(36);
        public float m_near = 1;
        public float m_far = 3000;
        public Matrix m_view = Matrix.Identity;
        public Matrix m_proj = Matrix.Identity;
        public float Aspect = 16.0f / 9.0f;

        public GraphicsDevice aspect { set { Aspect = value.Viewport.AspectRatio; } }
        public float Fov { get { return m_fov.Value; } set { m_fov.Value = value; } }
        public float OrthoW { get { return m_orthoW.Value; } set { m_orthoW.Value = value; } }
        public float OrthoH { get { return m_orthoH.Value; } set { m_orthoH.Value = value; } }
        public Vector3 Position { get { return m_pos; } }
        public Vector3 Interest { get { return m_int; } }
        public Vector3 Up { get { return Matrix.Invert(m_view).Up; } }
        public Vector3 Right { get { return Matrix.Invert(m_view).Right; } }
        public Matrix View { get { return m_view; } }
        public Matrix Projection { get { return m_proj; } }
        public BoundingFrustum BoundingFrustum { get { return new BoundingFrustum(m_view * m_proj); } }

        public void calc_matrix()
        {
            m_view = Matrix.CreateLookAt(m_pos, m_int, m_up);
            m_proj = Type == ProjType.perspective
                ? Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(Fov), Aspect, m_near, m_far)
                : Matrix.CreateOrthographic(OrthoW, OrthoH, m_near, m_far);
        }

        /// <summary>
        /// Moves the camera and what it looks at across the view, with a mouse drag in pixels.
        /// </summary>
        public virtual void operate_pan(int dx, int dy)
        {
            Vector3 move = (Up * dy - Right * dx) * (m_int - m_pos).Length() * 0.002f;
            m_pos += move;
            m_int += move;
        }

        /// <summary>
        /// Turns the camera around what it looks at, half a degree a pixel.
        /// </summary>
        public void operate_orbit(int dx, int dy)
        {
            Matrix turn = Matrix.CreateFromAxisAngle(Right, MathHelper.ToRadians(-dy * 0.5f))
                * Matrix.CreateRotationY(MathHelper.ToRadians(-dx * 0.5f));
            m_pos = m_int + Vector3.Transform(m_pos - m_int, turn);
        }

        /// <summary>
        /// Moves the camera away from what it looks at (toward it when negative).
        /// </summary>
        public void operate_dolly(float len)
        {
            Vector3 ofs = m_pos - m_int;
            float cur = ofs.Length();
            m_pos = m_int + ofs * (Math.Max(cur + len, 0.1f) / cur);
        }

        /// <summary>
        /// Narrows (zoomIn) or widens the field of view, by elapsed a second.
        /// </summary>
        public void operate_zoom(float elapsed, bool zoomIn)
        {
            Fov = MathHelper.Clamp(Fov * (zoomIn ? 1 - elapsed : 1 + elapsed), 1, 179);
        }

        /// <summary>
        /// How far interest must move so that a view dist away stays inside box across X and
        /// Y; a box smaller than the view is centred. Nothing moves while the box is empty.
        /// </summary>
        protected Vector3 keep_in_box(BoundingBox box, Vector3 interest, float dist)
        {
            if (box.Max.X <= box.Min.X)
            {
                return Vector3.Zero;
            }
            float halfH = dist * (float)Math.Tan(MathHelper.ToRadians(Fov) * 0.5f);
            return new Vector3(keep_in(interest.X, box.Min.X, box.Max.X, halfH * Aspect),
                keep_in(interest.Y, box.Min.Y, box.Max.Y, halfH), 0);
        }

        static float keep_in(float v, float min, float max, float half)
        {
            return (min + half > max - half ? (min + max) * 0.5f : MathHelper.Clamp(v, min + half, max - half)) - v;
        }
    }
}
