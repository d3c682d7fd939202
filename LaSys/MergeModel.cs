using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using static LaSys.WindowSys;

namespace LaSys
{
    /// <summary>
    /// A costume's models merged for drawing: the visible meshes sorted by draw priority, each with
    /// its own copy of the material. Kept per costume, with the editor windows' values that made it.
    /// </summary>
    public class MergeModel
    {
        public class SortMesh
        {
            public AtModel m_model;
            public int m_meshIndex;
            public MD_MaterialData m_material = new MD_MaterialData();
        }

        public class MergeMesh
        {
            public List<SortMesh> MeshList = new List<SortMesh>();
        }

        const int PRIORITY_NUM = 11;

        Vector3Obj m_ambience;
        FloatObj m_alpha;
        List<AtModel> m_models = new List<AtModel>();
        List<List<MergeMesh>> m_mergeMeshes = new List<List<MergeMesh>>();
        public StoredWindow StoredWindow;

        public MergeModel(Vector3Obj ambience, FloatObj alpha, FloatObj shadowFactor)
        {
            m_ambience = ambience;
            m_alpha = alpha;
        }

        /// <summary>
        /// Indexed by draw priority (0 to 10): one MergeMesh per model drawn at that priority.
        /// </summary>
        public List<List<MergeMesh>> MergeMeshes
        {
            get { return m_mergeMeshes; }
        }

        public AtModel get_at_model(string name)
        {
            return m_models.Find(m => m.Name == name);
        }

        public void merge(List<AtModel> models)
        {
            m_models = new List<AtModel>(models);
            m_mergeMeshes = new List<List<MergeMesh>>();
            for (int p = 0; p < PRIORITY_NUM; p++) m_mergeMeshes.Add(new List<MergeMesh>());
            foreach (var model in models)
            {
                if (!model.Visibility) continue;
                var byPriority = new MergeMesh[PRIORITY_NUM];
                for (int i = 0; i < model.Materials.Length; i++)
                {
                    int p = MathHelper.Clamp(model.Materials[i].m_drawPriority.Value, 0, PRIORITY_NUM - 1);
                    if (byPriority[p] == null)
                    {
                        byPriority[p] = new MergeMesh();
                        m_mergeMeshes[p].Add(byPriority[p]);
                    }
                    var sort = new SortMesh { m_model = model, m_meshIndex = i };
                    sort.m_material.copy(model.Materials[i]);
                    byPriority[p].MeshList.Add(sort);
                }
            }
        }

        public void material_copy()
        {
            foreach (var list in m_mergeMeshes)
            {
                foreach (var merge in list)
                {
                    foreach (var sort in merge.MeshList) sort.m_material.copy(sort.m_model.Materials[sort.m_meshIndex]);
                }
            }
        }

        /// <summary>
        /// The drawing stand-in: each mesh that has MonoGame geometry is drawn with its BasicEffect in
        /// the material's colour, lowest priority first. Shaders, shadows and bump maps are left out.
        /// </summary>
        public void draw(Camera cam)
        {
            foreach (var list in m_mergeMeshes)
            {
                foreach (var merge in list)
                {
                    foreach (var sort in merge.MeshList)
                    {
                        ModelMesh mesh = sort.m_model.Model.Meshes[sort.m_meshIndex].m_mesh;
                        if (mesh == null) continue;
                        foreach (var effect in mesh.Effects)
                        {
                            var basic = effect as BasicEffect;
                            if (basic == null) continue;
                            basic.World = sort.m_model.m_matGlobal;
                            basic.View = cam.m_view;
                            basic.Projection = cam.m_proj;
                            basic.DiffuseColor = sort.m_material.m_diffuse.Value * m_ambience.Value;
                            basic.Alpha = sort.m_material.m_alpha.Value * m_alpha.Value;
                        }
                        mesh.Draw();
                    }
                }
            }
        }
    }
}
