namespace LaSys
{
    public class ControlMesh
    {
    }
}
