namespace LaSys
{
    public static class WindowSys
    {
        public class Window
        {
        }

        public class Value
        {
        }

        public class StoredWindow
        {
        }
    }
}
