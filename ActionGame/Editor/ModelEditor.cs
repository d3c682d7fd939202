/*
 * Builds an in-game editor for character models and their clothing, driven by a window tree. The
 * constructor poses a prototype skeleton and creates an attach context. It then adds one child
 * window per model file found under "model" in the archive, skipping the savedata and thumbnail
 * folders, and a save-slot window, and finally loads slot save0000. Each model window binds
 * visibility, per-mesh shader, culling, material and texture values, shape weights and a transform
 * to handlers that either rebuild the merged mesh or only copy material data into it. Loading
 * walks the saved object tree alongside the window tree, then refreshes transforms, environment
 * texture, window colours and the merged mesh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using LaSys;
using LaSys.Device;
using static LaSys.WindowSys;

namespace ActionGame.Editor
{
    /// <summary>
    /// Handlers find their model through window names: every model window is named with the same
    /// string passed to add_model, so find_model(window.Name) works for that window and, via
    /// Parent, for its mesh and Transform windows.
    /// </summary>
    public class ModelEditor
    {
        /// <summary>
        /// Content manager given to the constructor; used by add_model and when reading save files
        /// in load.
        /// </summary>
        ContentManager m_content;

        /// <summary>
        /// Root editor window; its children are the model windows and the SaveData window, and load
        /// matches this tree against the saved "SWindow" objects.
        /// </summary>
        Window      m_modelWin;

        /// <summary>
        /// Shared by the Visibility property and the window's "Visibility" value, so toggling
        /// either changes both; it starts false, so render draws nothing until it is switched on.
        /// </summary>
        BoolObj  m_visibility;
        public bool Visibility
        {
            get { return m_visibility.Value; }
            set { m_visibility.Value = value; }
        }

        /// <summary>
        /// One skeleton shared by every model; it is passed to add_model, merge_mesh and
        /// render_merge_mesh.
        /// </summary>
        Skeleton    m_skel;

        /// <summary>
        /// Holds the models, shells, attach records, environment texture index and ambience that
        /// the window values edit.
        /// </summary>
        AttachContext m_atContext;
        public AttachContext AttachContext
        {
            get { return m_atContext; }
        }

        public ModelEditor(ContentManager content)
        {
            m_visibility = new BoolObj(false);

            m_content = content;

            // スケルトン生成
            m_skel = Skeleton.create_skeleton_proto_only();
            // Posed at time 0 and copied for rendering; render repeats these two calls every
            // frame.
            m_skel.calc_skeleton(0.0f);
            m_skel.copy_for_render();

            m_atContext = new AttachContext("model");

            m_modelWin = Root.add_window("ModelEditor");
            m_modelWin.Head.DisplayName = "モデルエディタ";
            m_modelWin.add_value("Visibility", m_visibility);
            m_modelWin.add_vector3("Ambience", m_atContext.m_CharAmbience, new Vector3(0.0f), new Vector3(2.0f));
            // The slider spans every index of the cube texture list. Calling modify_env_tex right
            // after sets EnvTex at start-up instead of waiting for the first edit.
            Value envTexValue = m_modelWin.add_value("EnvTex", m_atContext.m_envTexIndex, 0, TextureList.TexCubeList.Count - 1);
            envTexValue.EventModifyParam += modify_env_tex;
            modify_env_tex(null, EventArgs.Empty);

            // Model読み込み
            ArcContentLoader arc = LaGraphic.ContentManager as ArcContentLoader;
            List<string> files = arc.FindFiles("model");
            // Substring(6) drops the first six characters of the directory, i.e. "model" plus one
            // separator; for a file in model/shirt named a, folderName is "shirt" and the window
            // and model name become "shirt/a".
            foreach (string str in files)
            {
                // ディレクトリを抽出
                string folderName = Path.GetDirectoryName(str).Substring(6);

                // Save dataならとりあえず読み飛ばし
                if (folderName == "savedata") continue;
                if (folderName == "thumbnail") continue;

                // ファイル名を抽出
                string fileName = Path.GetFileNameWithoutExtension(str);

                // The window name and the model name are the same string, which is what the
                // handlers' find_model lookups depend on.
                Window childWin = m_modelWin.add_window(folderName + "/" + fileName);
                init_model_window(childWin, folderName + "/" + fileName);
            }

            {
                Window savedataWind = m_modelWin.add_window("SaveData");
                savedataWind.Head.DisplayName = "セーブデータ";
                // The SaveData object is stored in the value's Tag so push_save_data can reach the
                // slot list from the event sender.
                Value v = savedataWind.add_savedate("Savedata", "model");
                v.Tag = new SaveData("model", m_content);
                v.EventModifyParam += push_save_data;

                // デフォルトで現れている服を読み込み
                load("model/savedata/save0000", m_content);
                m_atContext.merge_mesh(m_skel);
            }
        }

        /// <summary>
        /// Keeps the index inside the cube list before indexing: with 3 textures, a saved index of
        /// 5 is reset to 0 and texture 0 becomes EnvTex.
        /// </summary>
        public void modify_env_tex(object o, EventArgs e)
        {
            if (m_atContext.m_envTexIndex.Value >= TextureList.TexCubeList.Count)
            {
                m_atContext.m_envTexIndex.Value = 0;
            }

            m_atContext.EnvTex = TextureList.TexCubeList[m_atContext.m_envTexIndex.Value];
        }

        /// <summary>
        /// 当たり判定の可視表示設定のための関数
        /// </summary>
        public void modify_model_visible(object o, EventArgs e)
        {
            // The sender is the Visibility value; its parent window's name is the model name. The
            // merged mesh is rebuilt only when that model exists, so the new visibility shows.
            Value v = o as Value;
            Window parentWin = v.Parent;

            AtModel model = m_atContext.find_model(parentWin.Name);
            if (model != null)
            {
                m_atContext.merge_mesh(m_skel);
            }
        }

        /// <summary>
        /// 当たり判定の可視表示設定時にウィンドウの文字色を変更させる関数
        /// </summary>
        public void modify_model_visible_color(object o, EventArgs e)
        {
            // Paints the model window header light pink while the model is visible and light sky
            // blue while hidden; also called from init_visibility_window_color to set colours
            // after a load.
            Value v = o as Value;
            Window winMesh = v.Parent;

            AtModel model = m_atContext.find_model(winMesh.Name);
            if (model != null)
            {
                if( model.Visibility )
                {
                    winMesh.Head.Color = Color.LightPink;
                }
                else
                {
                    winMesh.Head.Color = Color.LightSkyBlue;
                }
            }
        }

        /// <summary>
        /// 服のアタッチを実行するイベント
        /// </summary>
        public void push_button_attach(object o, EventArgs e)
        {
            // Attaches this one model against the current shells. ToList makes a local list
            // because apply_attach takes the shell list by ref, which needs a variable.
            Value v = o as Value;
            Window winMesh = v.Parent;

            AtModel model = m_atContext.find_model(winMesh.Name);
            List<LaShell> shells = m_atContext.Shells.ToList<LaShell>();
            List<AtModel> models = new List<AtModel>();
            models.Add(model);

            AtAttach atAttach = m_atContext.apply_attach(ref models, ref shells);

            // 登録してある情報だけの場合は、ごみになってしまうのでデータ登録を消す
            m_atContext.m_aAttach.Remove(atAttach);
        }

        /// <summary>
        /// Applies the mesh window's Texture and BumpTex values to the material. For each, the name
        /// is copied in and looked up with getInfo; if an InfoTex exists, its Dest texture is
        /// loaded, otherwise the texture with that name. The texture is reloaded on every call, but
        /// true is returned only if a name changed: going from "a" to "b" stores the new UV info
        /// and returns true, which makes the caller rebuild the merged mesh.
        /// </summary>
        public bool modify_texture_info(Window winMesh, MD_MeshExt meshExt, MD_MaterialData material)
        {
            bool bUpdateMesh = false;

            Value v = winMesh.find_value("Texture");
            Value vBump = winMesh.find_value("BumpTex");

            if (v != null)
            {
                string oldName = material.m_texName;
                material.m_texName = (string)v.m_value;

                // getInfo takes the name by ref, so the name stored in the material and compared
                // below is the one it leaves behind.
                InfoTex info = InfoTexList.Instance.getInfo(ref material.m_texName);
                if (info != null)
                {
                    material.m_tex2D = (Texture2D)TextureList.get(info.Dest);
                }
                else
                {
                    material.m_tex2D = (Texture2D)TextureList.get(material.m_texName);
                }

                if (oldName != material.m_texName)
                {
                    material.m_modifyUV = info;
                    bUpdateMesh = true;
                }
            }

            // Same steps as above for the bump map, using m_texBumpName, m_texBump and
            // m_modifyBumpUV.
            if (vBump != null)
            {
                string oldName = material.m_texBumpName;
                material.m_texBumpName = (string)vBump.m_value;

                InfoTex info = InfoTexList.Instance.getInfo(ref material.m_texBumpName);
                if (info != null)
                {
                    material.m_texBump = (Texture2D)TextureList.get(info.Dest);
                }
                else
                {
                    material.m_texBump = (Texture2D)TextureList.get(material.m_texBumpName);
                }

                if (oldName != material.m_texBumpName)
                {
                    material.m_modifyBumpUV = info;
                    bUpdateMesh = true;
                }
            }

            return bUpdateMesh;
        }

        /// <summary>
        /// 描画データを再生成する
        /// </summary>
        public void recreate_merge_mesh(object o, EventArgs e)
        {
            m_atContext.merge_mesh(m_skel);
        }

        /// <summary>
        /// Window内のデータを変更した際に呼ばれるイベント
        /// PramというよりはObject
        /// </summary>
        public void modify_param_object(object o, EventArgs e)
        {
            // The handler is attached to model windows and mesh windows, so the sender is cast to
            // Window; texture work happens only when it is a mesh window whose parent is a model
            // window.
            Window win = (Window)o;
            bool bUpdateMerge = false;

            if (win != null)
            {
                Window winModel = win.Parent;

                AtModel model = m_atContext.find_model(winModel.Name);
                if (model != null)
                {
                    int materialIndex = 0;
                    // Meshes and materials are parallel lists: materialIndex advances for every
                    // mesh, so mesh i always uses Materials[i].
                    foreach (MD_MeshExt ext in model.Model.Meshes)
                    {
                        Window winMesh = winModel.find_window(ext.Name);
                        if (winMesh == win)
                        {
                            bUpdateMerge = modify_texture_info(winMesh, ext, model.Materials[materialIndex]);
                            
                        }
                        materialIndex++;
                    }
                }
            }
            
            // A changed texture name needs a full merge rebuild; any other edit, such as material
            // constants, only copies material data into the existing merged mesh.
            if( bUpdateMerge )
            {
                m_atContext.merge_mesh(m_skel);
            }
            else
            {
                m_atContext.merge_mesh_material_copy();
            }
        }

        public void modify_param_transform(object o, EventArgs e)
        {
            // The sender is a Transform window; its parent is the model window whose transform is
            // recalculated from the edited values.
            Window win = o as Window;
            Window winModel = win.Parent;
            AtModel model = m_atContext.find_model(winModel.Name);

            if (model != null)
            {
                model.m_transformObj.calc_matrix();
            }
        }

        /// <summary>
        /// Binds scale (0 to 10), rotation (-180 to 180) and translation (-20 to 20) directly to
        /// the model's transform object; the window handler then rebuilds the matrix from them.
        /// </summary>
        public void init_add_transform(Window parentWin, AtModel atModel)
        {
            Window winChild = parentWin.add_window("Transform");
            winChild.add_vector3("Scaling", atModel.m_transformObj.m_scl, new Vector3(0.0f), new Vector3(10.0f));
            winChild.add_vector3("Rotation", atModel.m_transformObj.m_rot, new Vector3(-180.0f), new Vector3(180.0f));
            winChild.add_vector3("Translation", atModel.m_transformObj.m_pos, new Vector3(-20.0f), new Vector3(20.0f));
            winChild.EventModifyParam += modify_param_transform;
        }

        public void init_model_window(Window win, string name)
        {
            // 自分の文言が変更されたとき
            win.EventModifyParam += modify_param_object;

            // If add_model returns null, the window keeps only the modify_param_object handler and
            // gets no values.
            AtModel model = m_atContext.add_model(m_content, m_skel, name);

            if (model != null)
            {
                // モデルの当たり判定を表示するかどうか
                Value valVisibility = win.add_value("Visibility", model.VisibilityObj);
                // Both handlers run on each toggle: the first rebuilds the merged mesh, the second
                // recolours the header.
                valVisibility.EventModifyParam += modify_model_visible;
                valVisibility.EventModifyParam += modify_model_visible_color;

                int materialIndex = 0;
                // Creates one mesh window per sub-mesh in mesh order; unnamed meshes are all
                // called "NoName", so find_window and the name checks cannot tell them apart.
                foreach (MD_MeshExt subMesh in model.Model.Meshes)
                {
                    MD_MaterialData md = model.Materials[materialIndex];

                    // 表示名が登録されていないのならば、デフォルト名を適用する
                    string meshName;
                    if (subMesh.Name != null)
                    {
                        meshName = subMesh.Name;
                    }
                    else
                    {
                        meshName = "NoName";
                    }

                    Window wSubMesh = win.add_window(meshName);
                    wSubMesh.EventModifyParam += modify_param_object;

                    // メッシュデータごとにシェーダー関係のデータを映すウィンドウを生成する
                    // シェーダータイプ
                    Value v;
                    {
                        Window shaderWin = wSubMesh.add_window("Shader");
                        shaderWin.Head.DisplayName = "シェーダー";

                        // One radio button for each of the first three ShaderType values (0 to 2),
                        // all bound to m_shaderType, each storing its own integer.
                        for (int i = 0; i < 3; i++)
                        {
                            ShaderType t = (ShaderType)i;
                            shaderWin.add_radio_button(t.ToString(), md.m_shaderType, (int)t);
                        }

                        // Shader, culling and draw-priority edits trigger a full merge rebuild.
                        // The material constants and textures below have no handler of their own
                        // here, so they are handled by the mesh window's modify_param_object.
                        shaderWin.EventModifyParam += recreate_merge_mesh;

                        // カリング設定
                        v = wSubMesh.add_radio_button("CullNone", md.m_cullMode, (int)CullMode.None);
                        v.EventModifyParam += recreate_merge_mesh;
                        v.DisplayName = "両面描画";

                        v = wSubMesh.add_radio_button("CullCounterClockwiseFace", md.m_cullMode, (int)CullMode.CullCounterClockwiseFace);
                        v.EventModifyParam += recreate_merge_mesh;
                        v.DisplayName = "表面描画";

                        // ソートプライオリティ
                        v = wSubMesh.add_value("DrawPriority", md.m_drawPriority, 1, 10);
                        v.EventModifyParam += recreate_merge_mesh;
                        v.DisplayName = "描画優先度";

                        // マテリアルの定数群
                        // マックス値はスライダーで見やすく調整してあるだけで、実際はもっと大きくても問題ない
                        wSubMesh.add_vector3("DIFFUSE", md.m_diffuse, new Vector3(0.0f), new Vector3(2.0f));
                        wSubMesh.add_value("ALPHA", md.m_alpha, 0.0f, 1.0f);
                        wSubMesh.add_vector3("AMBIENT", md.m_ambient, new Vector3(0.0f), new Vector3(2.0f));
                        wSubMesh.add_vector3("SPECULAR", md.m_specular, new Vector3(0.0f), new Vector3(2.0f));
                        wSubMesh.add_value("SPECPOWER", md.m_specularPower, 0.0f, 500.0f);
                        wSubMesh.add_value("REFLECTION", md.m_reflection, 0.0f, 2.0f);
                        wSubMesh.add_value("SPEC_NUM", md.m_specNum, 0, 8);
                        wSubMesh.add_value("ShadowFactor", md.m_shadowFactor, 0.0f, 2.0f);
                        wSubMesh.add_value("BumpFactor", md.m_bumpFactor, -10.0f, 10.0f);
                        wSubMesh.add_texture("Texture", md.m_texName);
                        wSubMesh.add_texture("BumpTex", md.m_texBumpName);
                    }
                    materialIndex++;
                }

                // モデルのシェイプ関り=================================================================
                {
                    // シェイプ補間関係
                    if (model.ShapeWeight.m_weight.Count > 0)
                    {
                        // Interpolation mode and linear weight exist only for models with shape
                        // weights; one slider per weight follows, named Shape0, Shape1 and so on,
                        // each from -3 to 3.
                        win.add_radio_button("Linear", model.ShapeWeight.m_interpType, (int)EShapeInterp.Linear);
                        win.add_radio_button("Weight", model.ShapeWeight.m_interpType, (int)EShapeInterp.Weight);
                        win.add_value("LinearWeight", model.ShapeWeight.m_linearWeight, -3.0f, 3.0f);

                        // ウェイトをその数だけ生成する
                        for (int i = 0; i < model.ShapeWeight.m_weight.Count; i++)
                        {
                            win.add_value("Shape" + i, model.ShapeWeight.m_weight[i], -3.0f, 3.0f);
                        }
                    }
                    // Every model gets a Transform window, whether or not it has shapes.
                    init_add_transform(win, model);
                }
            }
        }

        /// <summary>
        /// Handles a click on a save slot. The slot index is read from the value's m_max. A left
        /// press on an existing slot loads it if its .avb file is under Content. A right
        /// double-click on any slot marks it empty and shows the no-data icon; no file is removed
        /// here.
        /// </summary>
        public void push_save_data(object o, EventArgs e)
        {
            Value valSaveData = o as Value;

            if (valSaveData != null)
            {

                SaveData saveDate = valSaveData.Tag as SaveData;
                int index = (int)valSaveData.m_max;
                SaveUnit unit = saveDate.Units[index];

                MouseControl mouse = MouseControl.Instance;

                // If FolderName is "model" and the slot is "save0001", this gives
                // "model/savedata/save0001", and the file checked below is
                // Content/model/savedata/save0001.avb.
                string folderFileName = m_atContext.FolderName + "/savedata/" + unit.Name;

                if (unit.Exist)
                {
                    // 左クリックでロードが成功
                    if (mouse.is_press(MouseControl.EButton.L))
                    {
                        if (File.Exists("Content/" + folderFileName + ".avb"))
                        {
                            load(folderFileName, m_content);
                        }
                    }
                }
                else
                {
                    // For an empty slot the left-press check still runs, but its result is
                    // discarded.
                    mouse.is_press(MouseControl.EButton.L);
                }

                // ダブルクリックで削除
                if (mouse.is_dblclk(MouseControl.EButton.R))
                {
                    unit.Exist = false;
                    unit.Sprite = new Sprite("NO_DATA_ICON");
                }
            }
        }

        /// <summary>
        /// Walks the window tree recursively. Windows with a Visibility value get their header
        /// colour set. Windows with a Texture value are treated as mesh windows: textures are
        /// applied to every mesh of the parent model with the same name. The return value of
        /// modify_texture_info is ignored because load rebuilds the merged mesh afterwards.
        /// </summary>
        public void init_visibility_window_color(Window win)
        {
            Value valVisibility = win.find_value("Visibility");
            if (valVisibility != null)
            {
                modify_model_visible_color(valVisibility, EventArgs.Empty);
            }
            
            Value valTexture = win.find_value("Texture");
            if (valTexture != null )
            {
                Window winMesh = win;
                Window winModel = winMesh.Parent;
                AtModel model = m_atContext.find_model(winModel.Name);

                if (model != null)
                {
                    for (int i = 0; i < model.Model.Meshes.Count; i++)
                    {
                        if (model.Model.Meshes[i].Name == winMesh.Name)
                        {
                            modify_texture_info(winMesh, model.Model.Meshes[i], model.Materials[i]);
                        }
                    }
                }
            }

            // モデルの子に当たる部位のウィンドウ
            foreach (Window child in win.Children)
            {
                init_visibility_window_color(child);
            }
        }

        /// <summary>
        /// Loads a saved avatar object, finds the "SWindow" object named "ModelEditor" and copies
        /// its values into the window tree. Then it refreshes transforms, re-checks the environment
        /// texture index, reapplies colours and textures, and rebuilds the merged mesh. If no such
        /// object exists, the values stay as they were, but the refresh still runs.
        /// </summary>
        public void load(string fileName, ContentManager Content)
        {
            // アバター構成ファイル読み込み
            AvtObject objCharStatus = Content.Load<AvtObject>(fileName);
            AvtObject editWin = objCharStatus.find_obj("SWindow", "ModelEditor");
            if (editWin != null)
            {
                load_for_model_node(editWin, m_modelWin);
            }

            // 装備し直す
            m_atContext.update_transform();

            modify_env_tex(null, EventArgs.Empty);
            init_visibility_window_color(m_modelWin);

            m_atContext.merge_mesh(m_skel);
        }

        /// <summary>
        /// モデルウィンドウに記録されているセーブデータを再現する
        /// </summary>
        private void load_for_model_node(AvtObject objAvatarSys, Window win)
        {
            // Each value is matched by name to a parameter of the same saved object, and the
            // parameter is cast to the value's type. Slider values are stored as integers. Values
            // with no saved parameter keep their current setting.
            foreach (Value v in win.Values)
            {
                switch (v.Type)
                {
                    case EValType.Bool:
                        {
                            AvtParam param = objAvatarSys.find_param(v.Name);
                            if (param != null)
                            {
                                BoolObj value = (BoolObj)v.m_value;
                                value.Value = (bool)param.m_value;
                            }
                            break;
                        }
                    case EValType.Float:
                        {
                            AvtParam param = objAvatarSys.find_param(v.Name);
                            if (param != null)
                            {
                                FloatObj value = (FloatObj)v.m_value;
                                value.Value = (float)param.m_value;
                            }
                            break;
                        }
                    case EValType.Int:
                        {
                            AvtParam param = objAvatarSys.find_param(v.Name);
                            if (param != null)
                            {
                                IntObj value = (IntObj)v.m_value;
                                value.Value = (int)param.m_value;
                            }
                            break;
                        }
                    case EValType.Slider:
                        {
                            AvtParam param = objAvatarSys.find_param(v.Name);
                            if (param != null)
                            {
                                IntObj value = (IntObj)v.m_value;
                                value.Value = (int)param.m_value;
                            }
                            break;
                        }
                    case EValType.Vector3:
                        {
                            AvtParam param = objAvatarSys.find_param(v.Name);
                            if (param != null)
                            {
                                Vector3Obj value = (Vector3Obj)v.m_value;
                                value.Value = (Vector3)param.m_value;
                            }
                            break;
                        }
                    case EValType.Texture:
                        {
                            AvtParam param = objAvatarSys.find_param(v.Name);
                            if (param != null)
                            {
                                v.modify_texture((string)param.m_value);
                            }
                            break;
                        }
                    case EValType.TextureUV:
                        {
                            AvtParam param = objAvatarSys.find_param(v.Name);
                            if (param != null)
                            {
                                v.modify_texture((string)param.m_value);
                            }
                            break;
                        }
                }
            }

            // Child windows are matched to "SWindow" objects by window name; if a child has no
            // saved object, its whole subtree is left unchanged.
            foreach (Window child in win.Children)
            {
                AvtObject childObj = objAvatarSys.find_obj("SWindow", child.Name);

                if (childObj != null)
                {
                    load_for_model_node(childObj, child);
                }
            }
        }

        /// <summary>
        /// Does nothing while Visibility is false; otherwise it poses the skeleton at time 0 again
        /// and draws the merged mesh.
        /// </summary>
        public void render(Camera cam)
        {
            if (!Visibility) return;

            m_skel.calc_skeleton(0.0f);
            m_skel.copy_for_render();

            GraphicsDevice device = LaGraphic.graphics_device;
            // Culling is disabled and alpha blending and testing are enabled only around the
            // merged-mesh draw. Afterwards blending is switched back off and counter-clockwise
            // culling restored, so later draws do not inherit them.
            device.RasterizerState = RasterizerState.CullNone;
            device.BlendState = BlendState.NonPremultiplied;

            m_atContext.render_merge_mesh(cam, m_skel);

            device.BlendState = BlendState.Opaque;
            device.RasterizerState = RasterizerState.CullCounterClockwise;
        }
    }
}
