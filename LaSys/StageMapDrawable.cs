namespace LaSys
{
    public class StageMapDrawable
    {
    }
}
