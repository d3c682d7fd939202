namespace SyriVo
{
    public class Application
    {
    }
}
