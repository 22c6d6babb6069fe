using System;

namespace AoS
{
    internal static class Program
    {
        /// <summary>
        /// Any exception thrown out of Game1, including from its constructor, is shown on the crash
        /// screen; exceptions thrown by that screen itself are not caught.
        /// </summary>
        private static void Main(string[] args)
        {
            try
            {
                using (Game1 game = new Game1())
                {
                    game.Run();
                }
            }
            catch (Exception exception)
            {
                // MonoGame deletes a disposed game's GL context in the next game's first frame,
                // after the SDL session that made it has ended; it is dropped here instead.
                ((System.Collections.IList)typeof(Microsoft.Xna.Framework.Graphics.GraphicsDevice).GetField("_disposeContexts",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
                using (CrashDebugGame crashDebug = new CrashDebugGame(exception))
                {
                    crashDebug.Run();
                }
            }
        }
    }
}
