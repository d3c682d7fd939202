using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// The collision shapes of one kind of actor: spheres in the actor's space, each in one or
    /// more groups ("yarare", "osiai", "attack", ...) or ray sets ("ray_normal", "ray_crouch",
    /// "ray_yarare") that ActorCollision.create builds.
    /// </summary>
    public class ColiActorData
    {
        public class Entry
        {
            public Vector3 m_pos;
            public float m_radius;
            public string[] m_names;
        }

        public List<Entry> m_entries = new List<Entry>();

        /// <summary>
        /// Reads a text file of lines "x y z radius name name ...".
        /// </summary>
        public static ColiActorData load(string path)
        {
            ColiActorData data = new ColiActorData();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (w.Length < 5)
                {
                    continue;
                }
                Entry e = new Entry();
                e.m_pos = new Vector3(parse(w[0]), parse(w[1]), parse(w[2]));
                e.m_radius = parse(w[3]);
                e.m_names = w[4..];
                data.m_entries.Add(e);
            }
            return data;
        }

        static float parse(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }
    }
}
