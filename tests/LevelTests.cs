/*
 * Plays level 1 (start, coins, gem, spikes, exit), the bee boss on level 4, the sea snakes on
 * level 16, the pause menu and the editor's save and load, each on a fresh GameHarness. Most tests
 * start through the menus with StartLevel. They then drive the player with held keys or direct
 * placement, and wait on GameState_Current values with RunUntil. The editor test writes level 20
 * files under Content and deletes them after the harness is disposed. The last test draws Sprites
 * straight into a render target without playing.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AoS.Tests
{
    /// <summary>Playing the levels: level 1 (grass), level 4 (the bee boss) and the editor.</summary>
    public class LevelTests
    {
        [Fact]
        public void LevelLoadsWithThePlayerOnItsFloorAtTheStartBlock()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartLevel(1);
                h.Frames(60);
                // The start cell is read as the SxSy value at map pixel (0, 0). Times 64 it is the
                // cell's top-left, and the player is expected at that x with the feet 63 lower.
                Vector2 start = h.Map.GetBlock_SxSy(Vector2.Zero) * 64;
                Assert.Equal(start.X, h.Player.Coords.X, 1);
                Assert.Equal(start.Y + 63, h.Player.Coords.Y, 1);
                Assert.True(h.Player.OnTheGround);
                // These are level 1's contents as shipped: texture set 10, 20 coins and one in
                // each of the five gem counters.
                Assert.Equal(10, h.Data.Game_Texture_Set);
                Assert.Equal(20, h.Map.Counter_Coins_Totals);
                Assert.Equal(new[] { 1, 1, 1, 1, 1 }, h.Map.Counter_Gems_Totals);
            }
        }

        [Fact]
        public void WalkingOverCoinsAndAGemCountsThem()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartLevel(1);
                h.Hold(Keys.Right);
                // Holding Right from the start picks up three coins within 100 frames. A score of
                // 600 means 200 a coin.
                h.RunUntil(() => h.Map.Counter_Coins_Collected == 3, 100);
                Assert.Equal(600, h.Player.Score);

                // Right is still held, so from cell 32 the player walks on into the gem in cell
                // 33.
                h.PlacePlayer(32, 12);
                h.Frames(40);
                Assert.Equal(1, h.Map.Counter_Gems_Collected[1]);
                // Bits 16 to 23 of the gem's cell are cleared once it is taken.
                Assert.Equal(0, (h.Map.Item[33, 12] >> 16) & 255);
                // The gem adds 2000 on top of the three coins' 600.
                Assert.Equal(600 + 2000, h.Player.Score);
            }
        }

        [Fact]
        public void TheExitLeadsThroughTheStatisticsToTheNextLevelsIntro()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartLevel(1);
                h.PlacePlayer(75, 12);
                h.Hold(Keys.Right);
                // From cell (75, 12) with Right held, state 57 must come within 60 frames, and by
                // then the level has already been raised to 2.
                h.RunUntil(() => h.State == 57, 60);
                h.Hold();
                Assert.Equal(2, h.Player.Level);
                // State 57 moves on by itself to the intro, 49, within 600 frames. The 45 frames
                // before Space give the intro time to accept input, as the other menu steps here
                // do.
                h.RunUntil(() => h.State == 49, 600);
                h.Frames(45);
                h.Press(Keys.Space);
                Assert.Equal(52, h.State);
                // Level 2 has level 1's texture set and coin total, and the collected count starts
                // again from 0.
                Assert.Equal(10, h.Data.Game_Texture_Set);
                Assert.Equal(20, h.Map.Counter_Coins_Totals);
                Assert.Equal(0, h.Map.Counter_Coins_Collected);
            }
        }

        [Fact]
        public void SpikesTakeALifeThenTheLastOneAndTheGameIsOver()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartLevel(1);
                h.Player.Lives = 2;
                // With two lives and 10 energy, the spikes at cell 35 drain the energy within 100
                // frames.
                h.Player.Lives_NRG = 10;
                h.PlacePlayer(35, 12);
                h.RunUntil(() => h.Player.Lives_NRG < 1, 100);
                // the player is invincible for a while after a start; then the life goes
                h.RunUntil(() => h.State == 58, 400);
                // One life is lost, energy returns to 100, and after Space in state 58 the player
                // must be back within 8 pixels of the restore point.
                Assert.Equal(1, h.Player.Lives);
                Assert.Equal(100, h.Player.Lives_NRG);
                h.Frames(45);
                h.Press(Keys.Space);
                Assert.Equal(52, h.State);
                Assert.Equal(h.Player.Coords_RESTORE_POINT.X, h.Player.Coords.X, 8.0);

                h.Player.Lives_NRG = 10;
                h.PlacePlayer(35, 12);
                // The same again on the last life gives state 59 instead, with lives at 0.
                h.RunUntil(() => h.State == 59, 400);
                Assert.Equal(0, h.Player.Lives);
            }
        }

        [Fact]
        public void TheArenasSuppliesBeatTheBeeBossAndItsExitLeadsOn()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartLevel(4);
                h.EnterArena();
                Peeps.A_Peep boss = h.Spawned(250);
                // The bee boss starts with 3500 hp, against 5000 for the ice and spider bosses.
                Assert.Equal(3500, boss.HitPoints);
                int score = h.Player.Score;

                h.FightBosses(250, 6000);
                Assert.False(boss.IsActive);
                // Only a lower bound on the score gain is checked, 25000 for this boss.
                Assert.True(h.Player.Score >= score + 25000);
                h.LeaveByTheExit();
                Assert.Equal(5, h.Player.Level);
            }
        }

        [Fact]
        public void TheEditorSavesAPlacedBlockAndLoadsItBack()
        {
            // The path is relative, which works because the harness sets the current directory to
            // the test output, where Content is.
            string level = Path.Combine("Content", "LevelData", "Level_20.map");
            using (GameHarness h = new GameHarness())
            {
                h.StartLevel(1);
                // F8 switches the editor on, and 10 is the mode value checked for it.
                h.Press(Keys.F8);
                Assert.Equal(10, h.Data.EDITOR_MODE);
                // working level 20, so the shipped levels stay as they are
                for (int i = 0; i < 20; i++) h.Press(Keys.PageUp);
                // L loads the working level, which the assertion expects to be 20 after the twenty
                // PageUps.
                h.Press(Keys.L);
                Assert.Equal(20, h.Player.Level);
                // D2 picks what a left click places. The item's low byte is expected to read 50
                // afterward.
                h.Press(Keys.D2);

                // The click goes at window point (300, 300) through xdotool. The three frames
                // after press and release let the game see each.
                h.Mouse(300, 300, "mousedown 1");
                h.Frames(3);
                h.Mouse(300, 300, "mouseup 1");
                h.Frames(3);
                // The clicked cell is the map's scroll offset plus the window point, divided by
                // 64. With offset (0, 0) that is cell (4, 4).
                int xb = (h.Map.Map_X_Coord + 300) / 64, yb = (h.Map.Map_Y_Coord + 300) / 64;
                Assert.Equal(50, h.Map.Item[xb, yb] & 255);

                // Shift+F2 held for two frames saves, after which the level file must exist.
                h.Hold(Keys.LeftShift, Keys.F2);
                h.Frames(2);
                h.Hold();
                Assert.True(File.Exists(level));

                // A right click clears the cell to 0, so the load below can be seen to bring the
                // block back.
                h.Mouse(300, 300, "mousedown 3");
                h.Frames(3);
                h.Mouse(300, 300, "mouseup 3");
                h.Frames(3);
                Assert.Equal(0, h.Map.Item[xb, yb]);

                // Shift+F1 loads the saved file and restores the low byte 50 in that cell.
                h.Hold(Keys.LeftShift, Keys.F1);
                h.Frames(2);
                h.Hold();
                Assert.Equal("LEVEL LOADED", h.Data.Editor_Text_Statement);
                Assert.Equal(50, h.Map.Item[xb, yb] & 255);
            }
            // This runs after the harness is disposed and removes both level 20 files from
            // Content.
            File.Delete(level);
            File.Delete(Path.Combine("Content", "LevelData", "BlockData_20.map"));
        }
            [Fact]
        public void EachPauseOptionWorks()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartLevel(1);
                // P pauses, and the pause menu is state 54.
                h.Press(Keys.P);
                Assert.Equal(54, h.State);
                h.Frames(45);
                // Down then Space on the pause menu turns the music off.
                h.Press(Keys.Down);
                h.Press(Keys.Space);
                Assert.False(h.Data.Menu_MusicOn);
                // The next option opens state 13, and the one above it opens state 27. Space in
                // each returns to 54, and Space there then resumes play at 52.
                h.Press(Keys.Down);
                h.Press(Keys.Space);
                Assert.Equal(13, h.State);
                h.Frames(45);
                h.Press(Keys.Space);
                Assert.Equal(54, h.State);
                h.Frames(45);
                h.Press(Keys.Up);
                h.Press(Keys.Space);
                Assert.Equal(27, h.State);
                h.Frames(45);
                h.Press(Keys.Space);
                Assert.Equal(54, h.State);
                h.Frames(45);
                h.Press(Keys.Space);
                Assert.Equal(52, h.State);
                // Pausing again and going Up, Space, Down, Space ends at the main menu, state 10.
                h.Press(Keys.P);
                h.Frames(45);
                h.Press(Keys.Up);
                h.Press(Keys.Space);
                h.Frames(45);
                h.Press(Keys.Down);
                h.Press(Keys.Space);
                Assert.Equal(10, h.State);
            }
        }

        [Fact]
        public void TheArenasSuppliesBeatTheThreeSeaSnakesAndTheGameIsComplete()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartLevel(16);
                h.EnterArena();
                int score = h.Player.Score;

                // The three sea snakes share type 253, and FightBosses returns only once none of
                // them is left on the map.
                h.FightBosses(253, 8000);
                // All three must be counted killed, each worth at least 15000.
                Assert.Equal(3, h.Peeps.Current_Number_Of_BossesKILLED);
                Assert.True(h.Player.Score >= score + 3 * 15000);
                h.LeaveByTheExit();
                Assert.Equal(17, h.Player.Level);
                // After the last level's exit, state 60 comes within 600 frames, and Space there
                // returns to the main menu.
                h.RunUntil(() => h.State == 60, 600);
                h.Frames(45);
                h.Press(Keys.Space);
                Assert.Equal(10, h.State);
            }
        }

        [Fact]
        public void AnEmptyCardIsSkippedAndTheSpritesAfterItStillDraw()
        {
            using (GameHarness h = new GameHarness())
            {
                GraphicsDevice device = h.Game.GraphicsDevice;
                Texture2D white = new Texture2D(device, 64, 64);
                white.SetData(Enumerable.Repeat(Color.White, 64 * 64).ToArray());
                Sprites sprites = new Sprites(2);
                sprites.Add(1, 0, new Vector2(100, 100), Vector2.Zero, Vector2.Zero, 1f, 0, -1);   // a card with no image
                sprites.Add(2, 1, new Vector2(300, 300), Vector2.Zero, Vector2.Zero, 1f, 0, -1);   // a coin

                // The 640 x 480 target is cleared to transparent, so every pixel the draw skips
                // stays transparent.
                RenderTarget2D target = new RenderTarget2D(device, 640, 480);
                device.SetRenderTarget(target);
                device.Clear(Color.Transparent);
                // All four textures are the same white square, so any sprite that draws shows pure
                // white.
                sprites.Draw(new SpriteBatch(device), Enumerable.Repeat(white, 4).ToArray(), Vector2.Zero, SpriteBlendMode.AlphaBlend);
                device.SetRenderTarget(null);
                Color[] pixels = new Color[640 * 480];
                target.GetData(pixels);
                // Pixel (300, 270), 30 above the coin's coordinates, must be white, so the coin
                // still drew after the card.
                Assert.Equal(Color.White, pixels[270 * 640 + 300]);   // inside the coin
                // Pixel (100, 70), 30 above the card's coordinates, must stay as cleared.
                Assert.Equal(Color.Transparent, pixels[70 * 640 + 100]);   // nothing where the card is
            }
        }
    }
}
