namespace ActionGame
{
    public static class GameSound
    {
    }
}
