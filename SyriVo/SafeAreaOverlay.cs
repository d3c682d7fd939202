/*
 * Debug overlay that paints the parts of the viewport outside its title-safe area in
 * half-transparent red. It uses its own SpriteBatch and a 1×1 white texture stretched over four
 * rectangles. DrawOrder 1000 places it after components with a lower draw order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyriVo
{
	public class SafeAreaOverlay : DrawableGameComponent
	{
		SpriteBatch spriteBatch;
		Texture2D dummyTexture;

		public SafeAreaOverlay(Game game)
			: base(game)
		{
			DrawOrder = 1000;
		}

		protected override void LoadContent()
		{
			spriteBatch = new SpriteBatch(GraphicsDevice);
			dummyTexture = new Texture2D(GraphicsDevice, 1, 1);
			// A single white pixel can be tinted to any color and stretched to any rectangle.
			dummyTexture.SetData(new[] { Color.White });
		}

		public override void Draw(GameTime gameTime)
		{
			Viewport viewport = GraphicsDevice.Viewport;
			Rectangle safeArea = viewport.TitleSafeArea;

			// calculate right and bottom of viewport
			int screenRight = viewport.X + viewport.Width;
			// Left and right strips span the full height, while top and bottom strips span only
			// the safe width, so corners are painted once. Example: a 1280×720 viewport at 0,0
			// with safe area (64,36,1152,648) gives 64-wide side strips and 1152×36 top and bottom
			// strips.
			int screenBottom = viewport.Y + viewport.Height;

			// calculate areas between the viewport and titlesafearea

			// left
			Rectangle leftRectangle = new Rectangle(
				viewport.X,
				viewport.Y,
				safeArea.X - viewport.X,
				viewport.Height);

			// right
			Rectangle rightRectangle = new Rectangle(
				safeArea.Right,
				viewport.Y,
				screenRight - safeArea.Right,
				viewport.Height);

			// top
			Rectangle topRectangle = new Rectangle(
				safeArea.Left,
				viewport.Y,
				safeArea.Width,
				safeArea.Top - viewport.Y);

			// bottom
			Rectangle bottomRectangle = new Rectangle(
				safeArea.Left,
				safeArea.Bottom,
				safeArea.Width,
				screenBottom - safeArea.Bottom);

			// prepare transparentRed
			Color transparentRed = new Color(Color.Red, 0.5f);

			spriteBatch.Begin();

			spriteBatch.Draw(dummyTexture, leftRectangle, transparentRed);
			spriteBatch.Draw(dummyTexture, rightRectangle, transparentRed);
			spriteBatch.Draw(dummyTexture, topRectangle, transparentRed);
			spriteBatch.Draw(dummyTexture, bottomRectangle, transparentRed);

			spriteBatch.End();
		}
	}
}
