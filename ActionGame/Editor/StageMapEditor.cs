/*
 * In-game stage map editor. init builds a debug window bound to the map's visibility, the edit
 * flag, tile ID, edit depth and size/offset fields, and wires the Save, Resize and shift buttons
 * to their handlers. While editing is on, update casts a ray from the mouse onto the Z slice
 * chosen by EditDepth, paints the cell under it, and rebuilds the map mesh. change_stage must be
 * called after a new map loads so the window's size fields match it. init must run before update,
 * change_stage and the button handlers, since they read the scene or window it stores.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using LaSys;
using LaSys.Device;
using static LaSys.WindowSys;

namespace ActionGame.Editor
{
    public class StageMapEditor
    {
        /// <summary>
        /// Z slice being edited; the window limits it to 0..CountZ-1 of the map as it was at init.
        /// </summary>
        IntObj m_posZ = new IntObj(0);
        Scene m_scene;
        int m_stageID;
        string m_stageMode = "normal";
        /// <summary>
        /// Public wrapper objects, so the window's Edit and SetID controls and the properties read
        /// and write one shared value.
        /// </summary>
        public BoolObj m_isEdit = new BoolObj(false);
        public IntObj m_setID = new IntObj(1);
        public int PosZ
        {
            get
            {
                return m_posZ.Value;
            }
        }
        public int StageID
        {
            get
            {
                return m_stageID;
            }
            set
            {
                m_stageID = value;
            }
        }
        public String StageMode
        {
            get
            {
                return m_stageMode;
            }
            set
            {
                m_stageMode = value;
            }
        }
        public bool IsEdit
        {
            get
            {
                return m_isEdit.Value;
            }
            set
            {
                m_isEdit.Value = value;
            }
        }
        public int SetID
        {
            get
            {
                return m_setID.Value;
            }
            set
            {
                m_setID.Value = value;
            }
        }
        Window m_winEditor;
        /// <summary>
        /// The range limits for SetID and EditDepth are fixed from the map at this call and are not
        /// refreshed by change_stage.
        /// </summary>
        public void init(Scene s)
        {
            m_scene = s;

            // ウィンドウシステム呼び出し
            StageMapDrawable smd = m_scene.StageMap;
            Window win = Root.add_window("StageMapEditor");
            win.add_value("Visibility", smd.m_visibility);
            win.add_value("Edit", m_isEdit);
            win.add_value("SetID", m_setID, 0, smd.StageMapModels.Count - 1);
            win.add_value("EditDepth", m_posZ, 0, smd.CountZ-1);
            win.add_button("Save").EventModifyParam += new ModifyParamHandler(push_button_save);
            // The size and offset fields hold copies of the map's values in new objects. Editing
            // them changes nothing until Resize reads them back.
            win.add_value("CountX", new IntObj(smd.CountX), 1, 100);
            win.add_value("CountY", new IntObj(smd.CountY), 1, 100);
            win.add_value("CountZ", new IntObj(smd.CountZ), 1, 100);
            win.add_value("OffsetX", new FloatObj(smd.Offset.X), -200, +200);
            win.add_value("OffsetY", new FloatObj(smd.Offset.Y), -200, +200);
            win.add_value("OffsetZ", new FloatObj(smd.Offset.Z), -200, +200);
            win.add_button("Resize").EventModifyParam += new ModifyParamHandler(push_button_resize);
            win.add_button("All Right").EventModifyParam += new ModifyParamHandler(push_button_all_right);
            win.add_button("All Left").EventModifyParam += new ModifyParamHandler(push_button_all_left);

            m_winEditor = win;
        }

        /// <summary>
        /// ステージ切り替え
        /// </summary>
        public void change_stage()
        {
            // Looks up each field by label, so the names must match those registered in init.
            StageMapDrawable smd = m_scene.StageMap;
            (m_winEditor.find_value("CountX").m_value as IntObj).Value = smd.CountX;
            (m_winEditor.find_value("CountY").m_value as IntObj).Value = smd.CountY; 
            (m_winEditor.find_value("CountZ").m_value as IntObj).Value = smd.CountZ;
            (m_winEditor.find_value("OffsetX").m_value as FloatObj).Value = smd.Offset.X;
            (m_winEditor.find_value("OffsetY").m_value as FloatObj).Value = smd.Offset.Y;
            (m_winEditor.find_value("OffsetZ").m_value as FloatObj).Value = smd.Offset.Z;
        }
        public void push_button_save(object o, EventArgs e)
        {
            // The path is built from the stage mode and a zero-padded four-digit ID; mode normal
            // and ID 7 give stage/normal/map0007.smp under the Content folder.
            string file = string.Format("../../../Content/stage/" + m_stageMode + "/map{0:0000}.smp", m_stageID);
            save(file);
        }
        public void push_button_resize(object o, EventArgs e)
        {
            StageMapDrawable smd = m_scene.StageMap;
            // Applies the window's counts first, then the offset, and then merge_mesh rebuilds the
            // geometry for the new layout.
            smd.resize(m_winEditor.get_int_value("CountX"),
                       m_winEditor.get_int_value("CountY"),
                       m_winEditor.get_int_value("CountZ"));
            Vector3 offset = Vector3.Zero;
            offset.X = m_winEditor.get_float_value("OffsetX");
            offset.Y = m_winEditor.get_float_value("OffsetY");
            offset.Z = m_winEditor.get_float_value("OffsetZ");
            smd.Offset  = offset;
            smd.merge_mesh();
        }
        public void push_button_all_right(object o, EventArgs e)
        {
            StageMapDrawable smd = m_scene.StageMap;
            int cx = smd.CountX;
            // Walks X from the highest index down, so each column is copied into i+1 before that
            // column itself is overwritten. Ascending order would smear column 0 across the whole
            // map. Column 0 keeps its old contents.
            for (int i = cx - 1; i >= 0; i--)
            {
                for (int j = 0; j < smd.CountY; j++)
                {
                    for (int k = 0; k < smd.CountZ; k++)
                    {
                        smd.set(i + 1, j, k, smd.get(i, j, k));
                    }
                }
            }
            smd.merge_mesh();
            foreach (Actor actor in m_scene.Actors)
            {
                // Actors move a fixed 5 units right, independent of map.UnitSize.
                actor.Position += Vector3.Right * 5.0f;
            }
        }
        public void push_button_all_left(object o, EventArgs e)
        {
            StageMapDrawable smd = m_scene.StageMap;
            int cx = smd.CountX;
            // Ascending order copies each column into i-1 before that column is overwritten. The
            // last column keeps its old contents.
            for (int i = 0; i < cx; i++)
            {
                for (int j = 0; j < smd.CountY; j++)
                {
                    for (int k = 0; k < smd.CountZ; k++)
                    {
                        smd.set(i - 1, j, k, smd.get(i, j, k));
                    }
                }
            }
            smd.merge_mesh();
            foreach (Actor actor in m_scene.Actors)
            {
                actor.Position += Vector3.Left * 5.0f;
            }
        }

        public void update()
        {
            if (!m_isEdit.Value)
            {
                return;
            }

            Camera cam = m_scene.ActiveCamera;
            StageMapDrawable map = m_scene.StageMap;
            MouseControl mc = MouseControl.Instance;

            if (mc.is_hold(MouseControl.EButton.Left) || mc.is_hold(MouseControl.EButton.Right))
            {
                // The left button paints the selected ID; the right button paints Block.ID.Air.
                int id = SetID;
                if (mc.is_hold(MouseControl.EButton.Right))
                {
                    id = (int)Block.ID.Air;
                }
                // The edit plane faces forward at the Z of the chosen slice, which is Offset.Z
                // plus the depth times the tile depth.
                Plane plane = new Plane(Vector3.Forward, map.Offset.Z + m_posZ.Value * map.UnitSize.Z);

                // マウス座標取得
                Vector2 mousePos = MouseControl.Instance.mouse_position;
                // レイを飛ばしてコリジョンチェック
                Ray ray;
                RayUtil.calc_cursor_ray(cam, mousePos, out ray);

                float? c = ray.Intersects(plane);
                // Null when the cursor ray doesn't meet the slice plane; nothing is painted then.
                if (c != null)
                {
                    Vector3 point = ray.Position + ray.Direction * c.Value;

                    // Cells are taken as centred on Offset plus index times UnitSize, so shifting
                    // back half a unit puts cell edges on whole multiples. For example, Offset.X 0
                    // and UnitSize.X 5 give an origin of -2.5, and X = 3 maps to floor(5.5 / 5) =
                    // 1.
                    Vector3 orgin = map.Offset - map.UnitSize * 0.5f;
                    // Floor, so points before the origin give a negative index, outside the map.
                    int indX = (int)System.Math.Floor((point.X - orgin.X) / map.UnitSize.X);
                    int indY = (int)System.Math.Floor((point.Y - orgin.Y) / map.UnitSize.Y);

                    // Skips the write when the cell already holds the ID, so holding the button
                    // doesn't rebuild the mesh every frame.
                    if (0 <= indX && indX < map.CountX &&
                        0 <= indY && indY < map.CountY &&
                        map.get(indX, indY, m_posZ.Value) != id)
                    {
                        map.set(indX, indY, m_posZ.Value, id);
                        map.merge_mesh();
                        map.update_instance();

                    }
                }
            }
        }
        public void save(string fileName)
        {
            StageMapDrawable map = m_scene.StageMap;

            // Writes the map dimensions, the actor count, and each actor's name, scale, rotation,
            // position and avatar ID to the console, one value per line.
            Console.WriteLine("version 2");

            Console.WriteLine("CountX" + map.CountX);
            Console.WriteLine("CountY" + map.CountY);
            Console.WriteLine("CountZ" + map.CountZ);

            Console.WriteLine(m_scene.Actors.Count);
            foreach (Actor actor in m_scene.Actors)
            {
                Console.WriteLine(actor.Name);
                Console.WriteLine(actor.Scale);
                Console.WriteLine(actor.Rot);
                Console.WriteLine(actor.Position);
                Console.WriteLine(actor.AvatarID);
            }
        }
    }
}
