namespace LaSys
{
    /// <summary>
    /// One save slot: its file name, whether data is stored there, and its thumbnail.
    /// </summary>
    public class SaveUnit
    {
        public string Name;
        public bool Exist;
        public Sprite Sprite;
    }
}
