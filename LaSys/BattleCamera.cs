namespace LaSys
{
    public class BattleCamera
    {
    }
}
