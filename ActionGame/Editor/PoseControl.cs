/*
 * An editor tool that lets the user pose seven skeleton bones by dragging screen icons. Each
 * frame, update_pose_control reads the mouse for every icon. A left press starts a drag, holding
 * moves the icon, release ends the drag, and a right click unpins the bone. draw_pose_control
 * projects each bone to the screen. For a dragged icon it turns the icon position back into a
 * world target, marks the bone as moved and, with Left Shift held, mirrors the target onto the
 * partner bone. update_skeleton then writes each dragged or moved target into the skeleton as a
 * local position.
 */
using LaSys;
using LaSys.Device;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ActionGame.Editor
{
    public class PoseControl
    {
        /// <summary>
        /// Mirror partner for each EMoveBone index: the R and L pairs swap, and TKubi, TMune and
        /// THara map to themselves.
        /// </summary>
        private EMoveBone[] m_symBone = {
            EMoveBone.TTeL,EMoveBone.TTeR,EMoveBone.TKubi,EMoveBone.TAsiL,EMoveBone.TAsiR,EMoveBone.TMune,EMoveBone.THara};

        public enum EMoveBone
        {
            TTeR=0,
            TTeL,
            TKubi,
            TAsiR,
            TAsiL,
            TMune,
            THara,
            Max
        };

        public struct SMoveBone
        {
            public int m_skelID;
            public bool m_move;
            public bool m_drag;
            public Vector3 m_movePos;
            public Sprite m_icon;
        };
        public LaSkeleton m_skel;

        public SMoveBone[] m_moveBone;

        public PoseControl(LaSkeleton skel)
        {
            m_skel = skel;
            m_moveBone = new SMoveBone[(int)EMoveBone.Max];

            for (int i = 0; i < (int)EMoveBone.Max;++i )
            {
                m_moveBone[i].m_icon = new Sprite("PoseControl");
                m_moveBone[i].m_icon.set_scale(4, 4);
            }


            // Fixed skeleton indices for each icon; the pose only works on skeletons whose bones
            // sit at these indices.
            m_moveBone[(int)EMoveBone.THara].m_skelID = 3;
            m_moveBone[(int)EMoveBone.TMune].m_skelID = 4;
            m_moveBone[(int)EMoveBone.TKubi].m_skelID = 7;
            m_moveBone[(int)EMoveBone.TTeL].m_skelID = 5;
            m_moveBone[(int)EMoveBone.TTeR].m_skelID = 6;
            m_moveBone[(int)EMoveBone.TAsiL].m_skelID = 2;
            m_moveBone[(int)EMoveBone.TAsiR].m_skelID = 1;
        
        }

        /// <summary>
        /// Takes the bone by ref because SMoveBone is a struct and its drag and move state must
        /// persist in the array. It returns true when the mouse acted on this icon.
        /// </summary>
        public bool update_bone( ref SMoveBone moveBone )
        {
            bool ret = false;
            MouseControl mCont = MouseControl.Instance;
            

            Sprite icon = moveBone.m_icon;
            
            int mx , my;
            mCont.get_mouse_screen_pos(out mx, out my);

            if (mCont.is_press(MouseControl.EButton.LEFT))
            {
                if (icon.is_on( mx, my ))
                {
                    moveBone.m_drag = true;
                    mCont.drag = true;
                    ret = true;
                }
            } else if (mCont.is_hold(MouseControl.EButton.LEFT))
            {
                if (moveBone.m_drag)
                {
                    icon.set_pos(mx, my);
                    ret = true;
                }
            } else if (mCont.is_release(MouseControl.EButton.LEFT))
            {
                moveBone.m_drag = false;
                mCont.drag = false;
            }


            // While a bone is neither dragged nor pinned, its target follows the bone's current
            // global position, scaled by CharScaling.
            if ( !moveBone.m_drag && !moveBone.m_move )
            {
                Vector3 skelpos = new Vector3();
                m_skel.get_global_pos(moveBone.m_skelID, ref skelpos);
                moveBone.m_movePos = Vector3.Transform( skelpos , m_skel.CharScaling );
            }

            // A right click on the icon unpins the bone, so it goes back to following the
            // skeleton.
            if (mCont.is_press(MouseControl.EButton.RIGHT))
            {
                if (icon.is_on(mx,my))
                {
                    moveBone.m_move = false;
                    ret = true;
                }
            }

            return ret;
        }

        public bool update_pose_control()
        {
            bool ret = false;
            for (int i = 0; i < (int)EMoveBone.Max; ++i)
            {
                if (update_bone(ref m_moveBone[i]))
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Each target is brought into the frame of bone 0 scaled by CharScaling by applying the
        /// inverse of that matrix, and is then written as the bone's local position.
        /// </summary>
        public void update_skeleton()
        {
            for ( int i=0 ; i<(int)EMoveBone.Max ; ++i )
            {
                if ( m_moveBone[i].m_drag || m_moveBone[i].m_move )
                {
                    Matrix mat = m_skel.get_global_matrix(0) * m_skel.CharScaling;
                    Matrix mat2 = Matrix.Invert( mat );

                    Vector3 t = m_moveBone[i].m_movePos;
                    Vector3.Transform(ref t, ref mat2, out t );
                    
                    m_skel.set_local_pos(m_moveBone[i].m_skelID, ref t);
                }
            }
        }

        public void draw_pose_icon(ref SMoveBone moveBone, ref Camera cam, ref SpriteBatch batch , float width , float height , int bone )
        {
            Vector3 skel = new Vector3();
            m_skel.get_global_pos(moveBone.m_skelID, ref skel);
            Vector3 pos = Vector3.Transform(skel, m_skel.CharScaling);

            Sprite icon = moveBone.m_icon;

            // Visibility is taken from the bone's projected position before any drag changes pos.
            bool isVisible = Vector3Util.conv3Dto2Dvis(ref pos, cam, 1.0f, 1.0f);

            if (moveBone.m_drag )
            {
                // Converts icon pixels to -1..1 with Y flipped; for example, posx 960 on a
                // 1280-wide buffer gives 0.5.
                pos.X = (icon.posx / (float)width) * 2 - 1;
                pos.Y = -((icon.posy / (float)height) * 2 - 1);


                // Only X and Y were replaced, so the unprojection keeps the Z left by the
                // projection above.
                Vector3Util.conv2Dto3Dvis(ref pos, cam);

                moveBone.m_move = true;
                moveBone.m_movePos = pos;

                // With Left Shift held, the partner bone receives a mirrored copy of the target
                // and is pinned too.
                if (KeyboardControl.is_hold( Microsoft.Xna.Framework.Input.Keys.LeftShift ))
                {
                    Matrix charscale = m_skel.CharScaling;
                    Matrix charnormal = Matrix.Invert( charscale );


                    Vector3 pos2 = pos;
                    //  ルートからの座標に変換
                    Vector3.Transform(ref pos2, ref charnormal, out pos2);
                    //  反転させる
                    if (m_symBone[bone] != (EMoveBone)bone)
                    {
                        // In character space the mirror is an X negation, so 0.3 becomes -0.3.
                        // Self-mapped bones instead get X set to 0, which keeps them on the centre
                        // plane.
                        pos2.X = -pos2.X;
                    }
                    else
                    {
                        pos2.X = 0.0f;
                    }

                    Vector3.Transform(ref pos2 , ref charscale, out pos2);

                    m_moveBone[(int)m_symBone[bone]].m_move = true;
                    m_moveBone[(int)m_symBone[bone]].m_movePos = pos2;
                }

                icon.set_color(1, 0, 0, 1);

            }
            else
            {
                icon.set_pos((pos.X + 1) * width * 0.5f, (-pos.Y + 1) * height * 0.5f);
            }

            if (moveBone.m_move )
            {
                 icon.set_color(1, 0, 0, 1);
            }
            else
            {
                icon.set_color(1, 1, 1, 1);   
            }
            
            // The icon is drawn only when the bone projected as visible, even while it is being
            // dragged.
            if ( isVisible )
                icon.draw(ref batch);
        }

        public void draw_pose_control(GraphicsDeviceManager gDevice, SpriteBatch batch, ref Camera cam )
        {
            float width = gDevice.PreferredBackBufferWidth;
            float height = gDevice.PreferredBackBufferHeight;

            //  2D表示
            for ( int i=0 ; i<(int)EMoveBone.Max ; ++i )
            {

                draw_pose_icon(ref m_moveBone[i], ref cam, ref batch , width , height , i);
            }
        }

    }

}
