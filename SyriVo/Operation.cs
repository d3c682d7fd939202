/*
 * Turns keyboard shortcuts and mouse drags into editor operations on the scene's actors and
 * cameras, and builds the parameter window that edits shared render and scene values. Each frame
 * update() (only while Valid) polls the key table, whose handlers either act on the active actor
 * at once or set ActiveOperation; it then handles double-click actor picking, starts an undoable
 * command on a left press (update_operation), and feeds mouse deltas into that command until
 * release (update_command). The current operation lives in m_operation, with m_prevOperation kept
 * so a key held during a drag can hand the mode back on release. init must run before update,
 * because it creates the window tree bound to the same value objects the code reads. update_motion
 * advances actor frames and consumes the one-shot m_absFrameStep flag, and draw shows the
 * selection rectangle, the help list and the operation name.
 */
using System.Collections.Generic;
using System.Linq;
using ActionGame;
using LaSys;
using LaSys.Composition;
using LaSys.Device;
using static LaSys.WindowSys;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SyriVo
{
    public static partial class Operation
    {
        /// <summary>
        /// Has the same shape as the standard event handler, so the key handlers can also be hooked
        /// to window events; when a key fires one, the sender is the KeyCommand instance and the
        /// arguments are EventArgs.Empty.
        /// </summary>
        public delegate void KeyHandler(object sender, System.EventArgs e);

        /// <summary>
        /// The numeric order matters: draw indexes s_operationName with (int)ActiveOperation, so a
        /// new value needs a name at the same position in that array.
        /// </summary>
        public enum EOperation
        {
            None,
            VertexScaling,
            VertexRotation,
            VertexTranslation,
            CurveEffTranslation,
            SelectTag,
            ObjectScaling,
            ObjectRotation,
            ObjectTranslation,
            PanAndZoom,
            Orbit,
            Dolly,
            CameraOperate
        }

        /// <summary>
        /// None leaves the drag vector unconstrained; X, Y or Z keeps only that component, or
        /// projects onto that axis of SelectMatrix when a model is selected and the operation is a
        /// translation.
        /// </summary>
        public enum ESelectAxis
        {
            None,
            X,
            Y,
            Z
        }

        /// <summary>
        /// Stored by init.
        /// </summary>
        private static SyriVo m_game;
  
        /// <summary>
        /// Root of the parameter window tree that init builds; the old window named "General" is
        /// removed before this one is added.
        /// </summary>
        static private LaSys.WindowSys.Window m_generalWin;

        /// <summary>
        /// Toggled by the H key; while true, draw lists every key command.
        /// </summary>
        private static bool m_isHelpDisplay;
        /// <summary>
        /// Selection rectangle in screen coordinates: X and Y are the press point, and Width and
        /// Height are the current mouse position minus that point, so they go negative when the
        /// drag runs up or to the left.
        /// </summary>
        private static Rectangle m_mouseRect;
        private static ESelectAxis m_selectAxis;
        /// <summary>
        /// Only its Right, Up and Backward vectors are read, as the axes for translating a selected
        /// model along X, Y or Z.
        /// </summary>
        private static Matrix m_selectMatrix;
        /// <summary>
        /// Command started on a left press in update_operation; it is set back to null whenever
        /// CommandExecuter.end() closes the drag.
        /// </summary>
        private static LaSys.Command m_activeCom;

        /// <summary>
        /// Gates draw only; update keeps running while this is false.
        /// </summary>
        public static bool Visibility
        {
            get { return m_visibility; }
            set { m_visibility = value; }
        }
        /// <summary>
        /// Starts false, so nothing is drawn until it is switched on.
        /// </summary>
        private static bool m_visibility = false;

        /// <summary>
        /// Gates update completely: while false, no key, pick or drag is handled.
        /// </summary>
        public static bool Valid
        {
            get { return m_valid; }
            set { m_valid = value; }
        }
        /// <summary>
        /// Starts false, so input is ignored until Valid is set.
        /// </summary>
        private static bool m_valid = false;

        #region キーイベント

        /// <summary>
        /// One entry per EOperation value, in the same order; draw indexes it by the enum's integer
        /// value.
        /// </summary>
        private static string[] s_operationName = new string[]
        {
            "None",
            "VertexScaling",
            "VertexRotation",
            "VertexTranslation",
            "CurveEffTranslation",
            "SelectTag",
            "ObjectScaling",
            "ObjectRotation",
            "ObjectTranslation",
            "PanAndZoom",
            "Orbit",
            "Dolly",
            "CameraOperate"
        };

        /// <summary>
        /// Adds an actor whose index and name suffix are the actor count before the add, gives it a
        /// random avatar, yaw and ground position, and starts the T pose motion.
        /// </summary>
        public static void key_event_add_actor(object sender, System.EventArgs e)
        {
            // With three actors already present, the new one gets index 3 and the name "actor3".
            Actor actor = Application.Scene.add_actor(Application.Scene.Actors.Count, "actor" + Application.Scene.Actors.Count);
           
            actor.AvatarControl.set_default();

            // Next(36) yields 0 to 35, which the format pads to four digits, so 7 becomes
            // "avatar0007".
            actor.AvatarControl.load(string.Format("avatar{0:0000}", LaSys.LaGraphic.random.Next(36)), false);

            actor.init_shell_editor();

            // NextDouble() is in [0, 1), so the yaw falls in [0, 360) degrees.
            actor.Skeleton.RootRot = new Vector3(0.0f, (float)LaSys.LaGraphic.random.NextDouble() * 360.0f, 0.0f);
            // Scaling [0, 1) by 50 and subtracting 25 places the actor in [-25, 25) on both X and
            // Z, with Y left at zero.
            actor.Skeleton.RootPosition = new Vector3((float)LaSys.LaGraphic.random.NextDouble() * 50.0f - 25.0f, 0.0f, (float)LaSys.LaGraphic.random.NextDouble() * 50.0f - 25.0f);
            actor.Motion = Application.Scene.MotionList["GIRL_T_POSE"];

            // Runs after add_actor, so the count passed in already includes the new actor.
            GpuMemory.init(Application.Scene.Actors.Count);
        }

        /// <summary>
        /// The camera handlers only change the mode; the ActiveOperation setter records the
        /// previous mode and turns off the actor camera's own mouse handling, and the work happens
        /// in update_operation on later frames.
        /// </summary>
        public static void key_event_camera_operate(object sender, System.EventArgs e)
        {
            ActiveOperation = EOperation.CameraOperate;
        }

        public static void key_event_orbit(object sender, System.EventArgs e)
        {
            ActiveOperation = EOperation.Orbit;
        }

        public static void key_event_dolly(object sender, System.EventArgs e)
        {
            ActiveOperation = EOperation.Dolly;
        }

        public static void key_event_pan_and_zoom(object sender, System.EventArgs e)
        {
            ActiveOperation = EOperation.PanAndZoom;
        }

        /// <summary>
        /// Each playback handler does nothing when there is no active actor.
        /// </summary>
        public static void key_event_toggle_pause_play(object sender, System.EventArgs e)
        {
            if (Operation.ActiveActor != null)
            {
                Operation.ActiveActor.Pause = !Operation.ActiveActor.Pause;
            }
        }

        public static void key_event_play(object sender, System.EventArgs e)
        {
            if (Operation.ActiveActor != null)
            {
                Operation.ActiveActor.Pause = false;
            }
        }
        public static void key_event_pause(object sender, System.EventArgs e)
        {
            if (Operation.ActiveActor != null)
            {
                Operation.ActiveActor.Pause = true;
            }
        }

        /// <summary>
        /// Pausing first keeps update_motion from advancing the frame again; the cast truncates, so
        /// a frame of 12.7 becomes 13, and m_absFrameStep makes the next update_motion pass true to
        /// update_info once.
        /// </summary>
        public static void key_event_next_frame(object sender, System.EventArgs e)
        {
            if (Operation.ActiveActor != null)
            {
                Operation.ActiveActor.Pause = true;
                Operation.ActiveActor.Frame = (int)(Operation.ActiveActor.Frame + 1);
                m_absFrameStep = true;
            }
        }
        /// <summary>
        /// Stepping back from frame 0 gives -1, which update_motion wraps to the last frame when
        /// the actor has a motion.
        /// </summary>
        public static void key_event_previous_frame(object sender, System.EventArgs e)
        {
            if (Operation.ActiveActor != null)
            {
                Operation.ActiveActor.Pause = true;
                Operation.ActiveActor.Frame = (int)(Operation.ActiveActor.Frame - 1);
                m_absFrameStep = true;
            }
        }

        public static void key_event_change_skeleton(object sender, System.EventArgs e)
        {
            // Cycles through three body types by taking the next integer modulo 3, so value 2 goes
            // back to 0, and then refreshes the bone information.
            Operation.m_BodyType = (BoneData.EBodyType)(((int)Operation.m_BodyType + 1) % 3);

            reflesh_bone_info();
        }

        public static void key_event_toggle_render_region(object sender, System.EventArgs e)
        {
            LaSys.LaGraphic.SnapShotRenderRegion.Valid = !LaSys.LaGraphic.SnapShotRenderRegion.Valid;
        }

        /// <summary>
        /// Clears both the current and the previous mode, so releasing a held operation key cannot
        /// restore an older mode, and hides the polygon and vertex overlays.
        /// </summary>
        public static void key_event_no_operation(object sender, System.EventArgs e)
        {
            m_operation = Operation.EOperation.None;
            m_prevOperation = Operation.EOperation.None;
            // The fields were set directly, bypassing the ActiveOperation setter, so the camera
            // flag is recomputed here; it is always true at this point.
            Application.Scene.ActorCamera.cam_operation = (ActiveOperation == Operation.EOperation.None);
            Operation.ShellDispPolygon = false;
            Operation.ShellDispVertex = false;
        }

        public static void key_event_toggle_help_display(object sender, System.EventArgs e)
        {
            m_isHelpDisplay = !m_isHelpDisplay;
        }

        public static void key_event_window_visibility(object sender, System.EventArgs e)
        {
            Visibility = !Visibility;
        }
        /// <summary>
        /// Flips Valid, which update checks before doing anything.
        /// </summary>
        public static void key_event_toggle_operation(object sender, System.EventArgs e)
        {
            m_valid = !m_valid;
        }

        /// <summary>
        /// Makes the active actor's current skeleton the reference pose of every shell in its
        /// attach context; foreach casts each shell to ControlMesh.
        /// </summary>
        public static void key_event_set_reference_pose(object sender, System.EventArgs e)
        {
            Actor actor = Operation.ActiveActor;

            foreach (ControlMesh shell in actor.AttachContext.Shells)
            {
                shell.reference_pose = actor.Skeleton;
            }
        }

        /// <summary>
        /// Undo and redo go through CommandExecuter, which holds the commands that update_operation
        /// starts and the drag handlers end.
        /// </summary>
        public static void key_event_undo(object sender, System.EventArgs e)
        {
            LaSys.CommandExecuter.undo();
        }

        public static void key_event_redo(object sender, System.EventArgs e)
        {
            LaSys.CommandExecuter.redo();
        }

        /// <summary>
        /// Moves the active actor to the next motion in the scene list and wraps to the first: with
        /// five motions, ID 4 becomes 5 and then 0.
        /// </summary>
        public static void key_event_motion_play(object sender, System.EventArgs e)
        {
            if (Operation.ActiveActor != null)
            {
                Actor actor = Operation.ActiveActor;
                Operation.ActiveActor.MotionID++;
                if (actor.MotionID >= Scene.MotionList.List.Count)
                {
                    actor.MotionID = 0;
                }
                // Clearing ActiveAction sends this actor down the frame-stepping branch of
                // update_motion, which plays Motion directly.
                actor.ActiveAction = null;
                actor.Motion = Scene.MotionList.List[actor.MotionID];
            }
        }

        /// <summary>
        /// Vertex display is switched on as well, because update_select_tag_command only selects on
        /// meshes while ShellDispVertex is true.
        /// </summary>
        public static void key_event_tag_select(object sender, System.EventArgs e)
        {
            ActiveOperation = EOperation.SelectTag;
            Operation.ShellDispPolygon = true;
            Operation.ShellDispVertex = true;
        }

        public static void key_event_toggle_pose_control(object sender, System.EventArgs e)
        {
            Operation.ActiveActor.toggle_pose_control();
        }

        /// <summary>
        /// Leaves any active mode and applies the attachment only when the active actor has an
        /// attach context with no attachments yet.
        /// </summary>
        public static void key_event_attach(object sender, System.EventArgs e)
        {
            ActiveOperation = EOperation.None;

            if (Operation.ActiveActor.AttachContext != null && Operation.ActiveActor.AttachContext.m_aAttach.Count == 0)
            {
                // A property cannot be passed by ref, so the shell list goes through a local.
                List<LaSys.LaShell> shells = Operation.ActiveActor.AttachContext.Shells;
                Operation.ActiveActor.AttachContext.apply_attach(ref Operation.ActiveActor.AttachContext.m_aModel, ref shells);
            }
        }

        /// <summary>
        /// Avatar index that key_event_avatar_change applies; the prev and next searches write it
        /// before calling that method.
        /// </summary>
        private static int m_avatarType = 0;

        public static void key_event_avatar_change_prev(object sender, System.EventArgs e)
        {
            key_event_avatar_change_prev(Operation.ActiveActor);
        }

        /// <summary>
        /// Searches backward from the current AvatarID for another avatar the actor owns, skipping
        /// the current one; it returns false when none exists, which includes arrays of length 0 or
        /// 1.
        /// </summary>
        public static bool key_event_avatar_change_prev(Actor actor)
        {
            int have_avatar_length = actor.HaveAvatar.Length;

            for (int i = 1; i < have_avatar_length; i++)
            {
                // Adding the length before subtracting keeps the left operand of % non-negative;
                // with length 4 and AvatarID 1 the search checks 0, then 3, then 2.
                int idx = (actor.AvatarID + have_avatar_length - i) % have_avatar_length;

                if (actor.HaveAvatar[idx])
                {
                    m_avatarType = idx;

                    // On a match, the avatar is switched, a sound cue plays and two particles of
                    // the decide effect are spawned at 10 and 5 units above the actor.
                    key_event_avatar_change(actor);

                    ActionGame.GameSound.PlayCue(SoundTrack.SE_WS_222_0001);

                    LaSys.ModelEffect.ModelEffectNode model_effect = ActionGame.ParticleExecute.ModelEffectPlayer.get_effect(ActionGame.ModelEffectPlayer.EffectID.PS_DECIDE);

                    if (model_effect != null)
                    {
                        model_effect.AddParticle(actor.Position + Vector3.Up * 10.0f, Vector3.Zero);
                        model_effect.AddParticle(actor.Position + Vector3.Up * 5.0f, Vector3.Zero);
                    }
                    
                    return true;
                }
            }
            return false;
        }

        public static void key_event_avatar_change_next(object sender, System.EventArgs e)
        {
            key_event_avatar_change_next(Operation.ActiveActor);
        }

        /// <summary>
        /// Same as the backward search but forward: with length 4 and AvatarID 3 it checks 0, 1 and
        /// 2, and stops at the first owned avatar.
        /// </summary>
        public static bool key_event_avatar_change_next(Actor actor)
        {
            int have_avatar_length = actor.HaveAvatar.Length;
            for (int i = 1; i < have_avatar_length; i++)
            {
                int idx = (actor.AvatarID + i) % have_avatar_length;

                if (actor.HaveAvatar[idx])
                {
                    m_avatarType = idx;
                    key_event_avatar_change(actor);
                    GameSound.PlayCue(SoundTrack.SE_WS_222_0001);
                    LaSys.ModelEffect.ModelEffectNode model_effect = ActionGame.ParticleExecute.ModelEffectPlayer.get_effect(ActionGame.ModelEffectPlayer.EffectID.PS_DECIDE);

                    if (model_effect != null)
                    {
                        model_effect.AddParticle(actor.Position + Vector3.Up * 10.0f, Vector3.Zero);
                        model_effect.AddParticle(actor.Position + Vector3.Up * 5.0f, Vector3.Zero);
                    }

                    return true;
                }
            }
            return false;
        }

        public static void key_event_avatar_change(object sender, System.EventArgs e)
        {
            key_event_avatar_change(Operation.ActiveActor);
        }

        /// <summary>
        /// Applies the stored m_avatarType, so calling it directly reapplies the last chosen
        /// avatar; it does nothing when the actor has no AvatarControl.
        /// </summary>
        public static void key_event_avatar_change(Actor actor)
        {
            if (actor.AvatarControl != null)
            {
                actor.change_avatar(m_avatarType);
            }
        }

        /// <summary>
        /// Chooses vertex scaling while vertex display is on and object scaling otherwise; the
        /// vertex choice is made even when no vertex is selected.
        /// </summary>
        public static void key_event_scaling(object sender, System.EventArgs e)
        {
            if (Operation.ShellDispVertex)
            {
                ActiveOperation = Operation.EOperation.VertexScaling;
            }
            else
            {
                ActiveOperation = Operation.EOperation.ObjectScaling;
            }
        }

        public static void key_event_rotation(object sender, System.EventArgs e)
        {
            if (Operation.ShellDispVertex)
            {
                ActiveOperation = Operation.EOperation.VertexRotation;
            }
            else
            {
                ActiveOperation = Operation.EOperation.ObjectRotation;
            }
        }

        /// <summary>
        /// Picks the translation mode by priority: any selected curve effector on any shell wins,
        /// then selected vertices while vertex display is on, and otherwise the object or skeleton.
        /// </summary>
        public static void key_event_translation(object sender, System.EventArgs e)
        {
            bool selectVert = false;
            bool selectEff = false;

            // Every shell is scanned without an early exit, and each one is cast to ControlMesh by
            // the foreach.
            foreach (ControlMesh shell in Operation.ActiveActor.AttachContext.Shells)
            {
                if (shell.SelectVert.Count() > 0)
                {
                    selectVert = true;
                }

                if (shell.CurveEffector != null)
                {
                    foreach (var eff in shell.CurveEffector.Effectors)
                    {
                        if (eff.Select)
                        {
                            selectEff = true;
                        }
                    }
                }
            }

            if (selectEff)
            {
                ActiveOperation = EOperation.CurveEffTranslation;
            }
            else if (Operation.ShellDispVertex)
            {
                if (selectVert)
                {
                    ActiveOperation = EOperation.VertexTranslation;
                }
                else
                {
                    ActiveOperation = EOperation.ObjectTranslation;
                }
            }
            else
            {
                ActiveOperation = EOperation.ObjectTranslation;
            }
        }

        /// <summary>
        /// Sets ClearedStage to MAX_STAGE.
        /// </summary>
        public static void key_event_all_stage(object sender, System.EventArgs e)
        {
            Application.ClearedStage = Application.MAX_STAGE;
        }

        /// <summary>
        /// The setter saves the old mode as the one to restore after a held-key drag; setting the
        /// same mode twice makes both fields equal.
        /// </summary>
        public static EOperation ActiveOperation
        {
            get { return m_operation; }
            // The actor camera handles the mouse only while no operation is active, so any other
            // mode hands mouse input to this class.
            set { m_prevOperation = m_operation; m_operation = value; Application.Scene.ActorCamera.cam_operation = (ActiveOperation == Operation.EOperation.None); }
        }

        public static bool IsHelpDisplay
        {
            get { return m_isHelpDisplay; }
            set { m_isHelpDisplay = value; }
        } 

        public static ESelectAxis SelectAxis
        {
            get { return m_selectAxis; }
            set { m_selectAxis = value; }
        }

        public static Matrix SelectMatrix
        {
            get { return m_selectMatrix; }
            set { m_selectMatrix = value;}
        }
        #endregion

        /// <summary>
        /// Reads the integer behind the construction radio buttons as a ConstructionHistory value.
        /// </summary>
        public static ConstructionHistory ConstructionMode
        {
            get { return (ConstructionHistory)m_constructionMode.Value; }
        }

        /// <summary>
        /// Starting body type; key_event_change_skeleton cycles it modulo 3.
        /// </summary>
        private static BoneData.EBodyType m_BodyType = BoneData.EBodyType.MpLlManly;
        /// <summary>
        /// The display flags wrap BoolObj values that the shell display window in init also binds,
        /// so code and checkboxes share one state.
        /// </summary>
        public static bool ShellDispPolygon { get { return m_shellDispPolygon.Value; } set { m_shellDispPolygon.Value = value; } }
        public static bool ShellDispEdgeFlag { get { return m_shellDispEdgeFlag.Value; } set { m_shellDispEdgeFlag.Value = value; } }
        public static bool ShellDispVertex { get { return m_shellDispVertex.Value; } set { m_shellDispVertex.Value = value; } }
        public static bool ShellDispTangent { get { return m_shellDispTangent.Value; } set { m_shellDispTangent.Value = value; } }
        public static bool ShellDispCurveEff { get { return m_shellDispCurveEff.Value; } set { m_shellDispCurveEff.Value = value; } }
        public static bool ShellDispSurface { get { return m_shellDispSurface.Value; } set { m_shellDispSurface.Value = value; } }

        private static EOperation m_operation = EOperation.None;
        private static EOperation m_prevOperation = EOperation.None;

        /// <summary>
        /// Marks a temporary mode: set when a mouse button goes down while an operation key is
        /// still held, so the key's release restores the previous mode.
        /// </summary>
        private static bool m_isHoldKeyOperation = false;
        /// <summary>
        /// Polls the key table once per frame and runs the handler of each entry whose key and
        /// modifiers match.
        /// </summary>
        private class KeyCommand
        {
            public KeyCommandNode[] m_keyCommand;
            public KeyCommand(KeyCommandNode[] comInit)
            {
                m_keyCommand = comInit;
            }

            /// <summary>
            /// The modifier test is exact: an entry without Shift or Ctrl is skipped while that
            /// modifier is held, so Ctrl+Z runs only Undo and plain Z runs only PanAndZoom; left
            /// and right modifier keys count the same.
            /// </summary>
            public void update()
            {
                foreach (var com in m_keyCommand)
                {
                    if (com.m_shift)
                    {
                        if (!(KeyboardControl.is_hold(Keys.LeftShift) || KeyboardControl.is_hold(Keys.RightShift)))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (KeyboardControl.is_hold(Keys.LeftShift) || KeyboardControl.is_hold(Keys.RightShift))
                        {
                            continue;
                        }
                    }
                    if (com.m_ctrl)
                    {
                        if (!(KeyboardControl.is_hold(Keys.LeftControl) || KeyboardControl.is_hold(Keys.RightControl)))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (KeyboardControl.is_hold(Keys.LeftControl) || KeyboardControl.is_hold(Keys.RightControl))
                        {
                            continue;
                        }
                    }

                    // Press, hold and release are exclusive in each frame, and the handler runs
                    // only in the press branch, with this KeyCommand as sender.
                    if (KeyboardControl.is_press(com.m_key))
                    {
                        com.m_handler(this, System.EventArgs.Empty);
                    }
                    else if (KeyboardControl.is_hold(com.m_key))
                    {
                        // Example: press O, which sets Orbit and saves the old mode, then drag
                        // with any mouse button while still holding O; the flag is set here.
                        if (MouseControl.Instance.is_press(MouseControl.EButton.Left) || MouseControl.Instance.is_press(MouseControl.EButton.Middle) || MouseControl.Instance.is_press(MouseControl.EButton.Right))
                        {
                            m_isHoldKeyOperation = true;
                        }  
                    }
                    else if (KeyboardControl.is_release_instant(com.m_key))
                    {
                        if (m_isHoldKeyOperation)
                        {
                            // Writes the field directly instead of using the setter, so
                            // m_prevOperation is left unchanged; the camera flag is therefore
                            // recomputed by hand.
                            Operation.m_operation = Operation.m_prevOperation;
                            Scene.ActorCamera.cam_operation = (ActiveOperation == Operation.EOperation.None);
                            m_isHoldKeyOperation = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One row of the shortcut table: the key, the modifiers that must be held exactly, the
        /// handler, and the texts the help list draws.
        /// </summary>
        private struct KeyCommandNode
        {
            public string m_name;
            public string m_descJP;
            public Keys m_key;
            public string m_keyString;
            public bool m_shift;
            public bool m_ctrl;
            public KeyHandler m_handler;
            /// <summary>
            /// This constructor requires neither Shift nor Ctrl; m_keyString caches the key's name
            /// for draw.
            /// </summary>
            public KeyCommandNode(Keys key, string name, string descJP, KeyHandler handle)
            {
                this.m_name = name;
                this.m_descJP = descJP;
                this.m_key = key;
                this.m_keyString = key.ToString();
                this.m_shift = false;
                this.m_ctrl = false;
                this.m_handler = handle;
            }
            public KeyCommandNode(Keys key, string name,string descJP, KeyHandler handle, bool shift,bool ctrl)
            {
                this.m_name = name;
                this.m_descJP = descJP;
                this.m_key = key;
                this.m_keyString = key.ToString();
                this.m_shift = shift;
                this.m_ctrl = ctrl;
                this.m_handler = handle;
            }
        }
        
        /// <summary>
        /// The row order is the order of the help list. A key may appear more than once with
        /// different modifiers (P, S, Y, Z); two rows with the same key and modifiers would both
        /// fire on one press.
        /// </summary>
        private static KeyCommandNode[] s_keyCommand = new KeyCommandNode[]
        {
            new KeyCommandNode(Keys.A,"MotionPlay" ,"モーション再生",key_event_motion_play),
            new KeyCommandNode(Keys.B,"ChangeAvatar Prev","アバター変更（前に）", key_event_avatar_change_prev),
            new KeyCommandNode(Keys.C,"Rotation","ローテーション", key_event_rotation),
            new KeyCommandNode(Keys.H,"ToggleHelpDisplay","ヘルプの表示", key_event_toggle_help_display),
            new KeyCommandNode(Keys.N,"ChangeAvatar Next","アバター変更（後に）", key_event_avatar_change_next),
            new KeyCommandNode(Keys.M,"Add Actor","アクター追加", key_event_add_actor),
            new KeyCommandNode(Keys.O,"Orbit","オービット", key_event_orbit),
            new KeyCommandNode(Keys.P,"Dolly","ドリー", key_event_dolly),
            new KeyCommandNode(Keys.P,"TogglePoseControl","ポーズコントロールのＯＮ／ＯＦＦ", key_event_toggle_pose_control,false,true),
            new KeyCommandNode(Keys.Q,"ToggleRenderRegion","アバター登録画像表示ＯＮ／ＯＦＦ", key_event_toggle_render_region),
            new KeyCommandNode(Keys.S,"CameraOperate","カメラ操作",key_event_camera_operate),
            new KeyCommandNode(Keys.S,"ChangeSkeleton","スケルトンの変更",key_event_change_skeleton,false,true),
            new KeyCommandNode(Keys.T,"TagSelect","タグ選択モード",key_event_tag_select),
            new KeyCommandNode(Keys.V,"Translation","トランスレーション",key_event_translation),
            new KeyCommandNode(Keys.W,"AllStage","全ステージ遊べるようにする",key_event_all_stage),
            new KeyCommandNode(Keys.X,"Scaling","スケーリング",key_event_scaling),
            new KeyCommandNode(Keys.Y,"SetReferencePose","リファレンスポーズの設定",key_event_set_reference_pose),
            new KeyCommandNode(Keys.Y,"Redo","リドゥ",key_event_redo,false,true),
            new KeyCommandNode(Keys.Z,"PanAndZoom","カメラのパン、またはズーム",key_event_pan_and_zoom),
            new KeyCommandNode(Keys.Z,"Undo","アンドゥ",key_event_undo,false,true),
            new KeyCommandNode(Keys.Space,"NoOperation","オペレーションなし",key_event_no_operation),
            new KeyCommandNode(Keys.Up,"TogglePausePlay","ポーズ、再生",key_event_toggle_pause_play),
            new KeyCommandNode(Keys.Down,"Pause","ポーズ",key_event_pause),
            new KeyCommandNode(Keys.Left,"PreviousFrame","一つ前のフレーム",key_event_previous_frame),
            new KeyCommandNode(Keys.Right,"NextFrame","次のフレーム",key_event_next_frame),
            new KeyCommandNode(Keys.Enter,"Play","再生",key_event_play),
        };

        /// <summary>
        /// Static field initializers run in textual order, so s_keyCommand is already filled here;
        /// moving it below this line would pass null.
        /// </summary>
        private static KeyCommand m_keyCommand = new KeyCommand(s_keyCommand);

        #region タイムライン用

        private static bool m_isModifyTimeline = false;
        /// <summary>
        /// Set by the frame-step keys and cleared at the end of update_motion, so every actor gets
        /// exactly one stepped update.
        /// </summary>
        private static bool m_absFrameStep = false;
        /// <summary>
        /// draw stores the handler of the help row under the mouse; the value is not cleared when
        /// the mouse leaves the list.
        /// </summary>
        private static KeyHandler m_helpSelectCommand = null;

        #endregion

        #region マウス関連

        /// <summary>
        /// True from a left press in SelectTag mode until the release finishes the selection; while
        /// true, draw outlines m_mouseRect.
        /// </summary>
        private static bool m_bMouseRect = false;
        #endregion

        #region 汎用パラメータ

        /// <summary>
        /// Bound to the General window and copied to each LaSkeleton by modify_general_param.
        /// </summary>
        private static BoolObj m_changeBodyEnable = new BoolObj(true);
        private static BoolObj m_nobikiriX = new BoolObj(true);
        #endregion

        #region 外殻変形
        /// <summary>
        /// Backs the construction radio buttons; it starts at EResult.
        /// </summary>
        private static IntObj m_constructionMode = new IntObj((int)ConstructionHistory.EResult);

        #endregion

        #region 外殻表示

        /// <summary>
        /// All shell overlays start hidden.
        /// </summary>
        private static BoolObj m_shellDispPolygon = new BoolObj(false);
        private static BoolObj m_shellDispEdgeFlag = new BoolObj(false);
        private static BoolObj m_shellDispVertex = new BoolObj(false);
        private static BoolObj m_shellDispTangent = new BoolObj(false);
        private static BoolObj m_shellDispCurveEff = new BoolObj(false);
        private static BoolObj m_shellDispSurface = new BoolObj(false);
        #endregion
        
        #region アクター表示

        /// <summary>
        /// These properties pass straight through to Application.Scene, so they follow whatever
        /// scene is current.
        /// </summary>
        public static Scene Scene
        {
            get { return Application.Scene; }
        }
        public static List<Actor> Actors
        {
            get { return Application.Scene.Actors; }
        }
        public static Actor ActiveActor
        {
            get { return Application.Scene.ActiveActor; }
            set { Application.Scene.ActiveActor = value; }
        }
        #endregion

        public static Camera ActiveCamera
        {
            get { return Application.Scene.ActiveCamera; }
        }
        private static BoundingSphere s_tmpBBox;
        /// <summary>
        /// Runs when any General value changes: it copies the two skeleton flags to every actor
        /// whose skeleton is a LaSkeleton, and then refreshes motion and merges mesh materials for
        /// every actor, including the others.
        /// </summary>
        public static void modify_general_param(object o, System.EventArgs e)
        {
            foreach (Actor actor in Actors)
            {
                LaSkeleton linearSkel = actor.Skeleton as LaSkeleton;
                if (linearSkel != null)
                {
                    linearSkel.ChangeBodyEnable = m_changeBodyEnable.Value;
                    linearSkel.NobikiriX = m_nobikiriX.Value;
                }

                actor.update_motion(true);
                actor.AttachContext.merge_mesh_material_copy();
            }
        }

        /// <summary>
        /// Builds the General window tree. Each control binds a shared value object, so editing in
        /// the window changes the same object the renderer or scene reads, with slider limits given
        /// as min and max.
        /// </summary>
        public static void init(SyriVo game)
        {
            m_game = game;

            #region General

            LaSys.WindowSys.Root.window -= "General";
            m_generalWin = LaSys.WindowSys.Root.add_window("General");
            m_generalWin.Head.DisplayName = "General";

            m_generalWin.EventModifyParam += modify_general_param;

            m_generalWin.Pos = Vector2.Zero;
            // Scene speed can be set from 0 to 10; update_motion multiplies the frame time by it.
            m_generalWin.add_value("SceneSpeed", Scene.m_sceneSpeed, 0.0f, 10.0f).DisplayName = "シーンスピード";

            m_generalWin.add_value("ChangeBody", m_changeBodyEnable).DisplayName = "チェンジボディ";
            m_generalWin.add_value("NobikiriX", m_nobikiriX).DisplayName = "伸びきり防止";
            m_generalWin.add_value("BumpFactor", LaSys.LaGraphic.m_BumpFactor, -10.0f, 10.0f);
            m_generalWin.add_value("ShadowFactor", LaSys.LaGraphic.m_ShadowFactor, 0.0f, 2.0f);

            LaSys.WindowSys.Window winEnvironment = m_generalWin.add_window("Environment");
            winEnvironment.Head.DisplayName = "ライト";

            winEnvironment.add_vector3("GlobalAmbience", LaSys.LaGraphic.m_GlobalAmbience, Vector3.Zero, Vector3.One);
            // Creates windows Light1 and Light2 for Lights[0] and Lights[1]; each colour component
            // runs from 0 to 1 and each direction component from -1 to 1.
            for (int i = 0; i < 2; i++)
            {
                LaSys.WindowSys.Window winLight = winEnvironment.add_window("Light" + (1 + i));
                winLight.add_vector3("COLOR", LaSys.LaGraphic.Lights[i].m_color, Vector3.Zero, Vector3.One);
                winLight.add_vector3("DIRECTION", LaSys.LaGraphic.Lights[i].m_dir, -Vector3.One, Vector3.One);
            }

            LaSys.WindowSys.Window winCubeMap = winEnvironment.add_window("CubeMap");
            winCubeMap.add_value("Visibility", Application.Scene.CubeMap.VisibilityObj);
            winCubeMap.add_vector3("Color", Application.Scene.CubeMap.m_color, Vector3.Zero, Vector3.One * 2.0f);
            winCubeMap.add_value("Alpha", Application.Scene.CubeMap.m_alpha, 0f, 1f);

            LaSys.WindowSys.Window winConstruction = m_generalWin.add_window("ShellConstruction");

            // Construction changes are pushed to every actor by winConstruction_EventModifyParam.
            winConstruction.EventModifyParam += winConstruction_EventModifyParam;
            winConstruction.Head.DisplayName = "外殻変形";
            winConstruction.add_radio_button("None", m_constructionMode, (int)ConstructionHistory.ENone).DisplayName = "変形なし";
            winConstruction.add_radio_button("Modeling", m_constructionMode, (int)ConstructionHistory.EModeling).DisplayName = "モデリング";
            winConstruction.add_radio_button("Animation", m_constructionMode, (int)ConstructionHistory.EAnimation).DisplayName = "アニメーション";
            winConstruction.add_radio_button("Result", m_constructionMode, (int)ConstructionHistory.EResult).DisplayName = "結果";

            LaSys.WindowSys.Window winShellDisplay = m_generalWin.add_window("ShellDisplay");
            winShellDisplay.Head.DisplayName = "外殻表示";

            winShellDisplay.add_value("Polygon", m_shellDispPolygon);
            winShellDisplay.add_value("EdgeFlag", m_shellDispEdgeFlag);
            winShellDisplay.add_value("Vertex", m_shellDispVertex);
            winShellDisplay.add_value("Tangent", m_shellDispTangent);
            winShellDisplay.add_value("CurveEff", m_shellDispCurveEff);
            winShellDisplay.add_value("Surface", m_shellDispSurface);

            LaSys.WindowSys.Window win_model_display = m_generalWin.add_window("ModelDisplay");
            win_model_display.Head.DisplayName = "モデル表示";

            win_model_display.add_radio_button("None", Application.m_dispMode, (int)Application.EDispMode.None);
            win_model_display.add_radio_button("Normal", Application.m_dispMode, (int)Application.EDispMode.Normal);
            win_model_display.add_radio_button("Wire", Application.m_dispMode, (int)Application.EDispMode.Wire);
            win_model_display.add_radio_button("AxisBone", Application.m_dispMode, (int)Application.EDispMode.AxisBone);

            LaSys.WindowSys.Window winCameras = m_generalWin.add_window("Cameras");
            winCameras.Head.DisplayName = "カメラ";
            winCameras.add_radio_button("アクターカメラ", Application.Scene.m_activeCameraID, (int)Scene.CameraID.ActorCamera);
            winCameras.add_radio_button("ＳＩカメラ", Application.Scene.m_activeCameraID, (int)Scene.CameraID.SICamera);
            winCameras.add_radio_button("トップカメラ", Application.Scene.m_activeCameraID, (int)Scene.CameraID.TopCamera);
            winCameras.add_radio_button("フロントカメラ", Application.Scene.m_activeCameraID, (int)Scene.CameraID.FrontCamera);
            winCameras.add_radio_button("ライトカメラ", Application.Scene.m_activeCameraID, (int)Scene.CameraID.LightCamera);
            winCameras.add_radio_button("アクションカメラ", Application.Scene.m_activeCameraID, (int)Scene.CameraID.ActionCamera);

            // Each scene camera gets its own window with FOV limited to 0.1 to 179.9; only
            // parallel cameras get ortho sizes, and action-game cameras get angle offsets plus one
            // subwindow per status below EStatus.Num.
            foreach (Camera cam in Application.Scene.Cameras)
            {
                LaSys.WindowSys.Window winCamera = winCameras.add_window(cam.Name);
                winCamera.add_value("FOV", cam.m_fov, 0.1f, 179.9f);
                if (cam.Type == Camera.ProjType.Parallel)
                {
                    winCamera.add_value("OrthoW", cam.m_orthoW, 0.1f, 1000.0f);
                    winCamera.add_value("OrthoH", cam.m_orthoH, 0.1f, 1000.0f);
                }

                var formCam = cam as ActionGameCamera;
                if(formCam != null)
                {
                    winCamera.add_value("OfsAngH", formCam.m_ofsAngH, -90f, 90f);
                    winCamera.add_value("OfsAngV", formCam.m_ofsAngV, -90f, 90f);

                    for (int i = 0; i < (int)LaSys.ActionGameCamera.EStatus.Num; i++)
                    {
                        var statusOfs = formCam.m_statusOfs[i];

                        var win = winCamera.add_window(((ActionGameCamera.EStatus)i).ToString());

                        win.add_value("SpeedUp", statusOfs.m_speedUp, 0f, 10f);
                        win.add_value("SpeedDown", statusOfs.m_speedDown, 0f, 10f);
                    
                        win.add_vector3("OffsetPos", statusOfs.m_offsetPos, new Vector3(-100.0f), new Vector3(100.0f));
                        win.add_vector3("OffsetInt", statusOfs.m_offsetInt, new Vector3(-100.0f), new Vector3(100.0f));

                        win.add_vector3("AsobiPos", statusOfs.m_asobiPos, new Vector3(0.0f), new Vector3(50.0f));
                        win.add_vector3("AsobiInt", statusOfs.m_asobiInt, new Vector3(0.0f), new Vector3(50.0f));
                    }
                }
            }

            LaSys.WindowSys.Window winPostEffect = m_generalWin.add_window("PostEffect");
            winPostEffect.add_value("Enable", Application.m_postEffectEnable);

            LaSys.WindowSys.Window winSaturateEffect = winPostEffect.add_window("Saturate");
            winSaturateEffect.add_value("Enable", Application.m_saturateEffectEnable);
            winSaturateEffect.add_color("Color", Application.m_saturateColor);

            LaSys.WindowSys.Window winBloomEffect = winPostEffect.add_window("Bloom");
            // Any edit in the bloom window rebuilds the bloom settings from the slider values.
            winBloomEffect.EventModifyParam += winBloomEffect_EventModifyParam;

            winBloomEffect.add_value("Enable", Application.m_bloomEffectEnable);
            winBloomEffect.add_value("BloomPower", Application.m_bloomBloomPower, 0.0f, 5.0f);

            for (int i = 0; i < BloomSettings.PresetSettings.Length; i++)
            {
                BloomSettings preset = BloomSettings.PresetSettings[i];

                // Radio button i selects PresetSettings[i]; its own handler copies that preset
                // into the sliders.
                LaSys.WindowSys.Value val = winBloomEffect.add_radio_button(preset.Name, Application.m_bloomEffectType, i);
                val.EventModifyParam += valRadio_EventModifyParam;
            }

            winBloomEffect.add_value("BloomThreshold", Application.m_bloomBloomThreshold, 0f, 1f);
            winBloomEffect.add_value("BlurAmount", Application.m_bloomBlurAmount, 0f, 50f);
            winBloomEffect.add_value("BloomIntensity", Application.m_bloomBloomIntensity, 0f, 4f);
            winBloomEffect.add_value("BaseIntensity", Application.m_bloomBaseIntensity, 0f, 1f);
            winBloomEffect.add_value("BloomSaturation", Application.m_bloomBloomSaturation, 0f, 2f);
            winBloomEffect.add_value("BaseSaturation", Application.m_bloomBaseSaturation, 0f, 2f);

            // Called once by hand so the sliders start from the preset already selected in
            // m_bloomEffectType.
            valRadio_EventModifyParam(null, System.EventArgs.Empty);

            LaSys.WindowSys.Window win_character = m_generalWin.add_window("Character");
            // The buttons add actors of fixed kinds through the handlers further down.
            win_character.add_button("Add AvatarGirl").EventModifyParam += push_button_add_avatar_girl;
            win_character.add_button("Add Touji").EventModifyParam += push_button_add_touji;
            win_character.add_button("Add Beckii").EventModifyParam += push_button_add_beckii;

            #endregion
        }

        /// <summary>
        /// Copies the selected construction mode to every actor, including actors added after init,
        /// because it reads the scene each time.
        /// </summary>
        private static void winConstruction_EventModifyParam(object sender, System.EventArgs e)
        {
            foreach (Actor actor in Application.Scene.Actors)
            {
                actor.ConstructionMode = (LaSys.ConstructionHistory)m_constructionMode.Value;
            }
        }

        /// <summary>
        /// Loads the selected preset into Bloom and into the slider values; m_bloomEffectType must
        /// index PresetSettings, and BloomPower is left unchanged.
        /// </summary>
        private static void valRadio_EventModifyParam(object sender, System.EventArgs e)
        {
            BloomSettings preset = BloomSettings.PresetSettings[Application.m_bloomEffectType.Value];

            Application.Bloom.Settings = preset;
            Application.m_bloomBloomThreshold.Value = preset.BloomThreshold;
            Application.m_bloomBlurAmount.Value = preset.BlurAmount;
            Application.m_bloomBloomIntensity.Value = preset.BloomIntensity;
            Application.m_bloomBaseIntensity.Value = preset.BaseIntensity;
            Application.m_bloomBloomSaturation.Value = preset.BloomSaturation;
            Application.m_bloomBaseSaturation.Value = preset.BaseSaturation;
        }

        /// <summary>
        /// Bloom shows only when both its own switch and the post-effect switch are on; the new
        /// settings are built from the seven values in constructor order, so a manual edit
        /// overrides the preset.
        /// </summary>
        private static void winBloomEffect_EventModifyParam(object sender, System.EventArgs e)
        {
            Application.Bloom.Visible = Application.m_bloomEffectEnable.Value && Application.m_postEffectEnable.Value;

            var setting = new BloomSettings(Application.m_bloomBloomPower.Value, Application.m_bloomBloomThreshold.Value, Application.m_bloomBlurAmount.Value, Application.m_bloomBloomIntensity.Value, Application.m_bloomBaseIntensity.Value, Application.m_bloomBloomSaturation.Value, Application.m_bloomBaseSaturation.Value);
            Application.Bloom.Settings = setting;
        }

        /// <summary>
        /// Places new actors on a grid ten per row, ten units apart: actor 23 gets (30, 0, 20). The
        /// default avatar loads first and then "avatar0000"; the active actor is not changed.
        /// </summary>
        public static void push_button_add_avatar_girl(object o, System.EventArgs e)
        {
            int act = Application.Scene.Actors.Count;

            Actor actor = Application.Scene.add_actor(act, "actor" + act);

            actor.Skeleton.RootPosition = new Vector3((act % 10) * 10,0,(act / 10) * 10);

            actor.AvatarControl.load("default",true);
            actor.AvatarControl.load("avatar0000",false);
            actor.init_shell_editor();

            GpuMemory.init(Application.Scene.Actors.Count);
        }
        /// <summary>
        /// Adds an actor from a named model with a fixed list of parts, places it on the same grid
        /// and makes it the active actor.
        /// </summary>
        public static void push_button_add_touji(object o, System.EventArgs e)
        {
            int act = Application.Scene.Actors.Count;

            Actor actor = Application.Scene.add_actor(act,"touji"+act,"touji",new string[] { "gai_body", "gai_face", "gai_hair", "gai_te_l", "gai_te_r" },false);
            actor.Skeleton.RootPosition = new Vector3((act % 10) * 10,0,(act / 10) * 10);
            
            Application.Scene.ActiveActor = actor;

            GpuMemory.init(Application.Scene.Actors.Count);
        }
        /// <summary>
        /// Same as the button above with a single-part model.
        /// </summary>
        public static void push_button_add_beckii(object o, System.EventArgs e)
        {
            int act = Application.Scene.Actors.Count;

            Actor actor = Application.Scene.add_actor(act,"beckii"+act,"beckii",new string[] { "gai_body" },false);
            actor.Skeleton.RootPosition = new Vector3((act % 10) * 10,0,(act / 10) * 10);
            
            Application.Scene.ActiveActor = actor;
           
            GpuMemory.init(Application.Scene.Actors.Count);
        }
        /// <summary>
        /// Applies drag input for the mode that update_operation started; scaling maps to SCL,
        /// rotation to ROT and translation to WLD, while the camera modes and None do nothing here.
        /// </summary>
        public static void update_command(float elapsed)
        {
            switch (ActiveOperation)
            {
                case EOperation.SelectTag: update_select_tag_command(); break;
                case EOperation.VertexScaling: update_vertex_transform_command(elapsed, ETransform.ETransform_SCL); break;
                case EOperation.VertexRotation: update_vertex_transform_command(elapsed, ETransform.ETransform_ROT); break;
                case EOperation.VertexTranslation: update_vertex_transform_command(elapsed, ETransform.ETransform_WLD); break;
                case EOperation.CurveEffTranslation: update_curve_eff_transform_command(elapsed, ETransform.ETransform_WLD); break;
                case EOperation.ObjectScaling: update_object_transform_command(elapsed, ETransform.ETransform_SCL); break;
                case EOperation.ObjectRotation: update_object_transform_command(elapsed, ETransform.ETransform_ROT); break;
                case EOperation.ObjectTranslation: update_object_transform_command(elapsed, ETransform.ETransform_WLD); break;
                default: break;
            }
        }

        /// <summary>
        /// Buttons are checked in the order left, middle, right: left pans by the summed mouse
        /// movement, and middle and right zoom in opposite directions, as chosen by the bool.
        /// </summary>
        public static void update_object_pan_and_zoom(float elapsed)
        {
            var activeCamera = Application.Scene.ActiveCamera;

            int dx, dy;
            if(MouseControl.Instance.is_hold(MouseControl.EButton.Left))
            {
                MouseControl.Instance.get_move_sum(out dx,out dy);
                
                activeCamera.operate_pan(dx, dy);
            }
            else if(MouseControl.Instance.is_hold(MouseControl.EButton.Middle))
            {
                activeCamera.operate_zoom(elapsed, true);
            }
            else if(MouseControl.Instance.is_hold(MouseControl.EButton.Right))
            {
                activeCamera.operate_zoom(elapsed, false);
            }
        }

        /// <summary>
        /// Left orbits freely, middle keeps only vertical movement (dx passed as 0) and right keeps
        /// only horizontal movement.
        /// </summary>
        public static void update_object_orbit(float elapsed)
        {
            int dx, dy;
            MouseControl.Instance.get_move_sum(out dx, out dy);

            var activeCamera = Application.Scene.ActiveCamera;

            if (MouseControl.Instance.is_hold(MouseControl.EButton.Left))
            {
                activeCamera.operate_orbit(dx, dy);
            }
            else if (MouseControl.Instance.is_hold(MouseControl.EButton.Middle))
            {
                activeCamera.operate_orbit(0,dy);
            }
            else if (MouseControl.Instance.is_hold(MouseControl.EButton.Right))
            {
                activeCamera.operate_orbit(dx, 0);
            }
        }

        /// <summary>
        /// Dolly distance is the sum of both mouse axes times a per-button factor: with dx 4 and dy
        /// 6, left, middle and right give 1.0, 2.0 and 3.0.
        /// </summary>
        public static void update_object_dolly(float elapsed)
        {
            int dx, dy;
            MouseControl.Instance.get_move_sum(out dx, out dy);

            var activeCamera = Application.Scene.ActiveCamera;

            if (MouseControl.Instance.is_hold(MouseControl.EButton.Left))
            {
                activeCamera.operate_dolly((dx + dy) * 0.1f);
            }
            else if (MouseControl.Instance.is_hold(MouseControl.EButton.Middle))
            {
                activeCamera.operate_dolly((dx + dy) * 0.2f);
            }
            else if (MouseControl.Instance.is_hold(MouseControl.EButton.Right))
            {
                activeCamera.operate_dolly((dx + dy) * 0.3f);
            }
        }

        /// <summary>
        /// Combined camera mode: left pans, middle dollies with factor 0.2, right orbits.
        /// </summary>
        public static void update_object_camera_operate(float elapsed)
        {
            int dx, dy;
            MouseControl.Instance.get_move_sum(out dx, out dy);

            var activeCamera = Application.Scene.ActiveCamera;

            if (MouseControl.Instance.is_hold(MouseControl.EButton.Left))
            {
                activeCamera.operate_pan(dx, dy);
            }
            else if (MouseControl.Instance.is_hold(MouseControl.EButton.Middle))
            {
                activeCamera.operate_dolly((dx + dy) * 0.2f);
            }
            else if (MouseControl.Instance.is_hold(MouseControl.EButton.Right))
            {
                activeCamera.operate_orbit(dx, dy);
            }
        }

        /// <summary>
        /// Runs only between the SelectTag press and release: while held it resizes the rectangle
        /// to the mouse, and on release it selects inside it on every actor's control meshes,
        /// closes the command and rebuilds the near-node lists.
        /// </summary>
        public static void update_select_tag_command()
        {
            if (m_bMouseRect)
            {
                if (MouseControl.Instance.is_hold(MouseControl.EButton.Left))
                {
                    int x, y;
                    MouseControl.Instance.get_mouse_screen_pos(out x, out y);
                    m_mouseRect.Width = x - m_mouseRect.X;
                    m_mouseRect.Height = y - m_mouseRect.Y;

                    CommandExecuter.update();
                }
                else if (MouseControl.Instance.is_release(MouseControl.EButton.Left))
                {
                    // The active command is the empty UniteCommand started on the press in
                    // update_operation; select_tag adds its changes to it.
                    UniteCommand com = (UniteCommand)CommandExecuter.ActiveCommand;

                    foreach (Actor actor in Operation.Actors)
                    {
                        if (Operation.ShellDispVertex)
                        {
                            foreach (var mesh in actor.AttachContext.ControlMeshes)
                            {
                                // Only the left Shift and left Control keys are passed as
                                // selection modifiers here.
                                mesh.select_tag(m_mouseRect, Application.Scene.ActiveCamera, com, KeyboardControl.is_hold(Keys.LeftShift), KeyboardControl.is_hold(Keys.LeftControl), actor.Skeleton);
                            }
                        }
                    }

                    CommandExecuter.end();
                    m_activeCom = null;

                    // Clearing the flag and the drag lets update_operation accept the next press.
                    m_bMouseRect = false;

                    MouseControl.Instance.drag = false;

                    foreach (Actor actor in Actors)
                    {
                        if (Operation.ShellDispVertex && actor.EnvlSetting != null)
                        {
                            // The dictionary is cleared first, so it then holds only nodes near
                            // meshes that still have a selection; each such mesh adds to the same
                            // dictionary.
                            actor.EnvlSetting.DicNearNode.Clear();

                            foreach (var mesh in actor.AttachContext.ControlMeshes)
                            {
                                if (mesh.m_selectVert.Length > 0)
                                {
                                    actor.Skeleton.get_near_node(mesh.select_tag_center, actor.EnvlSetting.DicNearNode);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// While left is held, turns the mouse movement into a world-space delta and applies it to
        /// the selected vertices of each control mesh as scaling, rotation or translation; on
        /// release it closes the command.
        /// </summary>
        public static void update_vertex_transform_command(float elapsed, ETransform form)
        {
            Actor actor = ActiveActor;
            Camera camera = Application.Scene.ActiveCamera;

            if (MouseControl.Instance.is_hold(MouseControl.EButton.Left))
            {
                // The pivot is read once per frame from the attach context and shared by every
                // mesh.
                var center = actor.AttachContext.select_tag_center;


                Vector2 pos = MouseControl.Instance.mouse_position;
                Vector2 prev_pos = MouseControl.Instance.mouse_prev_position;

                // Screen Y grows downward, so it is negated before the point is converted with the
                // camera.
                Vector3 pos3 = new Vector3(pos.X, -pos.Y, 0.0f);
                Vector3 prevPos3 = new Vector3(prev_pos.X, -prev_pos.Y, 0.0f);

                Vector3Util.conv2Dto3Dvis(ref pos3, camera);
                Vector3Util.conv2Dto3Dvis(ref prevPos3, camera);

                // Scaling by the camera-to-target distance makes the same mouse move go further
                // when the camera is far: at distance 100 the delta is ten times that at distance
                // 10.
                Vector3 val = (pos3 - prevPos3) * (camera.m_int - camera.m_pos).Length();

                foreach (var mesh in actor.AttachContext.ControlMeshes)
                {
                    if (mesh.m_selectVert.Length > 0)
                    {
                        // Rebuilds the shell in modeling mode before each edit, once for each mesh
                        // with a selection, so two such meshes mean two rebuilds per frame; it
                        // needs at least one entry in m_aAttach.
                        actor.AttachContext.update_shell(actor.AttachContext.m_aAttach[0].m_pPatch, actor.Skeleton, elapsed, ConstructionHistory.EModeling, true);

                        switch (form)
                        {
                            case ETransform.ETransform_SCL:
                                {
                                    // An axis constraint keeps only that component, for example X
                                    // turns (2, 1, 3) into (2, 0, 0); None leaves all three.
                                    switch (SelectAxis)
                                    {
                                        case ESelectAxis.None: break;
                                        case ESelectAxis.X: val.Y = val.Z = 0.0f; break;
                                        case ESelectAxis.Y: val.X = val.Z = 0.0f; break;
                                        case ESelectAxis.Z: val.X = val.Y = 0.0f; break;
                                    }
                                    mesh.scale_select_vert(val, center);
                                    break;
                                }
                            case ETransform.ETransform_ROT:
                                {
                                    switch (SelectAxis)
                                    {
                                        case ESelectAxis.None: break;
                                        case ESelectAxis.X: val.Y = val.Z = 0.0f; break;
                                        case ESelectAxis.Y: val.X = val.Z = 0.0f; break;
                                        case ESelectAxis.Z: val.X = val.Y = 0.0f; break;
                                    }
                                    mesh.rot_select_vert(val, center);
                                    break;
                                }
                            case ETransform.ETransform_WLD:
                                {
                                    switch (SelectAxis)
                                    {
                                        case ESelectAxis.None: break;
                                        case ESelectAxis.X: val.Y = val.Z = 0.0f; break;
                                        case ESelectAxis.Y: val.X = val.Z = 0.0f; break;
                                        case ESelectAxis.Z: val.X = val.Y = 0.0f; break;
                                    }
                                    mesh.move_select_vert(val);
                                    break;
                                }
                        }
                    }
                }

                CommandExecuter.update();
            }
            else
            {
                CommandExecuter.end();
                m_activeCom = null;
            }
        }

        /// <summary>
        /// Uses the same camera-scaled mouse delta as the vertex transform and passes it with the
        /// actor's skeleton to each shell's curve effector; no axis constraint is applied.
        /// </summary>
        public static void update_curve_eff_transform_command(float elapsed, ETransform form)
        {
            Actor actor = ActiveActor;
            Camera camera = Application.Scene.ActiveCamera;

            if (MouseControl.Instance.is_hold(MouseControl.EButton.Left))
            {
                Vector2 pos = MouseControl.Instance.mouse_position;
                Vector2 prev_pos = MouseControl.Instance.mouse_prev_position;

                Vector3 pos3 = new Vector3(pos.X, -pos.Y, 0.0f);
                Vector3 prevPos3 = new Vector3(prev_pos.X, -prev_pos.Y, 0.0f);

                Vector3Util.conv2Dto3Dvis(ref pos3, camera);
                Vector3Util.conv2Dto3Dvis(ref prevPos3, camera);

                Vector3 val = (pos3 - prevPos3) * (camera.m_int - camera.m_pos).Length();
                
                foreach (var shell in actor.AttachContext.ControlMeshes)
                {
                    if (shell.CurveEffector != null)
                    {
                        // The same delta moves the selected effectors of every shell. The form
                        // value is not used here.
                        shell.CurveEffector.move_effector(val,actor.Skeleton);
                    }
                }
                CommandExecuter.update();
            }
            else
            {
                CommandExecuter.end();
                m_activeCom = null;
            }
        }

        /// <summary>
        /// Applies the camera-scaled drag to the selected model if there is one, or else to the
        /// actor's skeleton, after constraining it by SelectAxis, the transform kind and whether a
        /// model is selected.
        /// </summary>
        public static void update_object_transform_command(float elapsed, ETransform form)
        {
            Actor actor = ActiveActor;
            Camera camera = ActiveCamera;
            
            if (MouseControl.Instance.is_hold(MouseControl.EButton.Left))
            {
                Vector2 pos = MouseControl.Instance.mouse_position;
                Vector2 prev_pos = MouseControl.Instance.mouse_prev_position;
                
                Vector3 pos3 = new Vector3(pos.X, -pos.Y, 0.0f);
                Vector3 prevPos3 = new Vector3(prev_pos.X, -prev_pos.Y, 0.0f);

                Vector3Util.conv2Dto3Dvis(ref pos3, camera);
                Vector3Util.conv2Dto3Dvis(ref prevPos3, camera);

                Vector3 val = (pos3 - prevPos3) * (camera.m_int - camera.m_pos).Length();

                bool is_symmetric = false;

                // Left Shift requests a symmetric edit; only the skeleton calls receive it.
                if(KeyboardControl.is_hold(Keys.LeftShift))
                {
                    is_symmetric = true;
                }

                switch(SelectAxis)
                {
                    case ESelectAxis.None:
                        // With no axis and no selected model, rotation keeps only Y (a turn about
                        // the vertical) and translation drops Y to stay on the ground plane;
                        // scaling is unchanged.
                        if (actor.AttachContext.SelectModel == null)
                        {
                            switch (form)
                            {
                                case ETransform.ETransform_ROT:
                                {
                                    val.X = val.Z = 0;
                                    break;
                                }
                                case ETransform.ETransform_WLD:
                                {
                                    val.Y = 0.0f;
                                    break;
                                }
                            }
                        }
                        break;
                    case ESelectAxis.X:
                        if (actor.AttachContext.SelectModel != null)
                        {
                            if (form == ETransform.ETransform_WLD)
                            {
                                var vec = SelectMatrix.Right;
                                // Translation projects the delta onto the model's axis: with val
                                // (2, 1, 0) and Right (1, 0, 0) the result is (2, 0, 0).
                                val = vec * Vector3.Dot(val, vec);
                            }
                            else if (form == ETransform.ETransform_ROT)
                            {
                                // Rotation puts the delta's whole length on the axis, signed by
                                // that component: (3, -4, 0) becomes (5, 0, 0).
                                val.X = System.Math.Sign(val.X) * val.Length();
                                val.Y = val.Z = 0.0f;
                            }
                            else
                            {
                                val.Y = val.Z = 0.0f;
                            }
                        }
                        else
                        {
                            val.Y = val.Z = 0.0f;
                        }
                        break;
                    case ESelectAxis.Y:
                        if (actor.AttachContext.SelectModel != null)
                        {
                            if (form == ETransform.ETransform_WLD)
                            {
                                var vec = SelectMatrix.Up;
                                val = vec * Vector3.Dot(val, vec);
                            }
                            else if (form == ETransform.ETransform_ROT)
                            {
                                val.Y = System.Math.Sign(val.Y) * val.Length();
                                val.X = val.Z = 0.0f;
                            }
                            else
                            {
                                val.X = val.Z = 0.0f;
                            }
                        }
                        else
                        {
                            val.X = val.Z = 0.0f;
                        }
                        break;
                    case ESelectAxis.Z:
                        if (actor.AttachContext.SelectModel != null)
                        {
                            if (form == ETransform.ETransform_WLD)
                            {
                                // The Z axis uses Backward, the matrix's +Z direction.
                                var vec = SelectMatrix.Backward;
                                val = vec * Vector3.Dot(val, vec);
                            }
                            else if (form == ETransform.ETransform_ROT)
                            {
                                val.Z = System.Math.Sign(val.Z) * val.Length();
                                val.X = val.Y = 0.0f;
                            }
                            else
                            {
                                val.X = val.Y = 0.0f;
                            }
                        }
                        else
                        {
                            val.X = val.Y = 0.0f;
                        }
                        break;
                }


                // A selected model is transformed in the skeleton's context and its matrix is
                // recalculated right away; otherwise the skeleton's own move methods apply the
                // value.
                if (actor.AttachContext.SelectModel != null)
                {
                    switch (form)
                    {
                        case ETransform.ETransform_SCL: actor.AttachContext.SelectModel.move_scaling(val, actor.Skeleton); break;
                        case ETransform.ETransform_ROT: actor.AttachContext.SelectModel.move_rotation(val, actor.Skeleton); break;
                        case ETransform.ETransform_WLD: actor.AttachContext.SelectModel.move_translation(val, actor.Skeleton); break;
                    }
                    actor.AttachContext.SelectModel.m_transformObj.calc_matrix();
                }
                else
                {
                    switch (form)
                    {
                        case ETransform.ETransform_SCL: actor.Skeleton.move_scaling(val, is_symmetric); break;
                        case ETransform.ETransform_ROT: actor.Skeleton.move_rotation(val, is_symmetric); break;
                        case ETransform.ETransform_WLD: actor.Skeleton.move_translation(val, is_symmetric); break;
                    }
                }

                CommandExecuter.update();
            }
            else
            {
                CommandExecuter.end();
                m_activeCom = null;
            }
        }

        #region UPDATE


        /// <summary>
        /// The order matters: keys are read first, so a mode set this frame is already active when
        /// update_operation checks the press, and that method starts the command before
        /// update_command calls CommandExecuter.update in the same frame.
        /// </summary>
        public static void update(float elapsed)
        {
            if (!Valid)
            {
                return;
            }
            m_keyCommand.update();
            actor_camera_proc();
            update_operation(elapsed);
            update_command(elapsed);
        }

        #region カメラ処理

        /// <summary>
        /// Works only while the actor camera is active: a left double-click casts a ray through the
        /// mouse, and each actor it hits retargets the camera and becomes active, so with several
        /// hits the last actor in the list wins.
        /// </summary>
        private static void actor_camera_proc()
        {
            if (Application.Scene.ActorCamera == ActiveCamera)
            {
                PlayerOfsCamera actorCamera = Scene.ActorCamera;

                if (MouseControl.Instance.is_dblclk(MouseControl.EButton.Left))
                {
                    Vector2 screenPos = MouseControl.Instance.mouse_position;

                    Ray ray;
                    RayUtil.get_screen_ray(ActiveCamera, screenPos, out ray);

                    foreach (Actor actor in Application.Scene.Actors)
                    {
                        Vector3 pos;

                        if (actor.is_ray_hit(ref ray, out pos))
                        {
                            actorCamera.change_target(new LaSys.SCamInterp(2.0f, 0), new LaSys.SCamInterp(2.0f, 0), new LaSys.SCamInterp(1.0f, 0), new LaSys.SCamInterp(1.0f, 0));

                            // The camera height offset is the hit height above the root: a hit at
                            // Y 16 on an actor rooted at Y 1 gives 15.
                            actorCamera.HeightOfs = pos.Y - actor.Skeleton.RootPosition.Y;

                            if (Application.Scene.ActiveActor != actor)
                            {
                                Application.Scene.ActiveActor = actor;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Starts commands on a left press for the editing modes and runs the camera modes every
        /// frame; it does nothing while a drag is in progress, so one drag cannot start a second
        /// command.
        /// </summary>
        private static void update_operation(float elapsed)
        {
            if (MouseControl.Instance.is_drag())
            {
                return;
            }
              
            switch (ActiveOperation)
            {
                // None and any value without a case do nothing.
                default:return;
                case EOperation.VertexScaling:
                case EOperation.VertexRotation:
                case EOperation.VertexTranslation:
                    {
                        if (MouseControl.Instance.is_press(MouseControl.EButton.Left))
                        {
                            Actor actor = Operation.ActiveActor;

                            // Vertex commands start only while vertex display is on; one
                            // MoveVertexCommand per control mesh records the changes so undo can
                            // restore them.
                            if (Operation.ShellDispVertex)
                            {
                                UniteCommand com = new UniteCommand();

                                foreach(var mesh in actor.AttachContext.ControlMeshes)
                                {
                                    com.add(new MoveVertexCommand(mesh));
                                }
                                CommandExecuter.start(com);

                                m_activeCom = com;

                                MouseControl.Instance.drag = true;
                            }
                        }
                        break;
                    }
                case EOperation.CurveEffTranslation:
                    {
                        if (MouseControl.Instance.is_press(MouseControl.EButton.Left))
                        {
                            Actor actor = Operation.ActiveActor;

                            UniteCommand com = new UniteCommand();
                            
                            // Every key of each selected effector is recorded; if no effector is
                            // selected, no command starts and drag stays off, so
                            // update_curve_eff_transform_command still runs with no command open.
                            bool selectEffector = false;
                            foreach (ControlMesh shell in actor.AttachContext.Shells)
                            {
                                if (shell.CurveEffector != null)
                                {
                                    foreach (var eff in shell.CurveEffector.Effectors)
                                    {
                                        if (eff.Select)
                                        {
                                            selectEffector = true;

                                            foreach (var key in eff.Keys)
                                            {
                                                com.add(new ModifyObjCommand(key.m_effectorVector));
                                            }
                                        }
                                    }
                                }
                            }

                            if (selectEffector)
                            {
                                CommandExecuter.start(com);

                                m_activeCom = com;

                                MouseControl.Instance.drag = true;
                            }
                        }
                        break;
                    }
                case EOperation.SelectTag:
                    {
                        if (MouseControl.Instance.is_press(MouseControl.EButton.Left))
                        {
                            int mx, my;
                            MouseControl.Instance.get_mouse_screen_pos(out mx, out my);
                            // The rectangle starts with zero size at the press point; the empty
                            // command is filled by select_tag on release.
                            m_bMouseRect = true;
                            m_mouseRect.X = mx;
                            m_mouseRect.Y = my;
                            m_mouseRect.Width = 0;
                            m_mouseRect.Height = 0;

                            UniteCommand com = new UniteCommand();
                            CommandExecuter.start(com);

                            m_activeCom = com;

                            MouseControl.Instance.drag = true;
                        }
                        break;
                    }
                case EOperation.ObjectScaling:
                case EOperation.ObjectRotation:
                case EOperation.ObjectTranslation:
                    {
                        if (MouseControl.Instance.is_press(MouseControl.EButton.Left))
                        {
                            Actor actor = Operation.ActiveActor;

                            UniteCommand com = new UniteCommand();

                            // The command records the object that the drag will change: the
                            // selected model's transform, the skeleton's overall scale for
                            // scaling, or the root transform for rotation and translation.
                            if (actor.AttachContext.SelectModel != null)
                            {
                                com.add(new TransformCommand(actor.AttachContext.SelectModel.m_transformObj));
                            }
                            else
                            {
                                if (Operation.ActiveOperation == EOperation.ObjectScaling)
                                {
                                    com.add(new ModifyObjCommand(actor.Skeleton.SkelAllScaleObj));
                                }
                                else
                                {
                                    com.add(new TransformCommand(actor.Skeleton.RootTransformObj));
                                }
                            }

                            CommandExecuter.start(com);

                            m_activeCom = com;

                            MouseControl.Instance.drag = true;
                        }

                        break;
                    }
                case EOperation.PanAndZoom:
                    {
                        // Camera modes never set drag, so they keep running on every frame that
                        // has no drag.
                        update_object_pan_and_zoom(elapsed);
                        break;
                    }
                case EOperation.Orbit:
                    {
                        update_object_orbit(elapsed);
                        break;
                    }
                case EOperation.Dolly:
                    {
                        update_object_dolly(elapsed);
                        break;
                    }
                case EOperation.CameraOperate:
                    {
                        update_object_camera_operate(elapsed);
                        break;
                    }
            }
        }
        #endregion
        #region DRAW

        /// <summary>
        /// Advances every actor one frame step: the step is the frame time multiplied by
        /// SceneSpeed, so speed 0.5 at 1/60 s gives 1/120 s, half a 60 fps frame.
        /// </summary>
        public static void update_motion(GameTime gameTime)
        {
            float elapsed;

            elapsed = Application.Scene.SceneSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;

            foreach (Actor act in Actors)
            {
                if (act.ActiveAction != null)
                {
                    // Actors with an active action ignore their own Pause; only the scene pause
                    // stops them, with zero time and no frame step.
                    if (Application.Scene.Pause)
                    {
                        act.update_info(Application.Scene.ActiveCamera, 0, false);
                    }
                    else
                    {
                        act.update_info(Application.Scene.ActiveCamera, elapsed, m_absFrameStep);
                    }
                }
                else
                {
                    float actElapsed = elapsed;

                    if (!act.Pause)
                    {
                        // Frames are counted at 60 per second.
                        act.Frame += actElapsed * 60.0f;
                    }
                    else
                    {
                        actElapsed = 0;
                    }

                    if (act.Motion != null)
                    {
                        // Wraps within the motion's length, end_frame60 minus start_frame60: with
                        // 0 and 120, frame -1 becomes 119 and 121 becomes 0, while exactly 120 is
                        // kept.
                        if (act.Frame < 0)
                        {
                            act.Frame = act.Motion.end_frame60 - act.Motion.start_frame60 - 1;
                        }
                        else if (act.Frame > act.Motion.end_frame60 - act.Motion.start_frame60)
                        {
                            act.Frame = 0;
                        }
                    }

                    act.update_info(Application.Scene.ActiveCamera, actElapsed, m_absFrameStep);
                }
            }
            // Cleared after the loop, so a frame step applies to every actor in this pass and then
            // stops.
            m_absFrameStep = false;
        }
        /// <summary>
        /// Draws nothing while Visibility is false. Otherwise it outlines the selection rectangle,
        /// draws the help list with the hovered row highlighted, and shows the current operation
        /// name.
        /// </summary>
        public static void draw(SpriteFont font, SpriteBatch spriteBatch)
        {
            if (!Visibility)
            {
                return;
            }
            if(m_bMouseRect)
            {
                LaGraphic.DrawRect(m_mouseRect.X, m_mouseRect.Y, m_mouseRect.Width, m_mouseRect.Height);
            }  
       
            #region ヘルプ
            int mx,my;

            if (IsHelpDisplay)
            {
                MouseControl.Instance.get_mouse_screen_pos(out mx, out my);

                int cnt = 0;
                
                foreach (var com in s_keyCommand)
                {
                    Color color = Color.White;

                    // The shared hit rectangle is moved down one 24-pixel row per entry: row 0
                    // spans Y 60 to 84 and row 1 starts at 84.
                    s_drawRect.Y = 60 + cnt * 24;
                    if (RectangleUtil.is_include(mx, my, ref s_drawRect))
                    {
                        m_helpSelectCommand = com.m_handler;
                        color = Color.SkyBlue;
                    }

                    Vector2 pos = Vector2.Zero;

                    pos.Y = 60 + cnt * 24;
                    pos.X = 256;

                    // The modifier prefixes push the key name right by fixed widths, 60 for
                    // "Shift+" and 48 for "Ctrl+".
                    if (com.m_shift)
                    {
                        spriteBatch.DrawString(font, "Shift+", pos, color);
                        pos.X += 60;
                    }
                    if (com.m_ctrl)
                    {
                        spriteBatch.DrawString(font, "Ctrl+", pos, color);
                        pos.X += 48;
                    }

                    spriteBatch.DrawString(font, com.m_keyString, pos, color);
                    // Text width is estimated at 12 pixels per character, so "Space" moves the
                    // next text 60 pixels.
                    pos.X += com.m_keyString.Length * 12;

                    spriteBatch.DrawString(font, " : ", pos, color);
                    pos.X += 24;

                    spriteBatch.DrawString(font, com.m_descJP, pos, color);

                    cnt++;
                }
            }
            #endregion

            #region 動作表示

            Vector2 posOp = s_posOperation;

            spriteBatch.DrawString(font, "Operation:", posOp, Color.White);
            posOp.X += 160;
            // ActiveOperation must stay within s_operationName, which is why the two lists have to
            // be kept in step.
            spriteBatch.DrawString(font, s_operationName[(int)ActiveOperation], posOp, Color.White);
            #endregion
        }
        private static Rectangle s_timeLineRect = new Rectangle(50, 700, 800, 32);
        /// <summary>
        /// Screen position of the operation label; the name is drawn 160 pixels to its right.
        /// </summary>
        private static Vector2 s_posOperation = new Vector2(30, 680);
        /// <summary>
        /// Hit area for help rows: X 300 to 500, 24 pixels high, with Y rewritten for each row in
        /// draw.
        /// </summary>
        private static Rectangle s_drawRect = new Rectangle(300, 0, 200, 24);
        #endregion
    }
}
