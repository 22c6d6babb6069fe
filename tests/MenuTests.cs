/*
 * Drives the whole game through GameHarness key presses and frame steps, checking the state number
 * after each step, from the title screen through the main menu and its screens, quitting, saving
 * and continuing, and high scores. Two tests build a second harness to show the save file and the
 * high score table outlast a restart. The last test runs a bare Game1 with one texture missing and
 * passes the exception to CrashDebugGame.
 */
using System.IO;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AoS.Tests
{
    /// <summary>Title, main menu, storage and high scores, as a player reaches them.</summary>
    public class MenuTests
    {
        /// <summary>
        /// The file name uses the player name that also shows up in the high score table.
        /// </summary>
        private static string SaveFile { get { return Path.Combine(GameHarness.Storage, "AoS", "XBOX_Player_savegame.sav"); } }

        /// <summary>
        /// Counts from option 1, so it needs the cursor to be on the first option when it is
        /// called.
        /// </summary>
        private static void Choose(GameHarness h, int option)
        {
            for (int i = 1; i < option; i++) h.Press(Keys.Down);
            h.Press(Keys.Space);
        }

        [Fact]
        public void TitleScreenStartOpensMainMenu()
        {
            using (GameHarness h = new GameHarness())
            {
                Assert.Equal(5, h.State);
                h.PassTitle();
                Assert.Equal(10, h.State);
            }
        }

        [Fact]
        public void EachMainMenuOptionReachesItsScreenAndComesBack()
        {
            using (GameHarness h = new GameHarness())
            {
                h.PassTitle();
                // controls, credits, high scores: Space goes back to the menu
                foreach (int[] optionAndState in new[] { new[] { 2, 12 }, new[] { 4, 14 }, new[] { 5, 30 } })
                {
                    // Pairs are option and expected state: option 2 gives 12, option 4 gives 14,
                    // option 5 gives 30.
                    Choose(h, optionAndState[0]);
                    Assert.Equal(optionAndState[1], h.State);
                    h.Press(Keys.Space);
                    Assert.Equal(10, h.State);
                }
                // music off and on
                Choose(h, 3);
                Assert.False(h.Data.Menu_MusicOn);
                h.Press(Keys.Space);
                Assert.True(h.Data.Menu_MusicOn);
                Assert.Equal(10, h.State);
                // start game, then back
                h.Press(Keys.Up);
                h.Press(Keys.Up);
                h.Press(Keys.Space);
                Assert.Equal(20, h.State);
                h.Frames(45);
                while (h.Data.Menu_Option != 3) h.Press(Keys.Up);
                h.Press(Keys.Space);
                Assert.Equal(10, h.State);
            }
        }

        [Fact]
        public void QuitConfirmationStaysOnNoAndExitsOnYes()
        {
            using (GameHarness h = new GameHarness())
            {
                h.PassTitle();
                // From option 1, Up reaches the quit option, which opens a message box.
                h.Press(Keys.Up);
                h.Press(Keys.Space);
                Assert.True(h.Get<MessageBox>("MessageMode").MessageActive);
                // Space on the default answer closes the box and stays in the menu.
                h.Press(Keys.Space);
                Assert.Equal(10, h.State);
                Assert.False(h.ExitRequested);

                h.Press(Keys.Up);
                h.Press(Keys.Space);
                // Left moves to the other answer, which sets state 999 and asks the game to exit.
                h.Press(Keys.Left);
                h.Press(Keys.Space);
                Assert.Equal(999, h.State);
                Assert.True(h.ExitRequested);
            }
        }

        [Fact]
        public void NewGameSavesAndContinueAfterRestartLoadsIt()
        {
            // Deleting the file first means the first harness begins without a save.
            File.Delete(SaveFile);
            using (GameHarness h = new GameHarness())
            {
                h.NewGame();
                Assert.Equal(1, h.Player.Level);
                // a game that has got on: level 3 with a score, saved as the level starts
                h.Player.Level = 3;
                h.Player.Score = 4321;
                h.Frames(45);
                h.Press(Keys.Space);
                Assert.Equal(52, h.State);
                Assert.True(File.Exists(SaveFile));
            }
            using (GameHarness h = new GameHarness())
            {
                h.PassTitle();
                // Option 1 opens a screen where the cursor is on option 2 rather than option 1.
                Choose(h, 1);
                Assert.Equal(2, h.Data.Menu_Option);
                h.Frames(45);
                h.Press(Keys.Space);
                Assert.Equal("Continue Game?", h.Get<MessageBox>("MessageMode").MessageText);
                h.Press(Keys.Left);
                h.Press(Keys.Space);
                // The 10 is the limit passed to RunUntil.
                h.RunUntil(() => h.State == 49, 10);
                Assert.Equal(3, h.Player.Level);
                Assert.Equal(4321, h.Player.Score);
            }
        }

        [Fact]
        public void FinalScoreEntersHighScoresAndSurvivesRestart()
        {
            using (GameHarness h = new GameHarness())
            {
                h.NewGame();
                h.Frames(45);
                h.Press(Keys.Space);
                Assert.Equal(52, h.State);
                // the last life runs out with a score that places third
                h.Player.Lives = 1;
                h.Player.Score = 25000;
                // With no invincibility time and no energy left, the last life is lost and the run
                // goes to state 59.
                h.Player.InvincibleCountDown = 0;
                h.Player.Lives_NRG = 0;
                h.RunUntil(() => h.State == 59, 200);
                h.Frames(45);
                h.Press(Keys.Space);
                Assert.Equal(10, h.State);
                // The place is a zero-based index, so 2 is third place.
                Assert.Equal(2, h.Get<HighScoresTable>("HighScoreChart").MostRecentlyAddedPlace);
            }
            using (GameHarness h = new GameHarness())
            {
                h.PassTitle();
                Choose(h, 5);
                Assert.Equal(30, h.State);
                HighScoresTable table = h.Get<HighScoresTable>("HighScoreChart");
                Assert.Equal(25000, table.Score[2]);
                Assert.Equal("XBOX_Player", table.Name[2]);
                // The new 25000 is at index 2, above the 20000 at index 3.
                Assert.Equal(20000, table.Score[3]);
            }
        }
    
        [Fact]
        public void AMissingContentFileEndsOnTheCrashScreen()
        {
            string texture = Path.Combine(GameHarness.Output, "Content", "Textures", "BossICE.xnb");
            // The file is moved back in finally, before any assertion, so later tests still find
            // it.
            File.Move(texture, texture + ".away");
            System.Exception thrown = null;
            try
            {
                using (Game1 game = new Game1()) game.RunOneFrame();
            }
            catch (System.Exception e) { thrown = e; }
            finally { File.Move(texture + ".away", texture); }
            Assert.Contains("BossICE", thrown.Message);
            // The caught exception goes to the crash screen, which runs two frames.
            using (CrashDebugGame crash = new CrashDebugGame(thrown))
            {
                crash.RunOneFrame();
                crash.RunOneFrame();
            }
            GameHarness.RestartAudio();
        }
    }
}
