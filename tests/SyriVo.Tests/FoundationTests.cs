using System.Runtime.CompilerServices;
using ActionGame;
using LaSys;
using LaSys.Device;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SyriVo.Tests
{
    public class FoundationTests
    {
        private class PadlessControl : ActionControl
        {
        }

        [Fact]
        public void UndoAndRedoRestoreAnEditorDrag()
        {
            FloatObj scale = new FloatObj(1.0f);
            UniteCommand com = new UniteCommand();
            com.add(new ModifyObjCommand(scale));
            CommandExecuter.start(com);
            scale.Value = 1.5f;
            CommandExecuter.update();
            scale.Value = 2.0f;
            CommandExecuter.end();

            CommandExecuter.undo();
            Assert.Equal(1.0f, scale.Value);
            CommandExecuter.redo();
            Assert.Equal(2.0f, scale.Value);
        }

        /// <summary>
        /// The editor's key table runs only while the operations are on: Ctrl+Z then undoes.
        /// </summary>
        [Fact]
        public void CtrlZUndoesOnlyWhileTheOperationsAreOn()
        {
            GameHost.Run(() =>
            {
                GameHost.main_menu();
                FloatObj scale = new FloatObj(1.0f);
                CommandExecuter.start(new ModifyObjCommand(scale));
                scale.Value = 2.0f;
                CommandExecuter.end();
                try
                {
                    foreach (bool valid in new[] { false, true })
                    {
                        Operation.Valid = valid;
                        KeyboardControl.update(new KeyboardState());
                        KeyboardControl.update(new KeyboardState(Keys.LeftControl, Keys.Z));
                        Operation.update(1 / 60f);
                        Assert.Equal(valid ? 1.0f : 2.0f, scale.Value);
                    }
                }
                finally
                {
                    Operation.Valid = false;
                }
            });
        }

        [Fact]
        public void WindowSliderStaysWithinItsRange()
        {
            FloatObj speed = new FloatObj(1.0f);
            WindowSys.Window win = WindowSys.add_window("FoundationTests");
            win.add_value("Speed", speed, 0.0f, 10.0f);
            int modified = 0;
            win.EventModifyParam += (o, e) => modified++;
            int headY = win.id * 20 + 5;

            mouse(5, headY, ButtonState.Released);
            mouse(5, headY, ButtonState.Pressed);
            mouse(5, headY, ButtonState.Released);
            mouse(316, headY + 20, ButtonState.Pressed);
            Assert.Equal(5.0f, speed.Value);
            mouse(5000, headY + 20, ButtonState.Pressed);
            Assert.Equal(10.0f, speed.Value);
            mouse(-5000, headY + 20, ButtonState.Pressed);
            Assert.Equal(0.0f, speed.Value);
            mouse(-5000, headY + 20, ButtonState.Released);

            Assert.Equal(3, modified);
            WindowSys.Root.window -= "FoundationTests";
        }

        private static void mouse(int x, int y, ButtonState left)
        {
            MouseControl.Instance.update(1.0f / 60.0f, new MouseState(x, y, 0, left, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            WindowSys.update();
        }

        [Fact]
        public void FrameEventFiresOnceAsTheFramesPassIt()
        {
            ActionNode action = new ActionNode(null);
            action.FrameEvents.Add(new FrameEvent(12, 4));
            int fired = 0;
            for (float frame = 0.0f; frame < 10.0f; frame += 1.5f)
            {
                if (action.check(12, frame, frame + 1.5f))
                {
                    fired++;
                }
            }
            Assert.Equal(1, fired);
        }

        [Fact]
        public void WithoutAConnectedPadArrowsAndSpaceDriveActionControl()
        {
            GamePadControlList.init();
            Actor actor = (Actor)RuntimeHelpers.GetUninitializedObject(typeof(Actor));
            actor.GamePad = GamePadControlList.get_game_pad(PlayerIndex.One);
            PadlessControl control = new PadlessControl { Actor = actor };

            KeyboardControl.update(new KeyboardState(Keys.Space, Keys.Left));
            control.start_input();
            control.input_etc();

            Assert.True(control.is_press(ActionControl.InputKey.A));
            Assert.True(control.is_hold(ActionControl.InputKey.DPadLeft));
            Assert.Equal(-Vector2.UnitX, control.StickL);
        }
    }
}
