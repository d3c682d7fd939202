namespace LaSys
{
    public class AvtObject
    {
    }
}
