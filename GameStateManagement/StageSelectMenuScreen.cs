/*
 * Stage select menu that offers one entry per StageMode and starts gameplay at stage 1 of the
 * chosen mode through LoadingScreen. The code relies on the entry index matching the StageMode
 * value: the selection handler switches on selectedEntry, and Draw uses selectedEntry to index the
 * shared SyriVo.Application record arrays. LoadContent builds the entries and precomputes the
 * record strings. Update rebuilds the entries when trial mode ends while the screen is open. Draw
 * renders a slowly rotating cube map and, for a fully cleared mode only, that mode's high score
 * and times.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using ActionGame;
using LaSys;

namespace GameStateManagement
{
    /// <summary>
    /// Stage select menu. Lets the player pick a difficulty and shows
    /// the records of every fully cleared difficulty.
    /// </summary>
    class StageSelectMenuScreen : MenuScreen
    {
        /// <summary>
        /// Preformatted record text for one mode, built once in init_info_string so Draw only has
        /// to print it.
        /// </summary>
        struct InfoString
        {
            public string m_score;
            public string m_timeAttack;
        	public string[] m_stageRecords;
            public string[] m_stageRecordsTime;
        }
        InfoString[] m_infoString;
        #region Fields

        Cue m_cueTitle;
        float m_time = 0;
        /// <summary>
        /// Set only when the menu was built in trial mode, so Update can detect the switch to the
        /// full game and rebuild once.
        /// </summary>
        bool m_existUnlockMenu = false;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor initializes the menu contents, and registers some event handlers.
        /// </summary>
        public StageSelectMenuScreen()
            : base("STAGE SELECT")
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(.5);
            SyriVo.Application.Scene.IsDemoPlay = false;
            SyriVo.Application.Scene.IsEditMode = false;
            Position = Vector2.UnitX*150+ Vector2.UnitY * 100;
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            GameSound.StopAll();
            // Entries are built before the trial flag is checked. Update later compares against
            // that flag to decide whether to rebuild.
            menu_entry();
            if (Guide.IsTrialMode)//これは体験版
            {
                m_existUnlockMenu = true;
            }
            SyriVo.Application.m_timeAttack.Reset();
            SyriVo.Application.Scene.reset_enemy_count();
            // Re-enables the 1-up, because choosing the tutorial turns it off.
            SyriVo.Application.Scene.Score1UpEnable = true;
            init_info_string();
            // A null controlling player lets input from any pad drive the menu.
            ControllingPlayer = null;
        }

        /// <summary>
        /// Formats seconds as minutes, seconds and hundredths. For example, 125.678 gives
        /// hundredths 12567 % 100 = 67, seconds 125, minutes 2 and seconds left 5, so the result is
        /// "02:05:67". Minutes past 99 print more than two digits.
        /// </summary>
        public string make_time_string(float val)
        {
            int iVal = (int)(val * 100)%100;
            // Whole seconds; after the next two lines, the seconds left over within the minute.
            int iSec = (int)val;
            int iMin = iSec / 60;
            iSec -= iMin * 60;
            return string.Format("{0:00}:{1:00}:{2:00}",
                                 iMin, iSec, iVal);

        }
        void init_info_string()
        {
            // One record per mode, indexed by the StageMode value, which matches the hi-score and
            // best-time arrays.
            m_infoString = new InfoString[(int)StageMode.Count];
            for (int i = 0; i < (int)StageMode.Count; i++)
            {
                InfoString infoString = new InfoString();
                infoString.m_score = SyriVo.Application.m_hiScore[i].ToString();
                infoString.m_timeAttack = make_time_string(SyriVo.Application.m_modeBestTime[i]);
                // One label and one time per stage of the mode. An m_maxStage of zero gives empty
                // arrays, and the Draw loop then prints no stage lines.
                infoString.m_stageRecords = new string[SyriVo.Application.m_maxStage[i]];
                infoString.m_stageRecordsTime = new string[SyriVo.Application.m_maxStage[i]];
                for (int j = 0; j < infoString.m_stageRecords.Length; j++)
                {
                    int num = j + 1;
                    // Two-digit numbers drop the space, so "STAGE 9" and "STAGE10" keep the same
                    // length.
                    if (num >= 10)
                    {
                        infoString.m_stageRecords[j] = "STAGE" + num;
                    }
                    else
                    {
                        infoString.m_stageRecords[j] = "STAGE " + num;
                    }
                    // The best-time table is indexed by the 1-based stage number, hence num rather
                    // than j.
                    infoString.m_stageRecordsTime[j] = make_time_string(SyriVo.Application.m_bestTime[i][num]);
                }

                m_infoString[i] = infoString;
            }
        }
        /// <summary>
        /// Clears the entries first, so the method can be run again from Update. An entry is marked
        /// Special when the mode's cleared count reaches its stage count. Tutorial and easy are
        /// always selectable. Normal and hard are disabled only in trial mode while uncleared.
        /// Extra is disabled while uncleared and hard is not fully cleared.
        /// </summary>
        void menu_entry()
        {
            MenuEntries.Clear();
            MenuEntry tutorialEntry = new MenuEntry("TUTORIAL", "MENU_PRACTICE");
            tutorialEntry.Selected += PlayGameMenuEntrySelected;
            MenuEntries.Add(tutorialEntry);
            if( SyriVo.Application.m_clearedStage[(int)StageMode.tutorial] >= SyriVo.Application.m_maxStage[(int)StageMode.tutorial])
            {
                tutorialEntry.Special = true;
            }
            MenuEntry easyEntry = new MenuEntry("EASY", "MENU_EASY");
            easyEntry.Selected += PlayGameMenuEntrySelected;
            MenuEntries.Add(easyEntry);
            if (SyriVo.Application.m_clearedStage[(int)StageMode.easy] >= SyriVo.Application.m_maxStage[(int)StageMode.easy])
            {
                easyEntry.Special = true;
            }
            MenuEntry normalEntry = new MenuEntry("NORMAL", "MENU_NORMAL");
            normalEntry.Selected += PlayGameMenuEntrySelected;
            MenuEntries.Add(normalEntry);
            if (SyriVo.Application.m_clearedStage[(int)StageMode.normal] >= SyriVo.Application.m_maxStage[(int)StageMode.normal])
            {
                normalEntry.Special = true;
            }
            else if (Guide.IsTrialMode)
            {
                normalEntry.Selectable = false;
            }
            MenuEntry hardEntry = new MenuEntry("HARD", "MENU_HARD");
            hardEntry.Selected += PlayGameMenuEntrySelected;
            MenuEntries.Add(hardEntry);
            if (SyriVo.Application.m_clearedStage[(int)StageMode.hard] >= SyriVo.Application.m_maxStage[(int)StageMode.hard])
            {
                hardEntry.Special = true;
            }
            else if (Guide.IsTrialMode)
            {
                hardEntry.Selectable = false;
            }
            MenuEntry extraEntry = new MenuEntry("EXTRA", "MENU_EXTRA_STAGE");
            extraEntry.Selected += PlayGameMenuEntrySelected;
            MenuEntries.Add(extraEntry);
            if (SyriVo.Application.m_clearedStage[(int)StageMode.extra] >= SyriVo.Application.m_maxStage[(int)StageMode.extra])
            {
                extraEntry.Special = true;
            }
            else if (SyriVo.Application.m_clearedStage[(int)StageMode.hard] < SyriVo.Application.m_maxStage[(int)StageMode.hard])
            {
                extraEntry.Selectable = false;
            }
        }

        #region Handle Input

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ActionGame.GameSound.PlayCue(SoundTrack.SE_CHECK);
            // Every case resets the mode's current stage to 1 before loading, so a run always
            // starts from the first stage. An index outside the enum values does nothing.
            switch (selectedEntry)
            {
                case (int)StageMode.tutorial:
                    SyriVo.Application.m_currentStage[(int)StageMode.tutorial] = 1;
                    SyriVo.Application.Scene.Score1UpEnable = false;
                    LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(StageMode.tutorial));
                    break;
                case (int)StageMode.easy:
                    SyriVo.Application.m_currentStage[(int)StageMode.easy] = 1;
                    LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                                   new GameplayScreen(StageMode.easy));
                    break;
                case (int)StageMode.normal:
                    SyriVo.Application.m_currentStage[(int)StageMode.normal] = 1;
                    LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                                   new GameplayScreen(StageMode.normal));
                    break;
                case (int)StageMode.hard:
                    SyriVo.Application.m_currentStage[(int)StageMode.hard] = 1;
                    LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                                   new GameplayScreen(StageMode.hard));
                    break;
                case (int)StageMode.extra:
                    SyriVo.Application.m_currentStage[(int)StageMode.extra] = 1;
                    LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                                   new GameplayScreen(StageMode.extra));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// When the user cancels the stage select, go back to the main menu.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Cancelling reloads the background and main menu screens through LoadingScreen,
            // rather than only removing this screen.
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
        }

        #endregion

        public override void UnloadContent()
        {
            base.UnloadContent();
            if (m_cueTitle != null)
            {
                m_cueTitle.Stop(AudioStopOptions.AsAuthored);
                m_cueTitle = null;
            }
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the stage select screen. When the trial has been unlocked,
        /// the menu entries are rebuilt and the selection is reset.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Elapsed time accumulates here to drive the cube map rotation in Draw.
            m_time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            SyriVo.Application.Scene.ActiveCamera.calc_matrix();
            // Rebuilding resets the selection to the first entry and skips base.Update for that
            // frame.
            if (!Guide.IsTrialMode)
                if (m_existUnlockMenu)
                {
                    m_existUnlockMenu = false;
                    selectedEntry = 0;
                    menu_entry();
                    return;
                }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draws the stage select background and the records of the selected difficulty.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch s = LaGraphic.SpriteBatch;
            Scene scene = SyriVo.Application.Scene;
            Camera camera = scene.ActiveCamera;
            SyriVo.Application.Scene.CubeMap.Color = Vector3.One * 0.5f;
            // Turns at 0.1 rad per second of screen time and is scaled by 50 around the camera.
            Matrix cubeMat = Matrix.CreateRotationY(m_time * 0.1f);
            MatrixUtil.set_scale(ref cubeMat, 50f);
            SyriVo.Application.Scene.CubeMap.Matrix = cubeMat;
            SyriVo.Application.Scene.CubeMap.draw_cubemap(camera);

            s.Begin();

            int listNum = selectedEntry;
            // Records are shown only when the selected mode is fully cleared, using the same test
            // that marks an entry Special.
            if (SyriVo.Application.m_clearedStage[listNum] >= SyriVo.Application.m_maxStage[listNum])
            {
                Vector2 drawPos = Vector2.Zero;
                InfoString info = m_infoString[listNum];
                drawPos.Y = 100;
                drawPos.X = 652;
                SpriteFontUtil.DrawStringBorder(s, SyriVo.Application.Font, "HI-SCORE", drawPos,2f,1f);
                drawPos.X += 300;
                SpriteFontUtil.DrawStringBorder(s, SyriVo.Application.Font, info.m_score, drawPos, 2f, 1f);
                drawPos.Y += 50;
                drawPos.X = 652;
                SpriteFontUtil.DrawStringBorder(s, SyriVo.Application.Font, "CLEAR TIME", drawPos, 2f, 1f);
                drawPos.X += 300;
                SpriteFontUtil.DrawStringBorder(s, SyriVo.Application.Font, info.m_timeAttack, drawPos, 2f, 1f);

                // Stages fill rows top to bottom in columns. The column length is 4, or 5 when
                // there are more than 8 stages, so 8 stages form two columns of four and 10 form
                // two columns of five.
                int maxView = 4;
                if (SyriVo.Application.m_maxStage[listNum] > 8)
                {
                    maxView = 5;
                }
                for (int i = 0; i < SyriVo.Application.m_maxStage[listNum]; i++)
                {
                    // x is the row and y the column. For index 7 with maxView 5, x is 2 and y is
                    // 1, giving Y 500 and the right-hand column.
                    int x = i % maxView;
                    int y = i / maxView;
                    drawPos.Y = 400 + 50 * x;
                    // Only the first column gets the fixed left position, and every later column
                    // uses the half-width position.
                    if (y == 0)
                    {
                        drawPos.X = 128 + 24;
                    }
                    else
                    {
                        drawPos.X = LaSys.LaGraphic.graphics_device_manager.PreferredBackBufferWidth / 2 + 128;
                    }
                    SpriteFontUtil.DrawStringBorder(s, SyriVo.Application.Font, info.m_stageRecords[i], drawPos, 2f, 1f);

                    // The time is printed 226 px to the right of its stage label.
                    drawPos.X += 226;
                    SpriteFontUtil.DrawStringBorder(s, SyriVo.Application.Font, info.m_stageRecordsTime[i], drawPos, 2f, 1f);
                }

            }
            s.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);

            base.Draw(gameTime);
        }

        #endregion
    }
}
