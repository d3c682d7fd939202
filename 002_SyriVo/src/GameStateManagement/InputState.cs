namespace GameStateManagement
{
    public class InputState
    {
    }
}
