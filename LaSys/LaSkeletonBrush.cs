/*
 * Builds the character skeleton from the bone lengths in m_boneLen and the bone counts given at
 * construction, and computes its global matrices each frame. layout walks the body in a fixed
 * order through add, which creates nodes on the first pass and only resets rest translations on
 * later passes, so node ids never change when lengths are edited. The node list falls into three
 * ranges: core bones below m_coreCount, offset nodes below m_layoutCount, and nodes added
 * afterwards by others. calc_skeleton updates these ranges in that order.
 */
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// The character skeleton: root, the seven controllers, then the bones in the order the
    /// game's fixed ids expect (kosi 8, right leg, spine, right upper arm, kubi 36, kao 37,
    /// right forearm, te_r 43, left arm, te_l 54, left leg), then an offset node "sk_" under
    /// each bone and "sk_sebo_g" under the waist. Limbs are chains of the given numbers of
    /// bones; the rest pose stands with arms out, facing -Z.
    /// </summary>
    public class LaSkeletonBrush : LaSkeleton
    {
        int m_seboneNum, m_jowanNum, m_zenwanNum, m_momoNum, m_hizaNum;
        /// <summary>
        /// m_cursor is the index the next add fills; m_coreCount and m_layoutCount mark where the
        /// offset nodes and the later nodes begin.
        /// </summary>
        int m_coreCount, m_layoutCount, m_cursor;

        // Bending and stretching of the limb skin, edited and saved with the avatar.
        public FloatObj m_udeNobikiriParam = new FloatObj();
        public FloatObj m_jowanMagariParam = new FloatObj();
        public FloatObj m_zenwanMagariParam = new FloatObj();
        public FloatObj m_udeNobikiriVParam = new FloatObj();
        public FloatObj m_udeMagariVParam = new FloatObj();
        public FloatObj m_hizaNobikiriParam = new FloatObj();
        public FloatObj m_momoMagariParam = new FloatObj();
        public FloatObj m_hizaMagariParam = new FloatObj();
        public FloatObj m_hizaNobikiriVParam = new FloatObj();
        public FloatObj m_hizaMagariVParam = new FloatObj();
        public Vector3Obj m_jowanMagariScale = new Vector3Obj(Vector3.Zero);
        public Vector3Obj m_zenwanMagariScale = new Vector3Obj(Vector3.Zero);
        public Vector3Obj m_udeMagariVScale = new Vector3Obj(Vector3.Zero);
        public Vector3Obj m_momoMagariScale = new Vector3Obj(Vector3.Zero);
        public Vector3Obj m_hizaMagariScale = new Vector3Obj(Vector3.Zero);
        public Vector3Obj m_hizaMagariVScale = new Vector3Obj(Vector3.Zero);

        public LaSkeletonBrush(int seboneNum, int jowanBoneNum, int zenwanBoneNum, int momoBoneNum, int hizaBoneNum)
        {
            m_seboneNum = seboneNum;
            m_jowanNum = jowanBoneNum;
            m_zenwanNum = zenwanBoneNum;
            m_momoNum = momoBoneNum;
            m_hizaNum = hizaBoneNum;
        }

        public virtual void init_skeleton()
        {
            set_default_bone_len();
            // Emptying the list makes the following layout create every node afresh instead of
            // moving the old ones.
            m_skeletonNode.Clear();
            layout();
        }

        public override void set_all_bone_length()
        {
            layout();
        }

        public void set_bone_length(int id, float length)
        {
            // Only the node's stored length changes; rest positions come from m_boneLen, and they
            // move only through set_all_bone_length.
            m_skeletonNode[id].m_boneLength = length;
        }

        /// <summary>
        /// A skeleton of standard size for motions to be played on first.
        /// </summary>
        public void make_change_body()
        {
            // It has the same bone counts, but init_skeleton gives it default lengths.
            LaSkeletonBrush body = new LaSkeletonBrush(m_seboneNum, m_jowanNum, m_zenwanNum, m_momoNum, m_hizaNum);
            body.init_skeleton();
            change_body = body;
        }

        public void init_motion_set()
        {
            // The pose is computed at zero elapsed time before set_first_matrix is called.
            calc_skeleton(0);
            set_first_matrix();
        }

        public override void calc_skeleton(float elapsed)
        {
            calc_skeleton_core(elapsed);
            calc_offset_node();
            calc_child_node(elapsed);
        }

        public void calc_skeleton_core(float elapsed)
        {
            calc_char_scaling_matrix();
            // Every node's parent was added before it and so has a lower index, which means index
            // order computes each parent's global matrix before its children's.
            for (int i = 0; i < m_coreCount; i++)
            {
                m_skeletonNode[i].calc_global();
            }
        }

        public void calc_offset_node()
        {
            for (int i = m_coreCount; i < m_layoutCount; i++)
            {
                m_skeletonNode[i].calc_global();
            }
        }

        /// <summary>
        /// Nodes added after the layout follow their parents; those without one are set by the
        /// owner.
        /// </summary>
        public void calc_child_node(float elapsed)
        {
            for (int i = m_layoutCount; i < m_skeletonNode.Count; i++)
            {
                if (m_skeletonNode[i].Parent != null)
                {
                    m_skeletonNode[i].calc_global();
                }
            }
        }

        float len(int i)
        {
            return m_boneLen[i].Value;
        }

        // Creates the next node on the first layout, and on later ones moves its rest pose.
        int add(SkeletonNode node, int parent, Vector3 pos)
        {
            if (m_cursor == m_skeletonNode.Count)
            {
                // The parent is fixed when the node is created; on later passes the passed node is
                // dropped and the existing node at the cursor is reused.
                node.Parent = parent < 0 ? null : m_skeletonNode[parent];
                m_skeletonNode.Add(node);
            }
            node = m_skeletonNode[m_cursor];
            // The rest and current local matrices both become the plain translation, so a
            // re-layout also resets any local pose.
            node.m_matLocal = node.m_matDefault = Matrix.CreateTranslation(pos);
            return m_cursor++;
        }

        int add(string name, int parent, Vector3 pos)
        {
            return add(new SkeletonNode(name), parent, pos);
        }

        int chain(string name, int num, int parent, Vector3 first, Vector3 step)
        {
            for (int i = 0; i < num; i++)
            {
                // Each bone hangs off the previous one: with 3 spine bones, j_sebo0 sits len(0)
                // above the waist, and j_sebo1 and j_sebo2 each sit len(1)/3 higher. The index of
                // the last bone is returned.
                parent = add(name + i, parent, i == 0 ? first : step);
            }
            return parent;
        }

        void leg(string side, float x, int kosi, int asi)
        {
            // This is the hip joint relative to the waist, mirrored by x = 1 or -1.
            Vector3 mata = new Vector3(x * (len(12) + len(13)), len(14), len(15));
            int momo = chain("j_momo_" + side, m_momoNum, kosi, mata, new Vector3(0, -len(16) / m_momoNum, 0));
            // The knee chain's first step is one more thigh segment, which puts the knee len(16)
            // below the hip: with 2 thigh bones and len(16) of 0.4, j_momo0 is at the hip, j_momo1
            // is 0.2 below it and j_hiza0 is 0.4 below it.
            chain("j_hiza_" + side, m_hizaNum, momo, new Vector3(0, -len(16) / m_momoNum, 0), new Vector3(0, -len(17) / m_hizaNum, 0));
            // Heel and toe hang off the foot controller, not the leg chain, so the foot follows
            // its controller.
            int kaka = add("j_kaka_" + side, asi, Vector3.Zero);
            // The toe sits down and along -Z, the way the rest pose faces.
            add("j_tuma_" + side, kaka, new Vector3(0, -len(21), -len(22)));
        }

        int upper_arm(string side, float x, int sebone)
        {
            Vector3 sako = new Vector3(x * (len(4) + len(5)), len(6), len(7));
            return chain("j_jowan_" + side, m_jowanNum, sebone, sako, new Vector3(x * len(8) / m_jowanNum, 0, 0));
        }

        void forearm(string side, float x, int jowan, int te)
        {
            // As at the knee, the elbow is one more upper-arm segment beyond the last upper-arm
            // bone; the hand hangs off its controller.
            chain("j_zenwan_" + side, m_zenwanNum, jowan, new Vector3(x * len(8) / m_jowanNum, 0, 0), new Vector3(x * len(9) / m_zenwanNum, 0, 0));
            add("j_te_" + side, te, Vector3.Zero);
        }

        void layout()
        {
            m_cursor = 0;
            // Waist height is thigh plus shin plus len(21), the height the foot controllers sit
            // at; the chest adds len(0) and len(1), the spine.
            float hip = len(16) + len(17) + len(21);
            float chest = hip + len(0) + len(1);
            float reach = len(4) + len(8) + len(9);

            int root = add("root", -1, Vector3.Zero);
            add("ctrl_asi_r", root, new Vector3(len(12), len(21), 0));
            add("ctrl_asi_l", root, new Vector3(-len(12), len(21), 0));
            int hara = add("ctrl_hara", root, new Vector3(0, hip, 0));
            add("ctrl_mune", root, new Vector3(0, chest, 0));
            int teL = add("ctrl_te_l", root, new Vector3(-reach, chest, 0));
            int teR = add("ctrl_te_r", root, new Vector3(reach, chest, 0));
            int kubi = add("ctrl_kubi", root, new Vector3(0, chest + len(2), 0));

            int kosi = add("j_kosi", hara, Vector3.Zero);
            leg("r", 1, kosi, 1);
            int sebone = chain("j_sebo", m_seboneNum, kosi, new Vector3(0, len(0), 0), new Vector3(0, len(1) / m_seboneNum, 0));
            int jowanR = upper_arm("r", 1, sebone);
            // The neck follows its controller, and the head sits len(3) above it.
            add("j_kao", add("j_kubi", kubi, Vector3.Zero), new Vector3(0, len(3), 0));
            forearm("r", 1, jowanR, teR);
            forearm("l", -1, upper_arm("l", -1, sebone), teL);
            leg("l", -1, kosi, 2);
            m_coreCount = m_cursor;

            add(new SkeletonOffset("sk_sebo_g"), kosi, Vector3.Zero);
            // From j_kosi on, only j_ bones remain, so dropping the first two characters turns
            // j_momo_r0 into sk_momo_r0.
            for (int i = kosi; i < m_coreCount; i++)
            {
                add(new SkeletonOffset("sk_" + m_skeletonNode[i].Name.Substring(2)), i, Vector3.Zero);
            }
            m_layoutCount = m_cursor;
        }
    }
}
