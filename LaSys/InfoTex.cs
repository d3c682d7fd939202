namespace LaSys
{
    /// <summary>
    /// Where a texture name is really kept: the texture Dest it is a part of.
    /// </summary>
    public class InfoTex
    {
        public string Dest;
    }
}
