global using LaSys.ModelEffect;
global using ModelEffect = LaSys.ModelEffect;

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LaSys.ModelEffect
{
    /// <summary>
    /// A model effect: each AddParticle sets off m_pieceNum pieces of a model that fly out, fall,
    /// spin and scale over their life, then vanish. The pieces are drawn as instances of
    /// m_context. (The global usings let the files that import only LaSys name these types.)
    /// </summary>
    public class ModelEffectNode
    {
        struct SPiece
        {
            public Vector3 m_position;
            public Vector3 m_velocity;
            public Vector3 m_axis;
            public float m_age;
        }

        public InstancedModel m_context;

        protected int m_pieceNum = 1;
        /// <summary>
        /// The most a piece flies out at, per second.
        /// </summary>
        protected float m_speed;
        protected Vector3 m_gravity;
        /// <summary>
        /// Seconds.
        /// </summary>
        protected float m_life = 1.0f;
        protected float m_startScale = 1.0f;
        protected float m_endScale = 1.0f;
        /// <summary>
        /// Radians a second.
        /// </summary>
        protected float m_spin;

        List<SPiece> m_pieces = new List<SPiece>();
        Camera m_camera;

        public void Initialize()
        {
            m_pieces.Clear();
        }

        /// <summary>
        /// The effect is the model's own, so there is none to load.
        /// </summary>
        public void LoadParticleEffect()
        {
        }

        /// <summary>
        /// The pieces' model art is absent: a placeholder of this effect's own, whose instances it
        /// sets each draw.
        /// </summary>
        public void LoadContent()
        {
            m_context = new InstancedModel();
        }

        public void SetCamera(Camera camera)
        {
            m_camera = camera;
        }

        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            Random random = LaGraphic.random;
            for (int i = 0; i < m_pieceNum; i++)
            {
                Vector3 dir = new Vector3((float)random.NextDouble() - 0.5f, (float)random.NextDouble(), (float)random.NextDouble() - 0.5f);
                SPiece piece = new SPiece();
                piece.m_position = position;
                piece.m_velocity = velocity + dir * m_speed;
                piece.m_axis = dir == Vector3.Zero ? Vector3.Up : Vector3.Normalize(dir);
                m_pieces.Add(piece);
            }
        }

        public void Clear()
        {
            m_pieces.Clear();
        }

        public void ClearSphere(Vector3 center, float radius)
        {
            m_pieces.RemoveAll(piece => Vector3.Distance(piece.m_position, center) <= radius);
        }

        public void Update(float elapsed)
        {
            for (int i = 0; i < m_pieces.Count; i++)
            {
                SPiece piece = m_pieces[i];
                piece.m_velocity += m_gravity * elapsed;
                piece.m_position += piece.m_velocity * elapsed;
                piece.m_age += elapsed;
                m_pieces[i] = piece;
            }
            m_pieces.RemoveAll(piece => piece.m_age >= m_life);
        }

        public void Draw(float elapsed)
        {
            m_context.clear_inst_matrix();
            foreach (SPiece piece in m_pieces)
            {
                float scale = MathHelper.Lerp(m_startScale, m_endScale, piece.m_age / m_life);
                m_context.inst_matrix += Matrix.CreateScale(scale)
                                       * Matrix.CreateFromAxisAngle(piece.m_axis, m_spin * piece.m_age)
                                       * Matrix.CreateTranslation(piece.m_position);
            }
            m_context.DrawInstances(m_camera, false);
        }
    }
}
