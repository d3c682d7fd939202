/*
 * Names the shader kinds: Skin and SimpleShader.
 */
namespace LaSys
{
    public enum ShaderType
    {
        Skin,
        SimpleShader,
    }
}
