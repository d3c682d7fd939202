/*
 * Screen with half-second transitions that, on load, stores a rectangle covering the whole
 * viewport and the colour white, draws nothing, and always passes false as the covered flag to the
 * base update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
	class BackgroundScreen : GameScreen
	{
		Rectangle m_rect;
		Color m_color;

		public BackgroundScreen()
		{
			TransitionOnTime		= TimeSpan.FromSeconds( 0.5 );
			TransitionOffTime		= TimeSpan.FromSeconds( 0.5 );
		}

		public override void LoadContent( )
		{
			Viewport	viewport	= ScreenManager.GraphicsDevice.Viewport;
			m_rect					= new Rectangle( 0,0,viewport.Width, viewport.Height );
			m_color = Color.White;

		}
		public override void UnloadContent( )
		{

		}
		public override void Update(	GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen )
		{
			// Passing false in place of coveredByOtherScreen means the base update never sees this
			// screen as covered, whatever lies on top of it.
			base.Update( gameTime, otherScreenHasFocus, false );
			return;
		}

		public override void Draw(GameTime gameTime)
		{
		}
	}
}
