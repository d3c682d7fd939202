namespace SyriVo
{
    public class StorageComponent
    {
    }
}
