namespace LaSys
{
    public enum ELR
    {
    }
}
