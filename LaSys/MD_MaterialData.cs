namespace LaSys
{
    public class MD_MaterialData
    {
    }
}
