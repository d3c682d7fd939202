/*
 * Drives the running game through GameHost to check screen changes and stage loading. Each test
 * runs inside GameHost.Run, presses keys on a given screen, then waits frames until a named screen
 * is on top or a condition holds. play_easy is the shared path from the title menu into easy play.
 * It returns the gameplay screen so that later steps can compare it with GameHost.Top.
 */
using ActionGame;
using GameStateManagement;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SyriVo.Tests
{
    public class ScreensStagesTests
    {
        /// <summary>
        /// Play Game, then EASY on the stage select: stage 1 of easy in play, past its opening.
        /// </summary>
        static GameScreen play_easy()
        {
            GameHost.press(GameHost.main_menu(), Keys.Enter);
            GameHost.press(GameHost.wait_for("StageSelectMenuScreen"), Keys.Down, Keys.Enter);
            GameScreen play = GameHost.wait_for("GameplayScreen");
            // Waits for the scene's opening event to end, so later key presses and actor moves
            // reach play rather than the event.
            GameHost.frames_until(() => !Application.Scene.IsActiveSceneEvent);
            return play;
        }

        [Fact]
        public void OptionsEntryOpensTheHelpScreen()
        {
            GameHost.Run(() =>
            {
                // Three Down presses move from the first entry to the fourth, which is expected to
                // open HelpMenuScreen.
                GameHost.press(GameHost.main_menu(), Keys.Down, Keys.Down, Keys.Down, Keys.Enter);

                Assert.IsType<HelpMenuScreen>(GameHost.Top);
            });
        }

        [Fact]
        public void PauseOpensThePauseMenuAndResumeReturnsToPlay()
        {
            GameHost.Run(() =>
            {
                GameScreen play = play_easy();

                GameHost.press(play, Keys.Escape);
                GameScreen pause = GameHost.Top;
                Assert.Equal("PauseMenuScreen", pause.GetType().Name);
                Assert.True(Application.Scene.Pause);

                GameHost.press(pause, Keys.Enter);
                // Resuming can take several frames, so the test waits for the same gameplay screen
                // to be back on top before it checks the Pause flag.
                GameHost.frames_until(() => GameHost.Top == play);
                Assert.False(Application.Scene.Pause);
            });
        }

        [Fact]
        public void StageComesFromItsFileAndClearingItMovesOn()
        {
            GameHost.Run(() =>
            {
                // Starting easy's cleared count at 0 means a count of 1 later can only come from
                // this run's clear.
                Application.m_clearedStage[(int)StageMode.easy] = 0;
                play_easy();

                Scene scene = Application.Scene;
                // The width and the two cells are values expected from the easy stage 1 file.
                Assert.Equal(24, scene.StageMap.CountX);
                Assert.Equal(2, scene.StageMap.get(0, 0, 2));
                Assert.Equal(1, scene.StageMap.get(6, 3, 2));
                Assert.Equal(110f, scene.find_actor("tobira0").Position.X);
                Assert.Same(scene.PlayerActor, scene.find_actor("actor0"));
                Assert.NotNull(scene.find_actor("dango0"));

                // Moving the player onto tobira0 should clear the stage; the cleared count going
                // from 0 to 1 marks the clear, and CurrentStage then moves to 2.
                scene.PlayerActor.Position = scene.find_actor("tobira0").Position;
                GameHost.frames_until(() => Application.m_clearedStage[(int)StageMode.easy] == 1);
                Assert.Equal(2, Application.CurrentStage);
            });
        }
    }
}
