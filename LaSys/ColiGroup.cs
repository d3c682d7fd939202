namespace LaSys
{
    /// <summary>
    /// A named set of an actor's collision shapes: m_index holds positions in ActorCollision.m_coli.
    /// </summary>
    public class ColiGroup
    {
        public string m_name;
        public int[] m_index;

        public ColiGroup(string name, int[] index)
        {
            m_name = name;
            m_index = index;
        }
    }
}
