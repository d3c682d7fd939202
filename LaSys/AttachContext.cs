using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// An actor's models ("part/file" under the folder FolderName), the shells they attach to, and
    /// the merged costume drawn from them.
    /// </summary>
    public class AttachContext
    {
        string m_folderName;
        public List<AtModel> m_aModel = new List<AtModel>();
        public List<AtAttach> m_aAttach = new List<AtAttach>();
        public AtModel SelectModel;
        public SkeletonNode SelectNode;
        public TextureCube EnvTex;
        Texture2D m_charTex;
        public IntObj m_envTexIndex = new IntObj(0);
        public Vector3Obj m_CharAmbience = new Vector3Obj(Vector3.One);
        public FloatObj m_alpha = new FloatObj(1);
        public FloatObj m_ShadowFactor = new FloatObj(1);
        public BoolObj m_isStaticObject = new BoolObj(false);
        public BoolObj SingleTexture = new BoolObj(false);
        public bool visibility = true;
        static readonly InstancedModel s_boundsBox = new InstancedModel();

        public AttachContext(string folderName)
        {
            m_folderName = folderName;
            MergeModel = new MergeModel(m_CharAmbience, m_alpha, m_ShadowFactor);
            // The shells the shell editor saved for this folder (folder/shell/name.xsi).
            var loader = LaGraphic.ContentManager as ArcContentLoader;
            if (loader != null)
            {
                foreach (string file in loader.FindFiles(folderName + "/shell").Where(f => f.EndsWith(".xsi")))
                {
                    Shells.Add(loader.Load<LaShell>(file));
                }
            }
        }

        public string FolderName
        {
            get { return m_folderName; }
        }

        public List<LaShell> Shells { get; } = new List<LaShell>();
        public List<Lattice> Lattices { get; } = new List<Lattice>();
        public Dictionary<string, MergeModel> StoredMergeModel { get; } = new Dictionary<string, MergeModel>();
        MergeModel m_mergeModel;

        /// <summary>
        /// The costume drawn; putting one in place shows the actor again.
        /// </summary>
        public MergeModel MergeModel
        {
            get { return m_mergeModel; }
            set
            {
                m_mergeModel = value;
                visibility = true;
            }
        }

        public List<ControlMesh> ControlMeshes
        {
            get { return Shells.ConvertAll<ControlMesh>(s => s); }
        }

        /// <summary>
        /// The texture of a costume drawn with one texture (SingleTexture); LaSys's own "CharTex"
        /// until one is chosen.
        /// </summary>
        public Texture2D CharTex
        {
            get { return m_charTex ?? (m_charTex = (Texture2D)TextureList.get("CharTex")); }
            set { m_charTex = value; }
        }

        public float Alpha
        {
            get { return m_alpha.Value; }
            set { m_alpha.Value = value; }
        }

        public Vector3 select_tag_center
        {
            get
            {
                var selected = ControlMeshes.Where(m => m.m_selectVert.Length > 0).ToList();
                Vector3 c = Vector3.Zero;
                foreach (var m in selected) c += m.select_tag_center;
                return selected.Count > 0 ? c / selected.Count : c;
            }
        }

        public AtModel find_model(string name)
        {
            return m_aModel.Find(m => m.Name == name);
        }

        public LaShell find_shell(string name)
        {
            return Shells.Find(s => s.Name == name);
        }

        /// <summary>
        /// Loads FolderName/name and hangs it under the node parentName (the skeleton's first node
        /// when there is none of that name).
        /// </summary>
        public AtModel add_model(ContentManager content, Skeleton skel, string name, string parentName = null)
        {
            var model = new AtModel(name);
            model.load(content.Load<Model>(m_folderName + "/" + name));
            attach(model, skel, parentName);
            return model;
        }

        /// <summary>
        /// The model is listed at once; its meshes are read when ModelLoadList gets to it.
        /// </summary>
        public AtModel add_model_async(ContentManager content, Skeleton skel, string name, string parentName)
        {
            var model = new AtModel(name);
            attach(model, skel, parentName);
            ModelLoadList.add(() => model.load(content.Load<Model>(m_folderName + "/" + name)));
            return model;
        }

        /// <summary>
        /// Another actor's model, shared mesh data with its own materials; null is skipped.
        /// </summary>
        public AtModel add_model(AtModel src, Skeleton skel)
        {
            if (src == null) return null;
            var model = new AtModel(src);
            attach(model, skel, null);
            return model;
        }

        void attach(AtModel model, Skeleton skel, string parentName)
        {
            model.Parent = skel.find_node(parentName ?? "") ?? skel.Nodes.FirstOrDefault();
            m_aModel.Add(model);
            skel.node += model;
        }

        public void remove_model(string name, Skeleton skel)
        {
            var model = find_model(name);
            if (model == null) return;
            m_aModel.Remove(model);
            skel.Nodes.Remove(model);
            if (SelectModel == model) SelectModel = null;
        }

        /// <summary>
        /// Attaches the models to the shells: records the pair (with the shells' surface) and marks
        /// the models attached.
        /// </summary>
        public AtAttach apply_attach(ref List<AtModel> models, ref List<LaShell> shells)
        {
            var at = new AtAttach(shells);
            m_aAttach.Add(at);
            foreach (var model in models) model.IsAttachObj.Value = true;
            return at;
        }

        /// <summary>
        /// Binds each model's origin to the nearest shell vertex (weight 1), for the attach operator.
        /// </summary>
        public AtAttach null_attach(ref List<AtModel> models, ref List<LaShell> shells)
        {
            var at = new AtAttach(shells);
            m_aAttach.Insert(0, at);
            Vector3[] shell = at.m_pPatch.m_avecShell;
            foreach (var model in models)
            {
                var vert = new LaVertex();
                if (shell.Length > 0)
                {
                    Vector3 pos = model.m_matGlobal.Translation;
                    int near = Enumerable.Range(0, shell.Length).OrderBy(i => Vector3.DistanceSquared(shell[i], pos)).First();
                    vert.allocate = 1;
                    vert.m_index[0] = near;
                    vert.m_weight[0] = 1;
                }
                model.m_nullAtVert = vert;
            }
            return at;
        }

        /// <summary>
        /// Rebuilds the merged costume from the visible models and shows the actor again.
        /// </summary>
        public void merge_mesh(Skeleton skel)
        {
            MergeModel.merge(m_aModel);
            visibility = true;
        }

        public void merge_mesh_material_copy()
        {
            MergeModel.material_copy();
        }

        /// <summary>
        /// Draws the costume, and the skeleton's Bounds as a box in a colour of its own per folder.
        /// </summary>
        public void render_merge_mesh(Camera cam, Skeleton skel)
        {
            if (!visibility) return;
            MergeModel.draw(cam);
            BoundingBox b = skel.Bounds;
            if (b.Min == b.Max) return;
            s_boundsBox.clear_inst_matrix();
            s_boundsBox.inst_matrix += Matrix.CreateScale(b.Max - b.Min) * Matrix.CreateTranslation((b.Min + b.Max) * 0.5f) * skel.CharScaling;
            s_boundsBox.Diffuse = new Color(m_folderName.Aggregate(0u, (h, c) => h * 31 + c) | 0xFF000000).ToVector3();
            s_boundsBox.Alpha = m_alpha.Value;
            s_boundsBox.DrawInstances(cam);
        }

        /// <summary>
        /// Puts each model's edited scaling, rotation and translation into its matrix.
        /// </summary>
        public void update_transform()
        {
            foreach (var model in m_aModel) model.update_local();
        }

        /// <summary>
        /// Advances the models' transform operators and applies the shape weights.
        /// </summary>
        public void update_motion(float elapsed, Skeleton skel)
        {
            foreach (var model in m_aModel)
            {
                model.m_transformObj.update(elapsed);
                model.update_local();
                model.deform_shape_weight();
            }
        }

        /// <summary>
        /// Skins every shell to the skeleton and refreshes the given patch from them.
        /// </summary>
        public void update_shell(AtAttach.Patch patch, Skeleton skel, float elapsed, ConstructionHistory mode, bool force = false)
        {
            foreach (var shell in Shells) shell.update(skel);
            if (patch != null) update_patch();
        }

        /// <summary>
        /// Moves the models bound to a shell vertex (by the attach operator) onto it.
        /// </summary>
        public void update_connect()
        {
            if (m_aAttach.Count == 0) return;
            var patch = m_aAttach[0].m_pPatch;
            foreach (var model in m_aModel)
            {
                if (!model.IsNullAt) continue;
                model.m_nullAtVert.calc_matrix(ref model.m_matNullAt, ref patch.m_avecShell, ref patch.m_avecDepth, ref patch.m_avecTangent);
                model.calc_global();
            }
        }

        public void update_patch()
        {
            foreach (var at in m_aAttach) at.update_patch();
        }

        /// <summary>
        /// Hides every model, clears their transforms and the selection, and resets the colours.
        /// </summary>
        public void set_default()
        {
            foreach (var model in m_aModel)
            {
                model.Visibility = false;
                model.m_transformObj.set_identity();
                model.update_local();
            }
            SelectModel = null;
            SelectNode = null;
            m_CharAmbience.Value = Vector3.One;
            m_alpha.Value = 1;
            m_ShadowFactor.Value = 1;
        }
    }
}
