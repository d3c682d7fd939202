using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LaSys.Device;

namespace LaSys
{
    /// <summary>
    /// The in-game editor windows: a tree under Root in which each window holds an ordered list of
    /// nodes, values and child windows. Values edit the owners' value objects in place. The open
    /// windows are laid out as an outline of rows from Root.Pos, which update drives with the mouse
    /// and draw writes with a sprite font.
    /// </summary>
    public static class WindowSys
    {
        public delegate void ModifyParamHandler(object sender, EventArgs e);

        public enum EValType
        {
            Bool,
            Float,
            Int,
            IntLimit,
            Slider = IntLimit,
            Vector,
            Vector3 = Vector,
            Color,
            Texture,
            TextureUV,
            StorageTexture,
            Parent,
            SaveData,
            Button,
        }

        private const float ROW_H = 20.0f;
        private const float INDENT = 16.0f;
        private const float NAME_W = 200.0f;
        private const float FIELD_W = 200.0f;
        private const float SLOT_W = 32.0f;

        public static Window Root { get; } = new Window("Root");

        private static Value s_drag;
        private static float s_dragX;

        public static Window add_window(string name)
        {
            return Root.add_window(name);
        }

        /// <summary>
        /// A left press on a window's head opens or closes it, on a button, bool, radio button or
        /// save slot acts at once, and on a slider starts a drag that sets the value from the mouse
        /// position until the button is released.
        /// </summary>
        public static void update()
        {
            MouseControl mouse = MouseControl.Instance;
            int mx, my;
            mouse.get_mouse_screen_pos(out mx, out my);
            if (s_drag != null)
            {
                if (mouse.is_hold(MouseControl.EButton.Left))
                {
                    s_drag.slide(mx - s_dragX);
                }
                else
                {
                    s_drag = null;
                    mouse.drag = false;
                }
                return;
            }
            if (!mouse.is_press(MouseControl.EButton.Left) || mouse.is_drag())
            {
                return;
            }

            var rows = new List<(Value value, float x)>();
            layout(Root, Root.Pos.X, rows);
            int i = (int)Math.Floor((my - Root.Pos.Y) / ROW_H);
            if (i < 0 || i >= rows.Count)
            {
                return;
            }
            Value v = rows[i].value;
            float fieldX = rows[i].x + NAME_W;
            if (v.Parent.Head == v)
            {
                v.Parent.m_open = !v.Parent.m_open;
            }
            else if (!v.ReadOnly && v.press(mx - fieldX))
            {
                s_drag = v;
                s_dragX = fieldX;
                mouse.drag = true;
                v.slide(mx - fieldX);
            }
        }

        /// <summary>
        /// Draws the rows as update lays them out: a window's head with + or - for closed or open,
        /// a value's name with its value beside it.
        /// </summary>
        public static void draw(SpriteFont font, SpriteBatch batch)
        {
            var rows = new List<(Value value, float x)>();
            layout(Root, Root.Pos.X, rows);
            for (int i = 0; i < rows.Count; i++)
            {
                Value v = rows[i].value;
                Vector2 pos = new Vector2(rows[i].x, Root.Pos.Y + i * ROW_H);
                bool head = v.Parent.Head == v;
                batch.DrawString(font, (head ? (v.Parent.m_open ? "- " : "+ ") : "") + (v.DisplayName ?? v.Name), pos, v.Color);
                if (!head)
                {
                    batch.DrawString(font, v.text(), pos + new Vector2(NAME_W, 0.0f), v.Color);
                }
            }
        }

        private static void layout(Window win, float x, List<(Value, float)> rows)
        {
            foreach (Node n in win.Nodes)
            {
                Window w = n as Window;
                rows.Add((w != null ? w.Head : (Value)n, x));
                if (w != null && w.m_open)
                {
                    layout(w, x + INDENT, rows);
                }
            }
        }

        public class Node
        {
            public string Name;
            public object Tag;

            public Window Parent { get; internal set; }

            public event ModifyParamHandler EventModifyParam;
            public event ModifyParamHandler EventLoadTiming;

            /// <summary>
            /// Position among the parent's nodes.
            /// </summary>
            public int id
            {
                get { return Parent.get_node_id(this); }
            }

            public void move(int pos)
            {
                move(Parent, pos);
            }

            /// <summary>
            /// Takes the node out of its window and inserts it into another at pos.
            /// </summary>
            public void move(Window to, int pos)
            {
                Parent.Nodes.Remove(this);
                to.Nodes.Insert(pos, this);
                Parent = to;
            }

            internal void raise_modify()
            {
                EventModifyParam?.Invoke(this, EventArgs.Empty);
            }

            internal void raise_load_timing()
            {
                EventLoadTiming?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Removes from a window by operator: win.node -= node, win.window -= "name".
        /// </summary>
        public class Remover<T>
        {
            private Action<T> m_remove;

            internal Remover(Action<T> remove)
            {
                m_remove = remove;
            }

            public static Remover<T> operator -(Remover<T> r, T item)
            {
                r.m_remove(item);
                return r;
            }
        }

        public class Window : Node
        {
            public List<Node> Nodes = new List<Node>();
            public Value Head;
            public Vector2 Pos;
            public bool IsLoadable = true;
            internal bool m_open;

            public Remover<Node> node;
            public Remover<string> window;

            internal Window(string name)
            {
                Name = name;
                Head = new Value(EValType.Button, name, null) { Parent = this };
                node = new Remover<Node>(n => Nodes.Remove(n));
                window = new Remover<string>(s => Nodes.RemoveAll(n => n is Window && n.Name == s));
            }

            public List<Window> Children
            {
                get { return Nodes.OfType<Window>().ToList(); }
            }

            public List<Value> Values
            {
                get { return Nodes.OfType<Value>().ToList(); }
            }

            private T add<T>(T n) where T : Node
            {
                n.Parent = this;
                Nodes.Add(n);
                return n;
            }

            public Window add_window(string name)
            {
                return add(new Window(name));
            }

            public Value add_value(string name, BoolObj value)
            {
                return add(new Value(EValType.Bool, name, value));
            }

            public Value add_value(string name, FloatObj value, float min, float max)
            {
                return add(new Value(EValType.Float, name, value) { m_min = min, m_max = max });
            }

            public Value add_value(string name, IntObj value, int min, int max)
            {
                return add(new Value(EValType.IntLimit, name, value) { m_min = min, m_max = max });
            }

            public Value add_vector3(string name, Vector3Obj value, Vector3 min, Vector3 max)
            {
                return add(new Value(EValType.Vector, name, value) { m_vmin = min, m_vmax = max });
            }

            public Value add_color(string name, ColorObj value)
            {
                return add(new Value(EValType.Color, name, value));
            }

            /// <summary>
            /// One choice of a radio group: every button of the group shares value, and pressing
            /// this one sets it to number.
            /// </summary>
            public Value add_radio_button(string name, IntObj value, int number)
            {
                return add(new Value(EValType.Int, name, value) { m_number = number });
            }

            public Button add_button(string name)
            {
                return add(new Button(name));
            }

            /// <summary>
            /// A marker node that only holds a place in the list.
            /// </summary>
            public Value add_tag(string name)
            {
                return add(new Value(EValType.Button, name, null));
            }

            public Value add_texture(string name, string textureName, bool isStorage = false)
            {
                return add(new Value(isStorage ? EValType.StorageTexture : EValType.Texture, name, textureName));
            }

            /// <summary>
            /// A bone of skeleton, held as its node id.
            /// </summary>
            public Value add_parent(string name, int nodeID, AttachContext context, Skeleton skeleton)
            {
                return add(new Value(EValType.Parent, name, nodeID) { m_skeleton = skeleton });
            }

            /// <summary>
            /// A row of save slots of folder; a press picks a slot, puts its index in m_max and
            /// raises the event.
            /// </summary>
            public Value add_savedate(string name, string folder)
            {
                return add(new Value(EValType.SaveData, name, folder));
            }

            public Node find_node(string name)
            {
                return Nodes.Find(n => n.Name == name);
            }

            public Value find_value(string name)
            {
                return Nodes.Find(n => n is Value && n.Name == name) as Value;
            }

            public Window find_window(string name)
            {
                return Nodes.Find(n => n is Window && n.Name == name) as Window;
            }

            public int get_node_id(Node n)
            {
                return Nodes.IndexOf(n);
            }

            public int get_int_value(string name)
            {
                return ((IntObj)find_value(name).m_value).Value;
            }

            public float get_float_value(string name)
            {
                return ((FloatObj)find_value(name).m_value).Value;
            }

            public Vector3 get_vector3_value(string name)
            {
                return ((Vector3Obj)find_value(name).m_value).Value;
            }

            public void remove_all_window()
            {
                Nodes.RemoveAll(n => n is Window);
            }

            public void remove_all_value()
            {
                Nodes.RemoveAll(n => n is Value);
            }

            /// <summary>
            /// Raises EventLoadTiming of this window and of its values, once a load has written
            /// them.
            /// </summary>
            public void load_timing_event()
            {
                raise_load_timing();
                Values.ForEach(v => v.raise_load_timing());
            }

            /// <summary>
            /// Writes the window tree as an AvtObject file: one "SWindow" per window with its
            /// values as params, as AvatarControl.load reads it back.
            /// </summary>
            public void save_bin(string path)
            {
                to_avt().save(path);
            }

            private AvtObject to_avt()
            {
                var obj = new AvtObject("SWindow", Name);
                foreach (Value v in Values.Where(x => x.Type != EValType.Button && x.Type != EValType.SaveData))
                {
                    obj.m_param.Add(new AvtParam(v.Name, v.Type == EValType.Parent ? v.bone_name() : v.content()));
                }
                Children.ForEach(c => obj.m_child.Add(c.to_avt()));
                return obj;
            }
        }

        public class Value : Node
        {
            public string DisplayName;
            public EValType Type;
            public object m_value;
            public float m_min;
            public float m_max;
            public bool ReadOnly;
            public Color Color = Color.White;
            internal Vector3 m_vmin;
            internal Vector3 m_vmax;
            internal int m_number;
            internal Skeleton m_skeleton;

            internal Value(EValType type, string name, object value)
            {
                Type = type;
                Name = name;
                m_value = value;
            }

            public void modify_texture(string name)
            {
                m_value = name;
            }

            public void modify_parent(int nodeID)
            {
                m_value = nodeID;
            }

            public void modify_parent(string boneName)
            {
                m_value = m_skeleton.get_node_id(boneName);
            }

            internal string bone_name()
            {
                int nodeID = (int)m_value;
                return nodeID >= 0 ? m_skeleton.Nodes[nodeID].Name : null;
            }

            /// <summary>
            /// The plain value held: a value object's Value, or m_value itself.
            /// </summary>
            internal object content()
            {
                switch (m_value)
                {
                    case BoolObj b: return b.Value;
                    case FloatObj f: return f.Value;
                    case IntObj i: return i.Value;
                    case Vector3Obj v: return v.Value;
                    case ColorObj c: return c.Value;
                    default: return m_value;
                }
            }

            internal string text()
            {
                switch (Type)
                {
                    case EValType.Button:
                    case EValType.SaveData:
                        return "";
                    case EValType.Int:
                        return ((IntObj)m_value).Value == m_number ? "(*)" : "( )";
                    default:
                        return Convert.ToString(content(), CultureInfo.InvariantCulture);
                }
            }

            private void changed()
            {
                raise_modify();
                Parent.raise_modify();
            }

            /// <summary>
            /// Acts on a press fieldX pixels right of the value's field; true when it starts a
            /// slider drag instead.
            /// </summary>
            internal bool press(float fieldX)
            {
                switch (Type)
                {
                    case EValType.Button:
                        changed();
                        return false;
                    case EValType.Bool:
                        ((BoolObj)m_value).Value = !((BoolObj)m_value).Value;
                        changed();
                        return false;
                    case EValType.Int:
                        ((IntObj)m_value).Value = m_number;
                        changed();
                        return false;
                    case EValType.SaveData:
                        if (fieldX < 0.0f) return false;
                        m_max = (int)(fieldX / SLOT_W);
                        changed();
                        return false;
                    case EValType.Float:
                    case EValType.IntLimit:
                    case EValType.Vector:
                    case EValType.Color:
                        return fieldX >= 0.0f && fieldX < FIELD_W;
                    default:
                        return false;
                }
            }

            /// <summary>
            /// Sets the value from the mouse fieldX pixels into its field, clamped to the range. A
            /// vector's field is split in three parts for X, Y and Z, a colour's in four for R, G,
            /// B and A.
            /// </summary>
            internal void slide(float fieldX)
            {
                switch (m_value)
                {
                    case FloatObj f:
                        f.Value = lerp(m_min, m_max, fieldX, FIELD_W);
                        break;
                    case IntObj i:
                        i.Value = (int)Math.Round(lerp(m_min, m_max, fieldX, FIELD_W));
                        break;
                    case Vector3Obj v:
                        {
                            float[] a = { v.X, v.Y, v.Z };
                            slide_part(a, new[] { m_vmin.X, m_vmin.Y, m_vmin.Z }, new[] { m_vmax.X, m_vmax.Y, m_vmax.Z }, fieldX);
                            v.Value = new Vector3(a[0], a[1], a[2]);
                            break;
                        }
                    case ColorObj c:
                        {
                            float[] a = { c.Value.R, c.Value.G, c.Value.B, c.Value.A };
                            slide_part(a, new float[4], new[] { 255.0f, 255.0f, 255.0f, 255.0f }, fieldX);
                            c.Value = new Color((int)a[0], (int)a[1], (int)a[2], (int)a[3]);
                            break;
                        }
                }
                changed();
            }

            private static float lerp(float min, float max, float x, float width)
            {
                return MathHelper.Lerp(min, max, MathHelper.Clamp(x / width, 0.0f, 1.0f));
            }

            private static void slide_part(float[] a, float[] min, float[] max, float fieldX)
            {
                float width = FIELD_W / a.Length;
                int k = (int)MathHelper.Clamp((float)Math.Floor(fieldX / width), 0, a.Length - 1);
                a[k] = lerp(min[k], max[k], fieldX - k * width, width);
            }
        }

        public class Button : Value
        {
            internal Button(string name)
                : base(EValType.Button, name, null)
            {
            }
        }

        /// <summary>
        /// A copy of a window tree's values, matched back by position in Nodes (see
        /// AvatarControl.load_from_mergemodel).
        /// </summary>
        public class StoredWindow
        {
            public class StoredParam
            {
                public int m_valueID;
                public object m_value;
            }

            public string m_name;
            public int m_winID;
            public StoredParam[] m_params;
            public StoredWindow[] m_children;

            public static StoredWindow create(Window win)
            {
                return create(win, -1);
            }

            private static StoredWindow create(Window win, int winID)
            {
                var stored = new StoredWindow { m_name = win.Name, m_winID = winID };
                stored.m_params = win.Values.Select(v => new StoredParam { m_valueID = win.get_node_id(v), m_value = v.content() }).ToArray();
                stored.m_children = win.Children.Select(c => create(c, win.get_node_id(c))).ToArray();
                return stored;
            }
        }
    }
}
