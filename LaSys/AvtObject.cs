/*
 * Keeps a saved avatar as a tree of typed, named objects, each with a list of named values, and
 * moves it to and from a tab-separated text file. save writes the tree depth first, with each
 * object's params before its children and an "end" line closing it. load rebuilds the same nesting
 * with a stack of open objects. A param's kind word comes from the value's runtime type and is
 * read back by parse, so a value written as a float comes back as a float.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A saved avatar: a tree of objects (the editor windows, type "SWindow") holding named values.
    /// Stored as tab-separated text: "obj type name", "param kind name value", "end".
    /// </summary>
    public class AvtObject
    {
        public string m_type;
        public string m_name;
        public List<AvtParam> m_param = new List<AvtParam>();
        public List<AvtObject> m_child = new List<AvtObject>();

        public AvtObject()
        {
        }

        public AvtObject(string type, string name)
        {
            m_type = type;
            m_name = name;
        }

        /// <summary>
        /// This object or the nearest descendant (breadth first) of the type and name.
        /// </summary>
        public AvtObject find_obj(string type, string name)
        {
            var queue = new Queue<AvtObject>();
            queue.Enqueue(this);
            while (queue.Count > 0)
            {
                var obj = queue.Dequeue();
                // Breadth first means a match nearer the top wins over a deeper one, and among
                // equals the earlier child wins; no match gives null.
                if (obj.m_type == type && obj.m_name == name) return obj;
                foreach (var child in obj.m_child) queue.Enqueue(child);
            }
            return null;
        }

        public AvtParam find_param(string name)
        {
            // Gives the first param of that name, or null when there is none.
            return m_param.Find(p => p.m_name == name);
        }

        public void save(string path)
        {
            string dir = Path.GetDirectoryName(path);
            // A bare file name has no directory part, so nothing is created for it; StreamWriter
            // then replaces any existing file.
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            using (var writer = new StreamWriter(path))
            {
                write(writer);
            }
        }

        void write(TextWriter writer)
        {
            writer.WriteLine("obj\t" + m_type + "\t" + m_name);
            foreach (var p in m_param)
            {
                writer.WriteLine("param\t" + to_text(p.m_value) + "\t" + p.m_name + "\t" + value_text(p.m_value));
            }
            foreach (var child in m_child) child.write(writer);
            writer.WriteLine("end");
        }

        public static AvtObject load(string path)
        {
            var stack = new Stack<AvtObject>();
            AvtObject root = null;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] f = line.Split('\t');
                switch (f[0])
                {
                    case "obj":
                        var obj = new AvtObject(f[1], f[2]);
                        // Each obj line is attached to the innermost open object; with none open
                        // it becomes the root, so of several top-level objects the last one is
                        // kept.
                        if (stack.Count > 0) stack.Peek().m_child.Add(obj);
                        else root = obj;
                        stack.Push(obj);
                        break;
                    case "param":
                        // The fields are kind, name and value in that order: for a float named
                        // scale with the text 1.5, the open object gets scale = 1.5f.
                        stack.Peek().m_param.Add(new AvtParam(f[2], parse(f[1], f[3])));
                        break;
                    case "end":
                        stack.Pop();
                        break;
                }
            }
            // An empty file, or one with no obj line, yields an empty object rather than null.
            return root ?? new AvtObject();
        }

        static string to_text(object v)
        {
            if (v is bool) return "bool";
            if (v is float) return "float";
            if (v is int) return "int";
            if (v is Vector3) return "vector3";
            return "string";
        }

        static string value_text(object v)
        {
            var c = CultureInfo.InvariantCulture;
            // The round-trip format keeps every bit of the float, so parse gives back the same
            // value.
            if (v is float f) return f.ToString("R", c);
            if (v is Vector3 x) return x.X.ToString("R", c) + " " + x.Y.ToString("R", c) + " " + x.Z.ToString("R", c);
            return Convert.ToString(v, c);
        }

        static object parse(string kind, string text)
        {
            var c = CultureInfo.InvariantCulture;
            switch (kind)
            {
                case "bool": return bool.Parse(text);
                case "float": return float.Parse(text, c);
                case "int": return int.Parse(text, c);
                case "vector3":
                    string[] a = text.Split(' ');
                    return new Vector3(float.Parse(a[0], c), float.Parse(a[1], c), float.Parse(a[2], c));
                default: return text;
            }
        }
    }
}
