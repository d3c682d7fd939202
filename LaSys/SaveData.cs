namespace LaSys
{
    public class SaveData
    {
    }
}
