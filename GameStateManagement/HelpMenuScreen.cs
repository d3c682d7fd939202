/*
 * Shows a help screen titled "Help" with one Back entry and draws an operation picture centered
 * horizontally, 50 px below the middle of the back buffer. The picture's texture is loaded once in
 * the constructor, from a folder chosen by the current UI culture. Update moves m_dispOperation
 * toward 1 or 0. Draw shows the picture only while that value is above zero, tinted with the
 * screen's transition alpha.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SyriVo;
using LaSys;

namespace GameStateManagement
{
	public class HelpMenuScreen : MenuScreen
	{

		Sprite m_spOperation;

		/// <summary>
		/// Builds the content path from the two-letter culture name. "ja" gives "jaTex/" plus the
		/// name, and any other culture, for example German, gives "enTex/operation" for
		/// "operation".
		/// </summary>
		private String get_tex2d_picture(String s)
		{
			if (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ja")
			{
				return "jaTex/" + s;
			}
			return "enTex/" + s;
		}
		float m_dispOperation;
		bool m_isDispOperation = true;

		#region Initialization
		public HelpMenuScreen() :
			base("Help")
		{
			SetMenuEntryText();
			m_spOperation = new Sprite(LaGraphic.ContentManager.Load<Texture2D>(get_tex2d_picture("operation")), EScalePoint.CENTER);
			// Create our menu entries.
			MenuEntry backMenuEntry = new MenuEntry("Back", "MENU_BACK");
			// Hook up menu event handlers.
			backMenuEntry.Selected += OnCancel;
			MenuEntries.Add(backMenuEntry);
		}
		void SetMenuEntryText()
		{
		}
		#endregion

		public override void Update(GameTime gameTime, bool otherScreenHasFocus,
													   bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
			if (m_isDispOperation)
			{
				// Rises at 10 per second and falls at 5 per second, clamped to [0,1]. From 0,
				// showing reaches full value after 0.1 s.
				m_dispOperation = Math.Min(1.0f, m_dispOperation + 10.0f * (float)gameTime.ElapsedGameTime.TotalSeconds);
			}
			else
			{
				m_dispOperation = Math.Max(0.0f, m_dispOperation - 5.0f * (float)gameTime.ElapsedGameTime.TotalSeconds);
			}
		}
		public override void Draw(GameTime gameTime)
		{
			SpriteBatch sprite = LaGraphic.SpriteBatch;
			sprite.Begin();
			if (m_dispOperation > 0)
			{
				m_spOperation.set_pos(
					LaGraphic.graphics_device_manager.PreferredBackBufferWidth / 2,
					LaGraphic.graphics_device_manager.PreferredBackBufferHeight / 2 + 50);
				Color color = Color.White;
				color.A = TransitionAlpha;
				m_spOperation.color = color;
				m_spOperation.draw(ref sprite);
			}
			sprite.End();
			// The base draw runs after the picture's batch has ended, so the menu entries are
			// drawn over the picture.
			base.Draw(gameTime);
		}
	}
}
