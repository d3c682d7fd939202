namespace LaSys
{
    /// <summary>
    /// One vertex's weight in an envelope.
    /// </summary>
    public struct WeightVertex
    {
        public int m_nVertex;
        public float m_fWeight;
    }
}
