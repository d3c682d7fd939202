namespace LaSys
{
    public class CharacterData
    {
    }
}
