namespace LaSys
{
    public class Vector3Obj
    {
    }
}
