namespace LaSys
{
    public class TalkPlay
    {
    }
}
