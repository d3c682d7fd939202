namespace LaSys
{
    public class BoneInfo
    {
    }
}
