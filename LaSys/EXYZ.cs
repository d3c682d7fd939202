namespace LaSys
{
    public enum EXYZ
    {
    }
}
