using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// The curve effectors of a shell.
    /// </summary>
    public class CurveEffector
    {
        public List<CE_Node> Effectors = new List<CE_Node>();

        public CE_Node find_node(string name)
        {
            return Effectors.Find(n => n.Name == name);
        }

        /// <summary>
        /// Moves every key of the selected effectors by val.
        /// </summary>
        public void move_effector(Vector3 val, Skeleton skel)
        {
            foreach (var node in Effectors)
            {
                if (!node.Select) continue;
                foreach (var key in node.Keys) key.m_effectorVector.Value += val;
            }
        }

        /// <summary>
        /// One line per effector (name, LocalID and ReferenceID as bone names), then one per key.
        /// </summary>
        public void save(string path, Skeleton skel)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var w = new StreamWriter(path))
            {
                foreach (var node in Effectors)
                {
                    w.WriteLine("effector\t" + node.Name + "\t" + skel.Nodes[node.LocalID].Name + "\t" + skel.Nodes[node.ReferenceID].Name);
                    foreach (var key in node.Keys)
                    {
                        w.WriteLine("key\t" + key.Name + "\t" + key.m_effectorVector.Value + "\t" + key.m_refVector.Value);
                    }
                }
            }
        }
    }
}
