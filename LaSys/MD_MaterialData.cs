/*
 * Holds a mesh's material in value objects, with defaults for a white, opaque, skin-shaded
 * material. Enums are kept as ints in IntObj and cast back by the reader.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// A mesh's material, held in editable value objects.
    /// </summary>
    public class MD_MaterialData
    {
        public IntObj m_shaderType = new IntObj((int)ShaderType.Skin);
        public IntObj m_specNum = new IntObj(0);
        public Vector3Obj m_diffuse = new Vector3Obj(Vector3.One);
        public Vector3Obj m_ambient = new Vector3Obj(Vector3.One);
        public FloatObj m_alpha = new FloatObj(1);
        public Vector3Obj m_specular = new Vector3Obj(Vector3.Zero);
        public FloatObj m_specularPower = new FloatObj(16);
        public FloatObj m_reflection = new FloatObj(0);
        public FloatObj m_shadowFactor = new FloatObj(1);
        public FloatObj m_bumpFactor = new FloatObj(1);
        public IntObj m_drawPriority = new IntObj(1);
        public IntObj m_cullMode = new IntObj((int)CullMode.CullCounterClockwiseFace);
        /// <summary>
        /// The names default to empty; the Texture2D fields stay null until something sets them.
        /// </summary>
        public string m_texName = "";
        public string m_texBumpName = "";
        public Texture2D m_tex2D;
        public Texture2D m_texBump;
        public InfoTex m_modifyUV;
        public InfoTex m_modifyBumpUV;

        public MD_MaterialData()
        {
        }

        public MD_MaterialData(ShaderType shaderType, int specNum, Vector3 diffuse, Vector3 ambient,
            float alpha, Vector3 specular, float specularPower, float reflection, float shadowFactor,
            float bumpFactor, int drawPriority, CullMode cullMode)
        {
            // Values are written into the objects made by the field initialisers, so those objects
            // keep their identity.
            m_shaderType.Value = (int)shaderType;
            m_specNum.Value = specNum;
            m_diffuse.Value = diffuse;
            m_ambient.Value = ambient;
            m_alpha.Value = alpha;
            m_specular.Value = specular;
            m_specularPower.Value = specularPower;
            m_reflection.Value = reflection;
            m_shadowFactor.Value = shadowFactor;
            m_bumpFactor.Value = bumpFactor;
            m_drawPriority.Value = drawPriority;
            m_cullMode.Value = (int)cullMode;
        }

        public void copy(MD_MaterialData src)
        {
            // Only values move; this material's IntObj, FloatObj and Vector3Obj instances stay the
            // same, so anything holding them stays attached to this material.
            m_shaderType.Value = src.m_shaderType.Value;
            m_specNum.Value = src.m_specNum.Value;
            m_diffuse.Value = src.m_diffuse.Value;
            m_ambient.Value = src.m_ambient.Value;
            m_alpha.Value = src.m_alpha.Value;
            m_specular.Value = src.m_specular.Value;
            m_specularPower.Value = src.m_specularPower.Value;
            m_reflection.Value = src.m_reflection.Value;
            m_shadowFactor.Value = src.m_shadowFactor.Value;
            m_bumpFactor.Value = src.m_bumpFactor.Value;
            m_drawPriority.Value = src.m_drawPriority.Value;
            m_cullMode.Value = src.m_cullMode.Value;
            m_texName = src.m_texName;
            m_texBumpName = src.m_texBumpName;
            // Textures are shared with the source, not duplicated; the UV info is assigned the
            // same way.
            m_tex2D = src.m_tex2D;
            m_texBump = src.m_texBump;
            m_modifyUV = src.m_modifyUV;
            m_modifyBumpUV = src.m_modifyBumpUV;
        }
    }
}
