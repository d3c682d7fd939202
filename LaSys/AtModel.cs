using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// A model attached to a skeleton node: its meshes and materials, shape weights, visibility and
    /// the transform it has under its parent node.
    /// </summary>
    public class AtModel : SkeletonNode
    {
        MD_ModelExt m_model;
        MD_MaterialData[] m_materials;
        ShapeWeight m_shapeWeight = new ShapeWeight();
        BoolObj m_visibility = new BoolObj(false);
        BoolObj m_isAttachObj = new BoolObj(false);
        public BoolObj m_connectVertex = new BoolObj(false);
        public LaTransformObj m_transformObj = new LaTransformObj();
        public Matrix m_matNullAt = Matrix.Identity;
        public LaVertex m_nullAtVert = new LaVertex();
        public bool IsNullAt;
        Matrix m_matrix = Matrix.Identity;

        public AtModel(string name)
            : base(name)
        {
            load(null);
        }

        /// <summary>
        /// Another model over the same meshes, with copies of src's materials, matrices and shape weights.
        /// </summary>
        public AtModel(AtModel src)
            : base(src.Name)
        {
            m_model = src.m_model;
            m_materials = new MD_MaterialData[src.m_materials.Length];
            for (int i = 0; i < m_materials.Length; i++) m_materials[i] = new MD_MaterialData();
            copy_material(src);
            m_matrix = src.m_matrix;
            m_matLocal = src.m_matLocal;
            for (int i = 0; i < src.ShapeWeight.m_weight.Count; i++) m_shapeWeight.m_weight.Add(new FloatObj(src.ShapeWeight.m_weight[i].Value));
        }

        /// <summary>
        /// Takes the meshes from the Model's Tag when the loader gave an MD_ModelExt, otherwise
        /// from the Model's own meshes, each with a material read from its BasicEffect.
        /// </summary>
        public void load(Model model)
        {
            m_model = model == null ? new MD_ModelExt() : model.Tag as MD_ModelExt;
            if (m_model == null)
            {
                m_model = new MD_ModelExt();
                foreach (ModelMesh mesh in model.Meshes)
                {
                    m_model.Meshes.Add(new MD_MeshExt { Name = mesh.Name, m_mesh = mesh });
                }
            }
            for (int i = m_shapeWeight.m_weight.Count; i < m_model.m_shapeNum; i++) m_shapeWeight.m_weight.Add(new FloatObj(0));
            m_materials = new MD_MaterialData[m_model.Meshes.Count];
            for (int i = 0; i < m_materials.Length; i++)
            {
                m_materials[i] = new MD_MaterialData();
                var mesh = m_model.Meshes[i].m_mesh;
                var effect = mesh != null && mesh.Effects.Count > 0 ? mesh.Effects[0] as BasicEffect : null;
                if (effect != null)
                {
                    m_materials[i].m_diffuse.Value = effect.DiffuseColor;
                    m_materials[i].m_alpha.Value = effect.Alpha;
                    m_materials[i].m_specular.Value = effect.SpecularColor;
                    m_materials[i].m_specularPower.Value = effect.SpecularPower;
                    m_materials[i].m_tex2D = effect.Texture;
                }
            }
        }

        public MD_ModelExt Model
        {
            get { return m_model; }
        }

        public MD_MaterialData[] Materials
        {
            get { return m_materials; }
        }

        public ShapeWeight ShapeWeight
        {
            get { return m_shapeWeight; }
        }

        public BoolObj VisibilityObj
        {
            get { return m_visibility; }
        }

        public bool Visibility
        {
            get { return m_visibility.Value; }
            set { m_visibility.Value = value; }
        }

        public BoolObj IsAttachObj
        {
            get { return m_isAttachObj; }
        }

        /// <summary>
        /// A matrix the model is put through before its edited transform.
        /// </summary>
        public Matrix Matrix
        {
            get { return m_matrix; }
            set
            {
                m_matrix = value;
                update_local();
            }
        }

        public void update_local()
        {
            m_matLocal = m_matrix * m_transformObj.calc_matrix();
        }

        /// <summary>
        /// A model bound to a shell vertex by the attach operator follows that vertex instead of
        /// its parent node.
        /// </summary>
        public override void calc_global()
        {
            if (IsNullAt) m_matGlobal = m_matLocal * m_matNullAt;
            else base.calc_global();
        }

        /// <summary>
        /// The linear shape weight (1 is the first shape at full weight), applied at once.
        /// </summary>
        public float shape_weight
        {
            set
            {
                m_shapeWeight.m_linearWeight.Value = value;
                deform_shape_weight();
            }
        }

        public void deform_shape_weight()
        {
            m_shapeWeight.apply_linear();
        }

        public void copy_material(AtModel src)
        {
            for (int i = 0; i < m_materials.Length && i < src.m_materials.Length; i++)
            {
                m_materials[i].copy(src.m_materials[i]);
            }
        }

        public void modify_parent(Skeleton skel, string parentName)
        {
            SkeletonNode parent = skel.find_node(parentName);
            if (parent != null) Parent = parent;
        }

        public void move_scaling(Vector3 val, Skeleton skel)
        {
            m_transformObj.m_scl.Value += val;
        }

        public void move_rotation(Vector3 val, Skeleton skel)
        {
            m_transformObj.m_rot.Value += MathHelper.ToDegrees(1) * val;
        }

        public void move_translation(Vector3 val, Skeleton skel)
        {
            m_transformObj.m_pos.Value += val;
        }
    }
}
