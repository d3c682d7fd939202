/*
 * Plain data holders describing a stage's visual environment. SEnvTex groups the asset names of
 * the cube map, ground, bump, block and background textures, and SEnvStage bundles those names
 * with a tint colour, a cube map rotation, a material and bloom settings.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LaSys;
namespace GameStateManagement
{
    public struct SEnvTex
    {
        public string CubeMap;
        public string GroundTex;
        public string GroundBump;
        public string RengaTex;
        public string BgBlockTex;
        public SEnvTex(string c, string t, string b, string r, string bg)
        {
            this.CubeMap = c;
            this.GroundTex = t;
            this.GroundBump = b;
            this.RengaTex = r;
            this.BgBlockTex = bg;
        }
    }
    public class SEnvStage
    {
        public Color m_col;
        public float m_cubeRot;
        public SEnvTex m_envTex;
        public MD_MaterialData m_material;
        public LaSys.Composition.BloomSettings m_bloom;
        /// <summary>
        /// Stores each argument unchanged, and the public fields can be modified afterwards.
        /// </summary>
        public SEnvStage(Color c,SEnvTex envTex,float rot,MD_MaterialData material,LaSys.Composition.BloomSettings bloom)
        {
            m_col = c;
            m_envTex = envTex;
            m_cubeRot = rot;
            m_material = material;
            m_bloom = bloom;
        }
    }
}
