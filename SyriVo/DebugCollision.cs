/*
 * Draws collision spheres as translucent red instances when Visibility is set, as a debug overlay.
 * For each visible actor, draw collects the spheres of its "yarare" group. It also collects the
 * group named by each AttackFrameEvent whose check passes on the actor's current frame. Every
 * sphere becomes one instance matrix on a single shared model, and all are drawn in one call with
 * the active camera. init must run before draw so the model is loaded and coloured. The number
 * drawn is capped by the model's instance array length.
 */
using LaSys;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ActionGame;

namespace SyriVo
{
    /// -------------------------------------------
    /// 当たり判定デバッグ用クラス
    /// -------------------------------------------
    public class DebugCollision
    {
        /// <summary>
        /// A single model shared by all spheres; each sphere adds one instance matrix.
        /// </summary>
        private InstancedModel m_sphereInst;
        public bool Visibility;


        /// -------------------------------------------
        /// 初期化
        /// -------------------------------------------
        public void init()
        {
            m_sphereInst = LaGraphic.ContentManager.Load<InstancedModel>("sphere");

            m_sphereInst.ShadowType = ShadowType.None;
            m_sphereInst.ShaderType = ShaderType.SimpleShader;

            // Red diffuse and ambient at 0.3 alpha, so overlapping spheres and the actors behind
            // them stay visible.
            m_sphereInst.Diffuse = new Vector3(1.0f, 0.0f, 0.0f);
            m_sphereInst.Ambient = new Vector3(1.0f, 0.0f, 0.0f);
            m_sphereInst.Alpha = 0.3f;
        }



        /// -------------------------------------------
        /// コリジョングループの描画
        /// -------------------------------------------
        private void draw_group(ColiGroup group, ActorCollision actorColi, ref int numMatrix)
        {
            // index is the position of each collider in actorColi.m_coli. A collider is drawn when
            // that position appears in group.m_index.
            int index = 0;

            foreach (ColiBase coli in actorColi.m_coli)
            {
                bool find = false;
                foreach (int findIndex in group.m_index)
                {
                    if (index == findIndex)
                    {
                        find = true;
                        break;
                    }
                }

                if (find)
                {
                    ColiSphere coliSphere = coli as ColiSphere;
                    // Only ColiSphere colliders are drawn. Once numMatrix reaches zero, further
                    // spheres are dropped without notice.
                    if (coliSphere != null && numMatrix > 0)
                    {
                        Matrix mat = Matrix.Identity;
                        // The matrix places the sphere at its current position and scales it
                        // uniformly by its radius.
                        mat.Translation = coliSphere.CurrentPos;
                        MatrixUtil.set_scale(ref mat, coliSphere.Radius);

                        m_sphereInst.inst_matrix += mat;
                        numMatrix--;
                    }
                }
                index++;
            }
        }


        /// -------------------------------------------
        /// 描画
        /// -------------------------------------------
        public void draw()
        {
            if (!Visibility)
            {
                return;
            }

            // Instances are cleared every frame. The budget is the length of the instance array.
            m_sphereInst.clear_inst_matrix();
            int numMatrix = m_sphereInst.InstMatrix.Length;


            foreach (Actor actor in Application.Scene.Actors)
            {
                if (actor.Visibility)
                {
                    // やられ当たり判定
                    ColiGroup yarareGroup = actor.Collision.find_group("yarare");
                    if (yarareGroup != null)
                    {
                        draw_group(yarareGroup, actor.Collision, ref numMatrix);
                    }

                    // 攻撃当たり判定
                    foreach (FrameEvent frame in actor.ActiveAction.FrameEvents)
                    {
                        AttackFrameEvent attackFrame = frame as AttackFrameEvent;
                        // Attack spheres appear only on frames where the event's check passes for
                        // the actor's current frame.
                        if (attackFrame != null && attackFrame.check(actor.Frame))
                        {
                            ColiGroup attackGroup = actor.Collision.find_group(attackFrame.AttackGroup);
                            if (attackGroup != null)
                            {
                                draw_group(attackGroup, actor.Collision, ref numMatrix);
                            }
                        }
                    }
                }
            }

            // One draw call covers the spheres of every actor collected above.
            m_sphereInst.DrawInstances(Application.Scene.ActiveCamera, false);
        }
    }
}
