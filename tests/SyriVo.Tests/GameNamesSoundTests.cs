using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ActionGame;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SyriVo.Tests
{
    public class GameNamesSoundTests
    {
        [DllImport("libc")]
        static extern int setenv(string name, string value, int overwrite);

        /// <summary>
        /// On a machine with no sound device, OpenAL plays into its null output, so the sounds
        /// still exist and run.
        /// </summary>
        [ModuleInitializer]
        internal static void use_null_audio_output()
        {
            setenv("ALSOFT_DRIVERS", "null", 0);
        }

        [Fact]
        public void ModePickedInStageSelectIndexesTheModeArrays()
        {
            GameHost.Run(() =>
            {
                Application.m_currentStage[(int)StageMode.NewGame] = 5;
                GameHost.press(GameHost.main_menu(), Keys.Enter);
                GameHost.press(GameHost.wait_for("StageSelectMenuScreen"), Keys.Down, Keys.Enter);
                GameHost.wait_for("GameplayScreen");

                Assert.Equal(1, Application.m_currentStage[(int)StageMode.NewGame]);
                Assert.Equal(StageMode.Easy, Application.Scene.StageMode);
                Assert.Equal("easy", Application.StageMode.ToString());
            });
        }

        /// <summary>
        /// Input, replayed as the demo does, drives the player: still without input, then a run
        /// to the right and a jump that lands again.
        /// </summary>
        [Fact]
        public void ReplayedInputRunsAndJumpsThePlayer()
        {
            GameHost.Run(() =>
            {
                GameHost.press(GameHost.main_menu(), Keys.Enter);
                GameHost.press(GameHost.wait_for("StageSelectMenuScreen"), Keys.Down, Keys.Enter);
                GameHost.wait_for("GameplayScreen");
                GameHost.frames_until(() => Application.Scene.SceneSpeed > 0);
                Actor player = Application.Scene.PlayerActor;
                float x = player.Position.X;
                float[] replay = new float[4 * 400];
                for (int i = 30; i < 40; i++)
                {
                    replay[4 * i] = 1.0f;
                }
                replay[4 * 45 + 3] = 1.0f;
                player.ReplayInput = replay;
                int frame = 0;
                GameHost.frames_until(() => ++frame > 30);
                Assert.Equal(x, player.Position.X, 2);

                float top = 0.0f;
                GameHost.frames_until(() => { top = System.Math.Max(top, player.Position.Y); return ++frame > 150; });
                Assert.True(player.Position.X > x + 2.0f);
                Assert.True(top > player.Position.Y + 5.0f);
                Assert.True(player.IsGround);
            });
        }

        [Fact]
        public void MusicStartedStopsTheOnePlaying()
        {
            GameHost.Run(() =>
            {
                SoundEffectInstance title = GameSound.Play(SoundTrack.Bgm_title);
                SoundEffectInstance stage = GameSound.Play(SoundTrack.bgm_11);
                GameSound.PlayCue(SoundTrack.Se_ok);

                Assert.Equal(SoundState.Stopped, title.State);
                Assert.Equal(SoundState.Playing, stage.State);
                GameSound.StopAll();
                Assert.Equal(SoundState.Stopped, stage.State);
            });
        }

        [Fact]
        public void VolumesSetAreAppliedToWhatPlays()
        {
            GameHost.Run(() =>
            {
                SoundEffectInstance music = GameSound.Play(SoundTrack.BGM_Stage);
                SoundEffectInstance effect = GameSound.Play(SoundTrack.Jump);
                GameSound.SoundManager.BGMVolume = 0.3f;
                GameSound.SoundManager.SoundVolume = 0.6f;

                Assert.Equal(0.3f, music.Volume, 3);
                Assert.Equal(0.6f, effect.Volume, 3);
                GameSound.SoundManager.EffectVolume = 0.0f;
                Assert.Equal(0.0f, effect.Volume);
                Assert.Equal(0.3f, GameSound.Play(SoundTrack.BGM_gallery).Volume, 3);
                GameSound.StopAll();
                GameSound.SoundManager.SoundVolume = 0.7f;
                GameSound.SoundManager.BGMVolume = 0.7f;
            });
        }
    }
}
