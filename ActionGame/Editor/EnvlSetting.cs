/*
 * Lets an editor repaint the per-vertex skin weights of an actor's control meshes against skeleton
 * nodes. The constructor registers the EditWeight and ApplyWeight controls. It also builds one
 * EnvlSet per control mesh, in AttachContext.ControlMeshes order; each EnvlSet holds a
 * node-by-vertex weight table seeded from the mesh's envelopes and writes it back to the mesh
 * after every change. Each frame, update_envl_setting hit-tests a column of node names and either
 * paints ApplyWeight onto every mesh's selected vertices for a clicked node or saves every mesh
 * from the Save row. draw_envl_setting draws that same column.
 */
using LaSys;
using static LaSys.WindowSys;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ActionGame.Editor
{
   public class EnvlSet
   {

      /// <summary>
      /// Indexed [skeleton node id][vertex index]; once init has run, each vertex's weights across
      /// all nodes add to 1 up to float rounding.
      /// </summary>
      public float[][] m_eWeight;

      public void init(Skeleton skel, ControlMesh shell)
      {
         m_eWeight = new float[skel.m_skeletonNode.Count][];
         var nSkeleton = skel.m_skeletonNode.Count;
         var nVertex = shell.vertex_num;
         int i;

         for (i = 0; i < nSkeleton; ++i) {
            m_eWeight[i] = new float[nVertex];
         }

         // Envelopes whose name get_node_id doesn't match (id -1 or lower) are skipped, as are
         // weight entries whose vertex index is not below vertex_num, rather than throwing.
         foreach (var envl in shell.m_shellEnvl) {
            var skelID = skel.get_node_id(envl.m_name);
            if(-1 >= skelID) {continue;}
            foreach(var windex in envl.m_wIndex) {
               if (windex.m_nVertex >= nVertex) {continue;}
               m_eWeight[skelID][windex.m_nVertex] = windex.m_fWeight;
            }
         }
         {
            // Setting node 0 to 0 on every vertex normalises the table. Other weights summing to
            // 0.5 are doubled to sum to 1, while a vertex whose other weights sum to 0.005 or less
            // keeps them and node 0 takes 1 minus that sum, so an unweighted vertex ends up fully
            // on node 0.
            var n = shell.vertex_num;
            var aVID = new int[n];
            for (i = 0; i < n; ++i) {
               aVID[i] = i;
            }

            set(0, aVID, 0, shell, skel);
         }
      }

      /// <summary>
      /// Writes weight to node skelID on each listed vertex and rescales the other nodes to share 1
      /// - weight in proportion to their old values; for example, 0.6 against others at 0.5 and 0.5
      /// leaves them at 0.2 and 0.2. It then rebuilds the mesh's envelope list from the whole
      /// table. Every index in aIndex must be below the vertex count and skelID below the node
      /// count, or the array access throws.
      /// </summary>
      public void set(int skelID, int[] aIndex, float weight, ControlMesh shell, Skeleton skel)
      {
         foreach (var i in aIndex) {
            m_eWeight[skelID][i] = weight;

            var nSkeleton = m_eWeight.Count();
            var sumOther = 0.0f;
            var j = 0;
            for (j = 0; j < nSkeleton; ++j) {
               if (j == skelID) {continue;}
               sumOther += m_eWeight[j][i];
            }

            // 自分以外のウェイトの合計値が　0.005以下だったらステップ省略
            if (sumOther > 0.005f) {
               var rateOther = (1 - weight) / sumOther;

               sumOther = 0;
               for (j = 0; j < nSkeleton; ++j) {
                  if (j == skelID) { continue; }
                  sumOther += (m_eWeight[j][i] *= rateOther);
               }
            }

            // 自分以外の値を　1-weightにしてたのを調整
            var dif = 1 - (sumOther + weight);
            // After a rescale the remainder is only float rounding, but when the rescale was
            // skipped it carries the missing weight: 0.6 on an otherwise empty vertex gives node 0
            // the remaining 0.4, or 1.0 in total when skelID is 0 itself.
            m_eWeight[0][i] += dif;
         }

         update_shell_envl(shell, skel);
      }

      /// <summary>
      /// Replaces shell.m_shellEnvl with a new list holding one EnvlNode per skeleton node that has
      /// a weight above 0 on some vertex. Each node lists only those vertices with their weights,
      /// plus the node's reference pose from shell.m_matRefPose and its inverse.
      /// </summary>
      public void update_shell_envl(ControlMesh shell, Skeleton skel)
      {
         shell.m_shellEnvl = new ShellEnvl();
         var nVertex = shell.vertex_num;
         for (int i = 0, n = skel.m_skeletonNode.Count; i < n; ++i) {
            var arWeight = m_eWeight[i];
            var listVIndex = new List<int>();
            for (int j = 0; j < nVertex; ++j) {
               if (arWeight[j] > 0) {
                  listVIndex.Add(j); 
               }
            }

            if (listVIndex.Count > 0) {
               var envl = new EnvlNode();
               var skelNode = skel.m_skeletonNode[i];
               envl.m_name = skelNode.Name;
               envl.m_skelNode = skelNode;
               envl.m_matRefPos = shell.m_matRefPose[skel.get_node_id(skelNode)];
               Matrix.Invert(ref envl.m_matRefPos, out envl.m_matInv);

               int nVIndex = listVIndex.Count;
               envl.m_wIndex = new WeightVertex[nVIndex];

               for (int j = 0; j < nVIndex; ++j) {
                  var vIndex = listVIndex[j];
                  envl.m_wIndex[j].m_nVertex = vIndex;
                  envl.m_wIndex[j].m_fWeight = arWeight[vIndex];
               }
               shell.m_shellEnvl.Add(envl);
            }
         }
      }
   }

   public class EnvlSetting
   {

      private Actor m_actor;
      private SkeletonNode m_selectNode;
      private Window m_envlWin;

      private List<KeyValuePair<float, SkeletonNode>> m_dicNearNode = new List<KeyValuePair<float,SkeletonNode>>();
      public List<KeyValuePair<float, SkeletonNode>> DicNearNode
      {
         get { return m_dicNearNode; }
         set { m_dicNearNode = value; }
      }

      private IntObj m_applyWeight = new IntObj(100);
      public int ApplyWeight
      {
         get { return m_applyWeight.Value; }
      }
      private BoolObj m_editWeight = new BoolObj(false);
      public bool EditWeight
      {
         get { return m_editWeight.Value; }
         set { m_editWeight.Value = value; }
      }

      private EnvlSet[] m_envlSet;
      // Whether any mesh had envelopes before init_window_system filled every mesh's list.
      private bool m_isSkinning;

      public EnvlSetting(Actor actor)
      {
         m_actor = actor;
         init_window_system();
      }

      public SkeletonNode get_select_node() { return m_selectNode; }

      /// <summary>
      /// The skinning check must come before the EnvlSet init loop, because init rewrites every
      /// mesh's envelope list and the check would then see envelopes the meshes did not start with.
      /// </summary>
      private void init_window_system()
      {
         m_envlWin = m_actor.ActorWindow.add_window("EnvlSetting");
         m_envlWin.add_value("EditWeight", m_editWeight);
         m_envlWin.add_value("ApplyWeight", m_applyWeight, 0, 100);

         foreach (var ctr in m_actor.AttachContext.ControlMeshes) {
            if (ctr.m_shellEnvl.Count() > 0) {
               m_isSkinning = true;
               break;
            }
         }
         m_envlSet = new EnvlSet[m_actor.AttachContext.ControlMeshes.Count];
         for (int i = 0; i < m_actor.AttachContext.ControlMeshes.Count; ++i) {
            m_envlSet[i] = new EnvlSet();
            m_envlSet[i].init(m_actor.Skeleton, m_actor.AttachContext.ControlMeshes[i]);
         }
      }

      private static List<int> s_listSelectVertsNode = new List<int>();
      /// <summary>
      /// Rows are 256 by 30 pixels at x 800 starting at y 20, so row idx spans y 20+30*idx to
      /// 50+30*idx; a cursor at y 85 hits row 2. m_selectNode is cleared on every call and set only
      /// while the cursor is on one of the first 20 rows.
      /// </summary>
      public void update_envl_setting(Camera cam)
      {

         if (!EditWeight) { return; }
         if (m_dicNearNode.Count == 0) { return; }

         m_selectNode = null;
         int mx, my;
         LaSys.Device.MouseControl.Instance.get_mouse_screen_pos(out mx, out my);
         var idx = 0;
         foreach (var pairdist in m_dicNearNode) {
            var nodeRect = new Rectangle(800, 20 + (idx * 30), 256, 30);
            if(RectangleUtil.is_include(mx, my, ref nodeRect)) {
               m_selectNode = pairdist.Value;
               if (!LaSys.Device.MouseControl.Instance.is_press(LaSys.Device.MouseControl.EButton.eButton_Left)) {
                  break;
               }

               // When no mesh had any envelope at the start, set_first_matrix is called before
               // the first paint.
               if(!m_isSkinning) {
                  m_actor.Skeleton.set_first_matrix();
                  m_isSkinning = true;
               }

               // For example, ApplyWeight 75 gives 0.75 for the clicked node on every selected
               // vertex of every mesh.
               var rate = m_envlWin.get_int_value("ApplyWeight") / 100.0f;

               var ctrIdx = 0;
               var skelIdx = m_actor.Skeleton.get_node_id(m_selectNode.Name);
               foreach (var cntrl in m_actor.AttachContext.ControlMeshes) {
                  m_envlSet[ctrIdx].set(skelIdx, cntrl.m_selectVert, rate, cntrl, m_actor.Skeleton);
                  ctrIdx++;
               }

               break;
            }
      
            idx++;
            if (idx >= 20) { break; }
         }
         // idx reaches the row count or 20 only when no row was hovered, so the Save row, placed
         // right under the last name as in draw_envl_setting, is tested only then.
         if (m_dicNearNode.Count() == idx || 20 == idx) {
            if (LaSys.Device.MouseControl.Instance.is_press(LaSys.Device.MouseControl.EButton.eButton_Left)) {
               var save = new Rectangle(800, 20 + (idx * 30), 256, 30);
               if (RectangleUtil.is_include(mx, my, ref save)) {
                  // Saveの時の処理
                  foreach (var cntr in m_actor.AttachContext.ControlMeshes) {
                     cntr.save_envl("../../../Content/" + m_actor.FolderName + "/" + cntr.Name + "_ew.ew", m_actor.Skeleton);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Uses the same row layout that update_envl_setting hit-tests, so the two must change
      /// together; the node hovered in the last update is drawn red and the rest white.
      /// </summary>
      public void draw_envl_setting(SpriteBatch batch, SpriteFont font)
      {
         if (!EditWeight) { return; }
         if (m_dicNearNode.Count == 0) { return; }

         var idx = 0;
         foreach(var pairNode in m_dicNearNode) {
            if (m_selectNode != null
               && m_selectNode.Equals(pairNode.Value)) {
               batch.DrawString(font, pairNode.Value.Name, new Vector2(800, 20 + (idx * 30)), Color.Red);
            } else {
               batch.DrawString(font, pairNode.Value.Name, new Vector2(800, 20 + ( idx * 30 )), Color.White);
            }
            ++idx;
            if (idx >= 20) { break; }
         }
         batch.DrawString(font, "Save", new Vector2(800, 20 + (idx * 30)), Color.Green);
      }
   }
}
