/*
 * Shows a popup game-over screen that counts its own elapsed seconds. It shows the text after one
 * second, and after three seconds it blacks out the view, stops all sound and loads the background
 * and main menu screens.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LaSys;

namespace GameStateManagement
{
	internal class GameOverMenuScreen : MenuScreen
	{
		private float m_time;

		public GameOverMenuScreen()
			: base("GameOver")
		{
			IsPopup = true;
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			m_time += (float)gameTime.ElapsedGameTime.TotalSeconds;

			if (m_time > 3.0f)
			{
				ActionGame.GameSound.StopAll();
				LoadingScreen.Load(ScreenManager, false, null, new GameScreen[] { new BackgroundScreen(), new MainMenuScreen() });
			}

			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		public override void Draw(GameTime gameTime)
		{
			if (m_time > 3.0f)
			{
				// Past three seconds the fade is fully opaque, so none of the game shows while
				// loading starts.
				ScreenManager.FadeBackBufferToBlack(255);
			}
			else
			{
				ScreenManager.FadeBackBufferToBlack(TransitionAlpha);
			}

			SpriteBatch batch = LaGraphic.SpriteBatch;
			batch.Begin();

			Vector2 pos = Vector2.Zero;
			// The centre of the back buffer is shifted left by 80 and up by 20; at 1280x720 the
			// text starts at (560, 340).
			pos.X = LaGraphic.graphics_device_manager.PreferredBackBufferWidth * 0.5f;
			pos.Y = LaGraphic.graphics_device_manager.PreferredBackBufferHeight * 0.5f;
			pos.X -= 80.0f;
			pos.Y -= 20.0f;

			if (m_time > 1.0f)
			{
				batch.DrawString(SyriVo.Application.Font, "GAME OVER", pos, Color.White, 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f);
			}

			batch.End();

			base.Draw(gameTime);
		}
	}
}
