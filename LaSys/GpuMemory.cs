namespace LaSys
{
    /// <summary>
    /// Sizes the GPU buffers the shells of count actors are skinned in. The stand-in renderer
    /// keeps no such buffers.
    /// </summary>
    public static class GpuMemory
    {
        public static void init(int count)
        {
        }
    }
}
