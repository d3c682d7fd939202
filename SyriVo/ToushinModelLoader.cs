/*
 * Loads an XNA Model and builds an LaSkeleton3Sebo from its bone hierarchy. On its first call,
 * Load fills a static table that renames bones with a "_d" suffix. It then loads the model and
 * walks its bones from the root with read_bone, using the bone index dictionary carried by the
 * model's MD_ModelExt tag. read_bone renames listed bones and records the new name in the index
 * table. It turns the axes of "j_kao", overwrites the first global matrix of nodes the skeleton
 * already has, and adds null nodes for unknown named bones under a known parent. It then recurses
 * into the children.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LaSys;

namespace SyriVo
{
    /// -------------------------------------------
    /// 等身大用モデルデータローダ
    /// -------------------------------------------
    public class ToushinModelLoader
    {
        /// <summary>
        /// Maps the listed "_d" bone names to their plain names. It is built once, on the first
        /// Load, and shared by every later call.
        /// </summary>
        static Dictionary<string, string> m_modifyName;

        private static void init_modify_name()
        {
            m_modifyName = new Dictionary<string, string>();

            // hito3スケルトンの場合は、以下不要だが...
            // hito2スケルトンに含まれない「_d」は、以下次第では変更が不可
            // 可能であれば、事前にコンテンツエディタでbone名を解除しておく方が望ましい

            m_modifyName.Add("j_sako_r_d", "j_sako_r");
            m_modifyName.Add("j_sako_l_d", "j_sako_l");
            m_modifyName.Add("j_kubi_d", "j_kubi");
            m_modifyName.Add("j_kao_d", "j_kao");
            m_modifyName.Add("j_kaka_r_d", "j_kaka_r");
            m_modifyName.Add("j_kaka_l_d", "j_kaka_l");
        }


        /// -------------------------------------------
        /// スケルトンノードを再帰的にセット
        /// -------------------------------------------
        private static void read_bone(ModelBone bone, Matrix matParent, SkeletonNode parentNode, LaSkeleton3Sebo skel, Dictionary<string, int> boneIndex)
        {
            // Used as the bone's first global matrix, and passed to the children as their parent
            // matrix.
            Matrix sakiMatrix = bone.Transform;
            string boneName = string.Empty;
            if (bone.Name != null)
            {
                string newName;
                // Example: if "j_kubi_d" is at index 5, the table gains "j_kubi" → 5. This happens
                // only when "j_kubi" is not already present. The old key stays.
                if (m_modifyName.TryGetValue(bone.Name, out newName))
                {
                    // 変更前はテーブルに無いので、参考用として変更前BoneについてはIndexテーブルに加える
                    int bone_index;
                    int can_change = 0;
                    if (boneIndex.TryGetValue(bone.Name, out bone_index))
                    {
                        if (!boneIndex.TryGetValue(newName, out can_change))
                        {
                            boneIndex.Add(newName, bone_index);
                        }
                    }

                    // 差し替え
                    boneName = newName;
                }
                else
                {
                    boneName = bone.Name;
                }
            }
            else
            {
                // An unnamed bone gets "", which never creates a new null node below.
                boneName = "";
            }


            // 座標系の左手右手補正
            if (boneName == "j_kao")
            {
                // The X axis takes the old Up, Y takes the old Right, and Z takes the negated
                // Backward. This change also reaches the node's matrix and the children's parent
                // matrix.
                Vector3 right = sakiMatrix.Right;
                Vector3 up = sakiMatrix.Up;
                Vector3 backward = sakiMatrix.Backward;

                MatrixUtil.set_x_axis(ref sakiMatrix, up);
                MatrixUtil.set_y_axis(ref sakiMatrix, right);
                MatrixUtil.set_z_axis(ref sakiMatrix, -backward);
            }


            // 新規ノードを探す
            SkeletonNode newNode = skel.find_node(boneName);

            // A node the skeleton already has gets only its first global matrix. Its parent and
            // local matrix stay as the skeleton defines them.
            if (newNode != null)
            {
                // すでに存在するので、ただの上書き
                newNode.m_matFirstGlobal = sakiMatrix;
            }
            else if (boneName != "" && parentNode != null)
            {
                // ヌルノードを作成
                Matrix mat_parent_inv;
                // Local = bone transform × inverse parent. For example, a bone translated by
                // (0,12,0) under a parent translated by (0,10,0) gets a local translation of
                // (0,2,0).
                Matrix.Invert(ref matParent, out mat_parent_inv);
                Matrix mat_local = bone.Transform * mat_parent_inv;

                newNode = skel.add_null(boneName);
                newNode.Parent = parentNode;
                newNode.m_matLocal = mat_local;
                newNode.m_matFirstGlobal = sakiMatrix;
            }


            // 子供も再帰
            foreach (ModelBone child in bone.Children)
            {
                // newNode is null for a bone that was neither found nor added. Its children then
                // also have no parent node, so none of them can be added as null nodes either.
                read_bone(child, sakiMatrix, newNode, skel, boneIndex);
            }
        }


        /// -------------------------------------------
        /// 呼び出し
        /// -------------------------------------------
        public static Model Load(ContentManager content, string fileName, out LaSkeleton3Sebo skel)
        {
            // Fills the rename table on the first call only.
            if (m_modifyName == null)
            {
                init_modify_name();
            }


            // モデルと、引数分のスケルトンを作成する
            Model model = content.Load<Model>(fileName);
            // A fresh skeleton is created for each load and returned through skel.
            skel = LaSkeleton3Sebo.create_skeleton();

            // modelのTagから、MD_ModelExtを取得
            MD_ModelExt ext = model.Tag as MD_ModelExt;


            // スケルトンを再帰的に設定
            read_bone(model.Root, Matrix.Identity, null, skel, ext.m_boneIndex);


            return model;
        }
    }
}
