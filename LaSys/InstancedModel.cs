namespace LaSys
{
    public class InstancedModel
    {
    }
}
