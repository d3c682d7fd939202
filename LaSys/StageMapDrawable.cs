using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// The stage map as drawn, a plain stand-in: cells as boxes of InstancedModel. The fixed
    /// blocks (kinds 2 and 3) are placed by merge_mesh and drawn with Texture; the bricks (kinds
    /// 1 and 5), which break and grow back, as InstModels placed by update_instance, again
    /// whenever ModifyInstanceDrawPart is set.
    /// </summary>
    public class StageMapDrawable : StageMap
    {
        static readonly string[] s_instNames = { null, "Renga", null, null, null, "AfterRenga", null, null };
        static readonly bool[] s_merged = { false, false, true, true, false, false, false, false };

        public BoolObj m_visibility = new BoolObj(true);
        public bool ModifyInstanceDrawPart { get; set; }
        InstancedModel m_fixed = new InstancedModel();

        public Texture2D Texture
        {
            get { return m_fixed.CharTex; }
            set { m_fixed.CharTex = value; }
        }

        /// <summary>
        /// One entry a cell kind, null for a kind not drawn as instances.
        /// </summary>
        public List<InstancedModel> InstModels { get; } = new List<InstancedModel>();

        /// <summary>
        /// The kinds the editor paints: InstModels under the editor's name.
        /// </summary>
        public List<InstancedModel> StageMapModels { get { return InstModels; } }

        public StageMapDrawable(ContentManager content)
        {
            foreach (string name in s_instNames)
            {
                InstModels.Add(name == null ? null : content.Load<InstancedModel>(name));
            }
        }

        public void merge_mesh()
        {
            m_fixed.clear_inst_matrix();
            for (int i = 0; i < Map.Length; i++)
            {
                if (Map[i] < s_merged.Length && s_merged[Map[i]])
                {
                    m_fixed.inst_matrix += cell_matrix(i);
                }
            }
            update_instance();
        }

        Matrix cell_matrix(int uniqueID)
        {
            return Matrix.CreateScale(UnitSize) * Matrix.CreateTranslation(get_position(uniqueID));
        }

        public void update_instance()
        {
            for (int kind = 0; kind < InstModels.Count; kind++)
            {
                InstancedModel model = InstModels[kind];
                if (model == null)
                {
                    continue;
                }
                model.clear_inst_matrix();
                for (int i = 0; i < Map.Length; i++)
                {
                    if (Map[i] == kind)
                    {
                        model.inst_matrix += cell_matrix(i);
                    }
                }
            }
            ModifyInstanceDrawPart = false;
        }

        public void draw(Camera camera)
        {
            if (!m_visibility.Value)
            {
                return;
            }
            if (ModifyInstanceDrawPart)
            {
                update_instance();
            }
            m_fixed.DrawInstances(camera, false);
            foreach (InstancedModel model in InstModels)
            {
                model?.DrawInstances(camera, false);
            }
        }
    }
}
