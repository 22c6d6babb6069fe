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
                using (CrashDebugGame crashDebug = new CrashDebugGame(exception))
                {
                    crashDebug.Run();
                }
            }
        }
    }
}
