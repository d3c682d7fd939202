namespace GameStateManagement
{
    public class ScreenManager
    {
    }
}
