/*
 * Pause menu shown as a popup over gameplay, whose entries depend on whether the player is dead
 * and on the application's stage mode. Choosing Quit opens a confirmation box, and accepting it
 * stops all game sounds and loads the background and main menu screens. Choosing Retry loads a
 * fresh gameplay screen in the current stage mode. Cancelling or choosing Resume unpauses the
 * scene, restarts the time-attack timer and clears buffered player input before closing, but does
 * nothing on a death pause. Draw dims the screens beneath, optionally draws a supplied sprite,
 * then draws the menu.
 */
using Microsoft.Xna.Framework;
using SyriVo;
using Microsoft.Xna.Framework.Graphics;
using LaSys;

namespace GameStateManagement
{
	//!< @brief ポーズメニュークラス
	class PauseMenuScreen : MenuScreen
	{
		/// <summary>
		/// When true, the Resume entry is left out and cancelling does not close the menu.
		/// </summary>
		bool				m_isDeadPause;	//!< @brief 死亡時かフラグ(捨て)
		/// <summary>
		/// Optional sprite drawn over the dimmed background; null when the single-argument
		/// constructor is used.
		/// </summary>
		Sprite				m_spDisp;		//!< @brief 画像表示用(捨て)

		//!< @brief ゲームプレイ中/死亡後用コンストラクタ
		public PauseMenuScreen(bool isDead, Sprite sp) : this(isDead)
		{
			m_spDisp = sp;
		}

		//!< @brief ゲームプレイ中/死亡後用コンストラクタ
		public PauseMenuScreen(bool isDead) : base("Paused")
		{
			m_isDeadPause = isDead;

			// Flag that there is no need for the game to transition
			// off when the pause menu is on top of it.
			this.IsPopup = true;

			MenuEntry resumeGame	= new MenuEntry("Resume Game", "RETURN_TO_THE_GAME");
			MenuEntry retryGame		= new MenuEntry("Retry Game", "MENU_RETRY");
			MenuEntry quitGame		= new MenuEntry("Quit Game", "RETURN_TO_TITLE");

			resumeGame.Selected		+= OnCancel;
			retryGame.Selected		+= RetryGameMenuEntrySelected;
			quitGame.Selected		+= QuitGameMenuEntrySelected;

			// The menu sits 200 pixels from the left and 50 above the vertical centre of the
			// preferred back buffer; a 720-high buffer gives y = 310.
			Position = new Vector2( 200, LaGraphic.graphics_device_manager.PreferredBackBufferHeight/2 - 50f );

			//--------------------------デモは無しに-----------------------------
			if( !m_isDeadPause ){
				// コンテニューは常に設置
				MenuEntries.Add(resumeGame);
			}
			//--------------------------デモは無し終わり-----------------------------

			// リトライは練習で生成
			//--------------------------デモは無しに-----------------------------
			if(!( Application.StageMode == ActionGame.StageMode.DEMO && Application.CurrentStage == 0 ))
			{
				// Retry appears only in Practice mode, so a death pause outside Practice leaves
				// Quit as the only entry.
				if( Application.StageMode == ActionGame.StageMode.Practice )
				{
					MenuEntries.Add(retryGame);
				}
			}
			//--------------------------デモは無し終わり-----------------------------

			// 終了は常に設置
			MenuEntries.Add(quitGame);
		}

		//!< @brief ゲーム終了確認メニュー
		void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			MessageBoxScreen confirmQuitMessageBox
				= new MessageBoxScreen("Are you sure you want to quit this game?");

			confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

			// The confirmation box is stacked on top of this menu for the same player, and only
			// its Accepted event leads anywhere.
			ScreenManager.AddScreen(confirmQuitMessageBox, e.PlayerIndex);
		}

		//!< @brief ゲームリトライの確認メニュー
		void RetryGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			// Starts a new GameplayScreen with the current stage mode through the loading screen,
			// for the player who made the selection.
			LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,new GameplayScreen( Application.StageMode ));
		}

		//!< @brief ゲーム終了時にメニューに戻す
		void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
		{
			// Sounds are stopped before the switch so that game audio does not carry over into the
			// menu screens.
			ActionGame.GameSound.StopAll();

			// サウンドストップ機能追加による修正
			LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(),new MainMenuScreen());
		}

		//!< @brief ポーズ解除
		protected override void OnCancel(PlayerIndex playerIndex)
		{
			// On a death pause, cancel is ignored, so the menu stays until Quit or Retry is
			// chosen.
			if( !m_isDeadPause )
			{
				Application.Scene.Pause = false;
				Application.m_timeAttack.Start();

				//ポーズのEsc押下誤作動停止
				if( Application.Scene.PlayerActor.ActionControl != null ) {
					// Feeding InputKey.None clears the key state, so the Esc press that closed the
					// menu is not read as game input; this step is skipped when the player has no
					// action control.
					Application.Scene.PlayerActor.ActionControl.input_buf( ActionGame.ActionControl.InputKey.None );
				}

				ExitScreen();
			}
		}

		public override void Draw(GameTime gameTime)
		{
			// Darken down any other screens that were drawn beneath the popup.
			ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

			// 廃止
			if( m_spDisp != null )
			{
				// Drawn in its own SpriteBatch pass between the fade and the menu, so it appears
				// over the dimmed game but under the menu entries.
				SpriteBatch	sb = LaGraphic.SpriteBatch;
				sb.Begin();
				m_spDisp.draw( ref sb );
				sb.End();
			}

			base.Draw( gameTime );
		}
	}
}
