namespace LaSys.ModelEffect
{
    public class ModelEffectNode
    {
    }
}
