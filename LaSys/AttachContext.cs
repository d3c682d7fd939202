namespace LaSys
{
    public class AttachContext
    {
    }
}
