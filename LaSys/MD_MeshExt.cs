namespace LaSys
{
    public class MD_MeshExt
    {
    }
}
