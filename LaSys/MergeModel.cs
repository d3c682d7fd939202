namespace LaSys
{
    public class MergeModel
    {
    }
}
