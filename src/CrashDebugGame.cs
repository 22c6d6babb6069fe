/*
 * Shows a 1280×720 window that prints an exception's message and stack trace in white on black,
 * and closes when player one's B button is pressed. The constructor stores the exception and sets
 * up the device, LoadContent loads the font and sprite batch, and each Draw renders four lines of
 * text.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AoS
{
    /// <summary>
    /// Minimal debug screen used by Program to show a crash.
    /// </summary>
    public class CrashDebugGame : Game
    {
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private SpriteFont font;
        private readonly Exception exception;

        public CrashDebugGame(Exception exception)
        {
            this.exception = exception;
            Content.RootDirectory = "Content";
            graphics = new GraphicsDeviceManager(this);
            // Windowed at 1280×720, the same size the main game uses in full screen.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.IsFullScreen = false;
            // MonoGame, unlike XNA, does not fall back when no multisampled display is available.
            graphics.PreferMultiSampling = false;
            graphics.ApplyChanges();
        }

        protected override void LoadContent()
        {
            // The path steps up out of the Content root because it already names the Content
            // folder.
            font = Content.Load<SpriteFont>("..\\Content\\Fonts\\SmallText1");
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void Update(GameTime gameTime)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.B == ButtonState.Pressed)
                Exit();

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            // XNA 3.1's Begin() blended without premultiplied alpha, as the font is built.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            // Lines sit 20 units apart starting at (100, 100); the stack trace comes last because
            // its embedded newlines let it run on down the screen.
            spriteBatch.DrawString(font, "**** CRASH LOG ****", new Vector2(100, 100), Color.White);
            spriteBatch.DrawString(font, "Press Back to Exit", new Vector2(100, 120), Color.White);
            spriteBatch.DrawString(font, string.Format("Exception: {0}", exception.Message), new Vector2(100, 140), Color.White);
            spriteBatch.DrawString(font, string.Format("Stack Trace:\n{0}", exception.StackTrace), new Vector2(100, 160), Color.White);

            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
