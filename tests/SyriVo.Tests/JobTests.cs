using System.IO;
using System.Reflection;
using ActionGame;
using GameStateManagement;
using LaSys;
using LaSys.Device;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SyriVo.Tests
{
    /// <summary>
    /// The title's jobs, chosen with the keys the menus read. Trial title menu: Play Game, Save,
    /// Load, Options, Gallery, Character Edit, Unlock Full Game, Exit.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The box on top once it is in, and its text.
        /// </summary>
        static string message_box()
        {
            GameHost.frames_until(() => GameHost.Top.GetType().Name == "MessageBoxScreen" && GameHost.Top.ScreenState == ScreenState.Active, 300);
            return (string)GameHost.Top.GetType().GetField("message", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameHost.Top);
        }

        /// <summary>
        /// The title's idle clock is put half a second short of its 30 s; the demo it starts loads
        /// the shipped replay of the stage it picks, and the player runs by it.
        /// </summary>
        [Fact]
        public void IdleTitleStartsTheDemoThatReplaysItsInput()
        {
            GameHost.Run(() =>
            {
                MenuScreen menu = GameHost.main_menu();
                menu.GetType().GetField("m_time", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(menu, 29.5f);
                GameHost.wait_for("GameplayScreen");

                Scene scene = Application.Scene;
                Assert.True(scene.IsDemoPlay);
                Assert.True(File.Exists(string.Format("Content/stage/{0}/map{1:0000}_replay", Application.StageMode, Application.CurrentStage)));
                Assert.False(scene.PlayerActor.IsReplayEnd());
                float x = scene.PlayerActor.Position.X;
                GameHost.frames_until(() => scene.PlayerActor.Position.X > x + 5.0f, 300);
            });
        }

        /// <summary>
        /// The gallery stage (gallery/map0000) with the girl dancing on its turntable.
        /// </summary>
        [Fact]
        public void GalleryShowsTheGirlOnItsStage()
        {
            GameHost.Run(() =>
            {
                GameHost.press(GameHost.main_menu(), Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
                GameHost.wait_for("GameplayScreen");

                Actor girl = Application.Scene.find_actor("actor0");
                Assert.Equal(StageMode.gallery, Application.StageMode);
                Assert.False(Application.Scene.IsEditMode);
                Assert.Equal(60f, girl.Position.X);
                Assert.Equal("Enbu", girl.ActiveAction.Name);
                float turn = girl.Rot.Y;
                GameHost.frames_until(() => girl.Rot.Y > turn, 60);
            });
        }

        /// <summary>
        /// Character Edit opens on the girl with its sliders bound to her parts: the stick moves
        /// from the waist up to the body's boldness and pushes it, which moves the body shell's
        /// shape; Y stores the edit and goes back to the title.
        /// </summary>
        [Fact]
        public void CharacterEditMovesABoundShapeAndYStoresIt()
        {
            GameHost.Run(() =>
            {
                GameHost.press(GameHost.main_menu(), Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
                GameScreen play = GameHost.wait_for("GameplayScreen");
                Actor girl = Application.Scene.find_actor("actor0");
                FloatObj shape = (FloatObj)girl.ActorWindow.find_window("AvatarSystem").find_window("Body").find_window("gai_girl_body").find_value("Shape4").m_value;
                float[] stored = (float[])Application.m_editParams[girl.AvatarID].Clone();
                float before = shape.Value;
                GamePadControl pad = GamePadControlList.get_game_pad(PlayerIndex.One);
                try
                {
                    foreach (Buttons button in new[] { Buttons.LeftThumbstickUp, Buttons.LeftThumbstickRight, Buttons.LeftThumbstickRight })
                    {
                        pad.update(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, button));
                        Application.EditMode.update_edit_mode(girl, pad);
                    }
                    Assert.True(shape.Value > before);

                    pad.update(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.Y));
                    play.HandleInput(new InputState());
                    Assert.Equal(shape.Value, Application.m_editParams[girl.AvatarID][(int)EditMode.EditItem.BodyBoldness]);

                    // A costume whose body lies off the default: what is stored loads back as it was.
                    shape.Value += 0.1f;
                    Application.EditMode.calc_default_diff(girl);
                    float[] values = new float[stored.Length];
                    Application.EditMode.store_edit_params(values);
                    Application.EditMode.load_edit_params(values);
                    float shown = shape.Value;
                    Application.EditMode.store_edit_params(values);
                    Application.EditMode.load_edit_params(values);
                    Assert.Equal(shown, shape.Value);
                    GameHost.wait_for("MainMenuScreen");
                }
                finally
                {
                    stored.CopyTo(Application.m_editParams[girl.AvatarID], 0);
                }
            });
        }

        [Fact]
        public void UnlockWithNoGamerSignedInSaysSo()
        {
            GameHost.Run(() =>
            {
                MenuScreen menu = GameHost.main_menu();
                GameHost.press(menu, Keys.Up, Keys.Up, Keys.Enter);

                Assert.Equal("You need a LIVE profile with\npurchase permissions to unlock this game.", message_box());
                GameHost.press(GameHost.Top, Keys.Enter);
                GameHost.frames_until(() => GameHost.Top == menu);
            });
        }

        /// <summary>
        /// Under the test host the game runs frame by frame, so Game.Exit only marks it to end;
        /// the mark is taken back so the other tests keep the game.
        /// </summary>
        [Fact]
        public void ExitAsksFirstThenEndsTheGame()
        {
            GameHost.Run(() =>
            {
                MenuScreen menu = GameHost.main_menu();
                Game game = GameHost.Screens.Game;
                FieldInfo shouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.Instance | BindingFlags.NonPublic);
                GameHost.press(menu, Keys.Up, Keys.Enter);

                Assert.StartsWith("Are you sure you want to exit this game?", message_box());
                Assert.False((bool)shouldExit.GetValue(game));
                try
                {
                    GameHost.press(GameHost.Top, Keys.Enter);
                    Assert.True((bool)shouldExit.GetValue(game));
                }
                finally
                {
                    shouldExit.SetValue(game, false);
                }
            });
        }

        /// <summary>
        /// Bought game: Save writes the save, Load brings the costume load screen, which reads it
        /// back and says so.
        /// </summary>
        [Fact]
        public void LoadRunsTheCostumeLoadScreenOnTheSave()
        {
            GameHost.Run(() =>
            {
                MenuScreen menu = GameHost.main_menu();
                int hiScore = Application.m_hiScore[1];
                string file = null;
                string kept = null;
                Guide.IsTrialMode = false;
                try
                {
                    GameHost.frame();
                    GameHost.press(menu, Keys.Down);
                    if (Application.Storage == null)
                    {
                        GameHost.press(menu, Keys.Enter);
                    }
                    GameHost.press(menu, Keys.Enter);
                    Assert.StartsWith("Are you sure you want to save this game?", message_box());
                    file = StorageComponent.GetStoragePath(Application.Storage.OpenContainer("BeckyAdventure"), "SaveDataFile1.xml");
                    kept = File.Exists(file) ? File.ReadAllText(file) : null;
                    GameHost.press(GameHost.Top, Keys.Enter);
                    Assert.Equal("Save Completed.", message_box());
                    GameHost.press(GameHost.Top, Keys.Enter);
                    GameHost.frames_until(() => GameHost.Top == menu);

                    Application.m_hiScore[1] = hiScore + 100;
                    GameHost.press(menu, Keys.Down, Keys.Enter);
                    Assert.StartsWith("Are you sure you want to load this game?", message_box());
                    GameHost.press(GameHost.Top, Keys.Enter);
                    Assert.IsType<CostumeLoadScreen>(GameHost.Top);
                    Assert.Equal("Load Completed.", message_box());
                    Assert.Equal(hiScore, Application.m_hiScore[1]);
                }
                finally
                {
                    Application.m_hiScore[1] = hiScore;
                    if (kept != null)
                    {
                        File.WriteAllText(file, kept);
                    }
                    else if (file != null)
                    {
                        File.Delete(file);
                    }
                    Guide.IsTrialMode = true;
                    menu.GetType().GetMethod("menu_entry").Invoke(menu, null);
                }
            });
        }
    }
}
