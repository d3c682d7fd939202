/*
 * Gathers a matrix for every instance, then draws each instance as a transformed unit box in one
 * call. Matrices pile up in InstMatrix between clear_inst_matrix and DrawInstances; the count, not
 * the array length, says how many are live. The box vertices are built once, and on each draw they
 * are transformed on the CPU for every instance.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// One model drawn at many places at once, one matrix an instance: clear_inst_matrix, then
    /// `inst_matrix += matrix` per instance, then DrawInstances. The model's art is absent, so each
    /// instance is drawn as a unit box (side 1) with BasicEffect, all in one draw.
    /// </summary>
    public class InstancedModel
    {
        static readonly VertexPositionNormalTexture[] s_box = make_box();

        /// <summary>
        /// Starts with room for 256 and doubles when full, so 257 matrices grow it to 512; clearing
        /// keeps the grown array.
        /// </summary>
        public Matrix[] InstMatrix = new Matrix[256];
        public float Alpha = 1.0f;
        public Vector3 Ambient = Vector3.Zero;
        public Vector3 Diffuse = Vector3.One;
        public Vector3 Specular = Vector3.Zero;
        public float SpecularPower = 16.0f;
        public ShaderType ShaderType;
        public ShadowType ShadowType;
        public Texture2D CharTex;

        int m_instCount;
        BasicEffect m_effect;

        /// <summary>
        /// Only for `inst_matrix += matrix`, which adds an instance.
        /// </summary>
        public InstancedModel inst_matrix
        {
            // Returning this and ignoring the set lets inst_matrix += m expand to inst_matrix =
            // inst_matrix + m, which only appends.
            get { return this; }
            set { }
        }

        public static InstancedModel operator +(InstancedModel model, Matrix matrix)
        {
            if (model.m_instCount == model.InstMatrix.Length)
            {
                Array.Resize(ref model.InstMatrix, model.m_instCount * 2);
            }
            model.InstMatrix[model.m_instCount++] = matrix;
            return model;
        }

        public void clear_inst_matrix()
        {
            m_instCount = 0;
        }

        public void DrawInstances(Camera camera, bool castShadow = true)
        {
            if (m_instCount == 0)
            {
                return;
            }
            GraphicsDevice device = LaGraphic.graphics_device;
            if (m_effect == null)
            {
                // Created on the first draw that has instances and reused after that.
                m_effect = new BasicEffect(device);
                m_effect.EnableDefaultLighting();
            }
            // Every instance gets its own 36 box vertices: 10 instances give 360 vertices, drawn
            // as 120 triangles.
            VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[s_box.Length * m_instCount];
            for (int i = 0; i < m_instCount; i++)
            {
                for (int k = 0; k < s_box.Length; k++)
                {
                    VertexPositionNormalTexture v = s_box[k];
                    v.Position = Vector3.Transform(v.Position, InstMatrix[i]);
                    // The matrix may scale, so the transformed normal is normalised again for
                    // lighting.
                    v.Normal = Vector3.Normalize(Vector3.TransformNormal(v.Normal, InstMatrix[i]));
                    vertices[i * s_box.Length + k] = v;
                }
            }
            m_effect.View = camera.m_view;
            m_effect.Projection = camera.m_proj;
            m_effect.DiffuseColor = Diffuse;
            m_effect.AmbientLightColor = Ambient;
            m_effect.SpecularColor = Specular;
            m_effect.SpecularPower = SpecularPower;
            m_effect.Alpha = Alpha;
            m_effect.Texture = CharTex;
            m_effect.TextureEnabled = CharTex != null;
            device.BlendState = Alpha < 1.0f ? BlendState.NonPremultiplied : BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
            // Culling is off, so faces still show when a mirroring matrix turns their winding
            // around.
            device.RasterizerState = RasterizerState.CullNone;
            foreach (EffectPass pass in m_effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.DrawUserPrimitives(PrimitiveType.TriangleList, vertices, 0, vertices.Length / 3);
            }
        }

        static VertexPositionNormalTexture[] make_box()
        {
            List<VertexPositionNormalTexture> box = new List<VertexPositionNormalTexture>();
            Vector2[] uv = { Vector2.Zero, Vector2.UnitX, Vector2.One, Vector2.UnitY };
            foreach (Vector3 n in new[] { Vector3.Right, Vector3.Left, Vector3.Up, Vector3.Down, Vector3.Backward, Vector3.Forward })
            {
                // u is n with its components rotated, an axis at right angles to n, and w = n × u
                // is the third axis: for Right, u is (0,0,1) and w is (0,-1,0).
                Vector3 u = new Vector3(n.Y, n.Z, n.X);
                Vector3 w = Vector3.Cross(n, u);
                // The corners n ± u ± w, halved when added, span one face of a box from -0.5 to
                // 0.5. Indices 0,1,2 and 0,2,3 make the face two triangles, six vertices a face
                // and 36 in all.
                Vector3[] corner = { n + u + w, n - u + w, n - u - w, n + u - w };
                foreach (int k in new[] { 0, 1, 2, 0, 2, 3 })
                {
                    box.Add(new VertexPositionNormalTexture(corner[k] * 0.5f, n, uv[k]));
                }
            }
            return box.ToArray();
        }
    }
}
