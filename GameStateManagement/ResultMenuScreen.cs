/*
 * Shows the game-clear result. The constructor reads the finished run from Application once and
 * turns difficulty, score, total clear time and per-stage times into display strings and
 * new-record flags; it also stores a lower total time as the mode's best. LoadContent stops all
 * sound, empties the menu entries and creates the title sprite. Update advances a timer that Draw
 * uses to slowly turn a dimmed cube map behind the text. A or menu select loads the background and
 * main menu through the loading screen.
 */
using System;

using Microsoft.Xna.Framework.Audio;
using static ActionGame.GameSound;
using LaSys;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SyriVo;
using ActionGame;


namespace GameStateManagement
{
    class ResultMenuScreen : MenuScreen
    {
        Cue m_cueTitle;
		float m_time;
		string m_difficulty;
		string m_score;
		bool m_scoreNewRecord;
		string m_timeAttack;
		bool m_timeAttackNewRecord;
		string m_enemyCount;
		string m_deadCount;
		Sprite m_spGAME_CLEAR;
		string[] m_stageRecords;
		string[] m_stageRecordsTime;//クリア時間
		bool[] m_stageRecordsNewRecord;//最高記録?
		public ResultMenuScreen()
            : base("RESULT")
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5); 
			//スコアの計算

			int mode = (int)Application.StageMode;

			m_difficulty = Application.StageMode.ToString().ToUpper();
			m_score		 = Application.Scene.SCORE.ToString();
			// A record is flagged when the run's score equals the stored high score for this mode.
			m_scoreNewRecord = (Application.m_hiScore[mode] == Application.Scene.SCORE);
			m_enemyCount = Application.Scene.EnemyCount.ToString();
			m_deadCount = Application.Scene.DeadCount.ToString();

			Position = Vector2.UnitX * 640.0f + Vector2.UnitY * 300.0f;
			m_stageRecords = new string[Application.MAX_STAGE];
			m_stageRecordsTime = new string[Application.MAX_STAGE];
			m_stageRecordsNewRecord = new bool[Application.MAX_STAGE];

			float time_sum = 0.0f;
			for (int i = 0; i < Application.MAX_STAGE; i++)
			{
				// Clear and best times are indexed by stage number, so stage i+1 reads slot i+1,
				// and slot 0 is not read here.
				float time_new = Application.m_clearTime[(int)Application.StageMode][i + 1];
				float time_low = Application.m_bestTime[mode][i + 1];
				time_sum += time_new;
				// Example: 75.456 s gives mili 45 (7545 % 100) and sec 75, then min 1 and sec 15,
				// formatted as "01:15:45".
				int mili = (int)(time_new * 100.0f) % 100;
				int sec = (int)time_new;
				int min = sec / 60;
				sec -= min * 60;
				// Two-digit stage numbers drop the space, so "STAGE 9" and "STAGE10" have the same
				// length.
				if (i + 1 >= 10)
				{
					m_stageRecords[i] = "STAGE" + (i + 1);
				}
				else
				{
					m_stageRecords[i] = "STAGE " + (i + 1);
				}
				m_stageRecordsTime[i] = string.Format("{0:00}:{1:00}:{2:00}", min, sec, mili);
				// A tie with the best time also counts as a record, because <= is used.
				m_stageRecordsNewRecord[i] = (time_new <= time_low);
			}//end for

			float time_best = Application.m_modeBestTime[mode];
			int miliAll = (int)(time_sum * 100.0f) % 100;
			int secAll = (int)time_sum;
			int minAll = secAll / 60;
			secAll -= minAll * 60;
			m_timeAttack = string.Format("{0:00}:{1:00}:{2:00}", minAll, secAll, miliAll);
			// The total is compared with <= against the best before that best is updated below, so
			// equalling it still shows a star.
			m_timeAttackNewRecord = (time_sum <= time_best);

			// Only a strictly lower total replaces the mode's best time.
			if (time_sum < Application.m_modeBestTime[(int)Application.StageMode])
			{
				Application.m_modeBestTime[(int)Application.StageMode] = time_sum;
			}
		}

        public override void LoadContent()
        {
            base.LoadContent();
            SoundManager.StopAll();

            // The result screen keeps no menu entries; leaving it is handled directly in
            // HandleInput.
            menu_entry();

			m_spGAME_CLEAR = new LaSys.Sprite("GAME_CLEAR");
			m_spGAME_CLEAR.set_pos(
				LaSys.LaGraphic.graphics_device_manager.PreferredBackBufferWidth / 2,
				120.0f);

            // With no controlling player, and null passed to IsMenuSelect, input from any player
            // can leave the screen.
            ControllingPlayer = null;
        }
        void menu_entry()
        {
            MenuEntries.Clear();
        }
        public override void UnloadContent()
        {
            base.UnloadContent();
            if (m_cueTitle != null)
            {
                m_cueTitle.Stop(AudioStopOptions.AsAuthored);
                m_cueTitle = null;
            }
        }

		/// <summary>
		/// base.HandleInput is not called here, so this override is the screen's only input
		/// response.
		/// </summary>
		public override void HandleInput(InputState input)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			// Look up inputs for the active player profile.
			PlayerIndex playerIndex = default(PlayerIndex);
			if (LaSys.Device.GamePadControlList.is_press(Buttons.A, ref playerIndex) || input.IsMenuSelect(null, out playerIndex))
			{
				// The loading flag is false, so the loading screen does not draw its "now loading"
				// sprite.
				LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
			}
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus,
													   bool coveredByOtherScreen)
		{
			// Accumulated seconds drive the cube map rotation in Draw.
			m_time += (float)gameTime.ElapsedGameTime.TotalSeconds;

			// Recomputes the camera matrices each frame, before Draw renders the cube map with
			// this camera.
			Application.Scene.ActiveCamera.calc_matrix();
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sprite = LaSys.LaGraphic.SpriteBatch;
			ActionGame.Scene scene = Application.Scene;
			LaSys.Camera camera = scene.ActiveCamera;

			Application.Scene.CubeMap.Color = Vector3.One * 0.5f;
			// Turns about Y at 0.1 radians per second, about one turn every 63 s, and the matrix
			// is then scaled by 50.
			Matrix matrix = Matrix.CreateRotationY(m_time * 0.1f);//yawmatrix
			LaSys.MatrixUtil.set_scale( ref matrix, 50.0f );
			Application.Scene.CubeMap.Matrix = matrix;

			Application.Scene.CubeMap.draw_cubemap(camera);
			sprite.Begin();

			// Draw the text.
			Vector2 position = Vector2.Zero;
			// Text is drawn at scale 2, so the measured width is doubled. Half of that doubled
			// width is subtracted from the screen center to center "RESULT".
			position.X = LaSys.LaGraphic.graphics_device_manager.PreferredBackBufferWidth / 2 - SyriVo.Application.Font.MeasureString("RESULT").X * 2 / 2;
			position.Y = 186.0f;
			LaSys.SpriteFontUtil.DrawStringBorder(sprite,
				SyriVo.Application.Font, "RESULT", position, 2.0f);
			position.Y = 240.0f;
			position.X = 400 + 12.0f;
			LaSys.SpriteFontUtil.DrawStringBorder(sprite,
				SyriVo.Application.Font, "DIFFICULTY", position, 2.0f);
			position.X += 300.0f;
			LaSys.SpriteFontUtil.DrawStringBorder(sprite,
				SyriVo.Application.Font, m_difficulty, position, 2.0f);

			position.Y += 50.0f;
			position.X = 400 + 12.0f;
			LaSys.SpriteFontUtil.DrawStringBorder(sprite,
				SyriVo.Application.Font, "SCORE", position, 2.0f);
			position.X += 300.0f;
			LaSys.SpriteFontUtil.DrawStringBorder(sprite,
				SyriVo.Application.Font, m_score, position, 2.0f);
			// Moves right by the drawn width of the score so the star sits just after it. Without
			// a record, an empty string is drawn instead.
			position.X += SyriVo.Application.Font.MeasureString(m_score).X * 2;
			LaSys.SpriteFontUtil.DrawStringBorder(sprite,
				SyriVo.Application.Font, m_scoreNewRecord ? "★" : "", position, 1.0f, 1.0f);

			position.Y += 50.0f;
			position.X = 400 + 12.0f;
			LaSys.SpriteFontUtil.DrawStringBorder(sprite,
				SyriVo.Application.Font, "CLEAR TIME", position, 2.0f);
			position.X += 300.0f;
			LaSys.SpriteFontUtil.DrawStringBorder(sprite,
				SyriVo.Application.Font, m_timeAttack, position, 2.0f);
			position.X += SyriVo.Application.Font.MeasureString(m_timeAttack).X * 2;
			LaSys.SpriteFontUtil.DrawStringBorder(sprite,
				SyriVo.Application.Font, m_timeAttackNewRecord ? "★" : "", position, 1.0f, 1.0f);

			// Sets the number of stages per column: 4, or 5 when there are more than 8 stages.
			int stage_x = 4;//1行に描画するステージ数
			if (Application.MAX_STAGE > 8)
			{
				stage_x = 5;//1行に描画するステージ数
			}
			for (int i = 0; i < Application.MAX_STAGE; i++)
			{
				// x picks the row (Y = 400 + 50·x) and y picks the column. y 0 is the left column,
				// and every later y shares the right column. With 10 stages, i 7 has x 2 and y 1,
				// so it is drawn at Y 500 on the right.
				int x = i % stage_x;
				int y = i / stage_x;
				position.Y = 400 + 50 * x;
				if (y == 0)
				{
					position.X = 128 + 24;
				}
				else
				{
					position.X = LaSys.LaGraphic.graphics_device_manager.PreferredBackBufferWidth / 2 + 128;
				}
				LaSys.SpriteFontUtil.DrawStringBorder(sprite,
					SyriVo.Application.Font, m_stageRecords[i], position, 2.0f);
				// The time column starts 226 px after the start of the stage label.
				position.X += 240 - 14;
				LaSys.SpriteFontUtil.DrawStringBorder(sprite,
					SyriVo.Application.Font, m_stageRecordsTime[i], position, 2.0f);
				position.X += SyriVo.Application.Font.MeasureString(m_stageRecordsTime[i]).X * 2;
				LaSys.SpriteFontUtil.DrawStringBorder(sprite,
					SyriVo.Application.Font, m_stageRecordsNewRecord[i] ? "★" : "", position, 1.0f, 1.0f);
			}
			m_spGAME_CLEAR.draw(ref sprite);
			sprite.End();

			// While transitioning, the back buffer is darkened by the inverse of the transition
			// alpha, so the whole result fades in or out before the base draw.
			if (TransitionPosition > 0)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
            base.Draw(gameTime);
        }
	}
}
