/*
 * A menu item that draws its text or, when built with a sprite name, a sprite instead, and raises
 * Selected when its menu picks it. Update eases a 0-to-1 selection fade each frame. Draw turns
 * that fade into a pulsing scale and, for sprites, an alpha. GetHeight gives the spacing a menu
 * should reserve for the item.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LaSys;

namespace GameStateManagement
{
	public class MenuEntry
	{
		private string text;
		private bool selectable = true;
		private bool special;
		private float selectionFade;
		private Sprite m_sp;
		private Color m_color = Color.White;
		private Vector2 m_origin = Vector2.Zero;

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public bool Selectable
		{
			get { return selectable; }
			set { selectable = value; }
		}

		public bool Special
		{
			get { return special; }
			set { special = value; }
		}

		public event EventHandler<PlayerIndexEventArgs> Selected;

		protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
		{
			if (Selected != null)
			{
				Selected(this, new PlayerIndexEventArgs(playerIndex));
			}
		}

		public MenuEntry(string text)
		{
			this.text = text;
		}

		public MenuEntry(string text, string sprite)
		{
			this.text = text;
			m_sp = new Sprite(sprite);
		}

		public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
		{
			// At 8 per second the fade climbs from 0 to 1 in 0.125 s, about 8 frames at 60 fps.
			float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 8.0f;

			if (isSelected)
			{
				selectionFade = Math.Min(selectionFade + fadeSpeed, 1.0f);
			}
			else
			{
				selectionFade = Math.Max(selectionFade - fadeSpeed, 0.0f);
			}
		}

		public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
		{
			m_color = isSelected ? Color.Yellow : Color.White;

			double time = gameTime.TotalGameTime.TotalSeconds;
			float pulsate = (float)Math.Sin(time * 6.0) + 1.0f;
			// Pulsate swings between 0 and 2, so an unselected entry has scale 1 and a fully
			// selected one 1.25 to 1.35; text is drawn at twice that.
			float scale = 1.0f + pulsate * 0.05f * selectionFade + selectionFade * 0.25f;

			m_color.A = screen.TransitionAlpha;

			ScreenManager screenManager = screen.ScreenManager;
			SpriteBatch spriteBatch = LaGraphic.SpriteBatch;
			SpriteFont font = screenManager.Font;

			m_origin.Y = font.LineSpacing / 2;

			if (m_sp != null)
			{
				m_sp.pos = position;
				m_sp.set_scale(scale, scale);

				float baseAlpha = 0.5f;

				if (!Selectable)
				{
					m_sp.set_color(0.5f, 0.5f, 0.5f, 0.5f);
				}
				else
				{
					// The star is drawn only once the screen has fully transitioned on, where
					// TransitionPosition is 0 and so every channel is 255.
					if (Special && screen.TransitionPosition == 0.0f)
					{
						Color starColor = Color.White;
						starColor.R = (byte)((1.0f - screen.TransitionPosition) * 255.0f);
						starColor.G = (byte)((1.0f - screen.TransitionPosition) * 255.0f);
						starColor.B = (byte)((1.0f - screen.TransitionPosition) * 255.0f);
						starColor.A = (byte)((1.0f - screen.TransitionPosition) * 255.0f);
						spriteBatch.DrawString(font, "★", position - Vector2.UnitX * 32.0f - Vector2.UnitY * 4.0f, starColor, 0.0f, m_origin, 1.0f, SpriteEffects.None, 0.0f);
					}
					// Alpha runs from 0.5 unselected to 1 selected, then is scaled by the screen's
					// transition alpha.
					m_sp.set_color(1.0f, 1.0f, 1.0f, (baseAlpha + selectionFade * (1.0f - baseAlpha)) * (screen.TransitionAlpha / 255.0f));
				}

				m_sp.draw(ref spriteBatch);
				// Returning here means a sprite entry never draws its text.
				return;
			}

			spriteBatch.DrawString(font, text, position, m_color, 0.0f, m_origin, scale * 2.0f, SpriteEffects.None, 0.0f);
		}

		public virtual int GetHeight(MenuScreen screen)
		{
			Rectangle rect = new Rectangle();

			if (m_sp != null)
			{
				m_sp.get_base_rect(ref rect);
				// Half the sprite's base height plus 4, so a 64-pixel sprite gives 36; the
				// selection scale is not counted.
				return rect.Height / 2 + 4;
			}

			return screen.ScreenManager.Font.LineSpacing;
		}
	}
}
