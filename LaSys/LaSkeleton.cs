using System;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A character skeleton sized by bone lengths. Nodes 1 to 7 are the controllers motions
    /// place (feet, belly, chest, hands, neck); the bones hang from them. A change-body
    /// skeleton of standard size can take the motion first, to be carried over scaled.
    /// </summary>
    public class LaSkeleton : Skeleton
    {
        /// <summary>
        /// Node ids of the bones of LaSkeletonBrush(10, 5, 5, 5, 5).
        /// </summary>
        public enum SKELETON_INDEX
        {
            _544_kosi = 8,
            _544_haraR = 9,
            _544_momo_R = 14,
            _544_suneR = 19,
            _544_tumaR = 20,
            _544_sebone = 21,
            _544_kataR = 31,
            _544_kubi = 36,
            _544_kao = 37,
            _544_udeR = 38,
            _544_teR = 43,
            _544_kataL = 44,
            _544_udeL = 49,
            _544_teL = 54,
            _544_haraL = 55,
            _544_momo_L = 60,
            _544_suneL = 65,
            _544_tumaL = 66,
        }

        // In the order of the bone length window: kosi, mune, kubi, kao, sako, sako offset xyz,
        // upper arm, forearm, hand, (11), mata, mata offset xyz, thigh, shin, (18-20), heel, toe,
        // hat offset.
        static readonly float[] s_defaultBoneLen =
        {
            2.2f, 4.0f, 1.3f, 2.0f, 1.4f, 0, 0, 0, 2.4f, 2.4f, 1.0f, 0,
            0.9f, 0, 0, 0, 2.2f, 2.2f, 0, 0, 0, 1.3f, 0.77f, 0,
        };

        protected FloatObj[] m_boneLen = new FloatObj[s_defaultBoneLen.Length];
        public FloatObj m_ratioMagarikiri = new FloatObj();
        public LaSkeleton change_body;

        public bool ChangeBodyEnable { get; set; } = true;
        public bool NobikiriX { get; set; } = true;

        public LaSkeleton()
        {
            for (int i = 0; i < m_boneLen.Length; i++)
            {
                m_boneLen[i] = new FloatObj();
            }
        }

        public FloatObj[] BoneLen
        {
            get { return m_boneLen; }
        }

        protected void set_default_bone_len()
        {
            for (int i = 0; i < m_boneLen.Length; i++)
            {
                m_boneLen[i].Value = s_defaultBoneLen[i];
            }
        }

        public void apply_default_bone_info()
        {
            set_default_bone_len();
            set_all_bone_length();
        }

        /// <summary>
        /// Moves the rest pose to the current bone lengths.
        /// </summary>
        public virtual void set_all_bone_length()
        {
        }

        public void set_local_pos(int id, ref Vector3 pos)
        {
            m_skeletonNode[id].m_matLocal.Translation = pos;
        }

        float leg_length()
        {
            return m_boneLen[16].Value + m_boneLen[17].Value + m_boneLen[21].Value;
        }

        public override float apply_change_body_motion_move()
        {
            if (ChangeBodyEnable && change_body != null)
            {
                return leg_length() / change_body.leg_length();
            }
            return 1.0f;
        }

        /// <summary>
        /// Takes the change body's pose: bones keep their own lengths and take its rotations;
        /// the root and the controllers take its positions, scaled by the leg length ratio.
        /// </summary>
        public override void apply_change_body_motion()
        {
            if (change_body == null)
            {
                return;
            }
            float ratio = apply_change_body_motion_move();
            int num = Math.Min(m_skeletonNode.Count, change_body.m_skeletonNode.Count);
            for (int i = 0; i < num; i++)
            {
                SkeletonNode node = m_skeletonNode[i];
                Matrix mat = change_body.m_skeletonNode[i].m_matLocal;
                if (node.Parent == null || node.Parent.Parent == null)
                {
                    mat.Translation *= ratio;
                }
                else
                {
                    mat.Translation = node.m_matDefault.Translation;
                }
                node.m_matLocal = mat;
            }
        }
    }
}
