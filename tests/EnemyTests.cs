/*
 * Checks the ice world's moving and falling blocks, its skull stone, the ice and spider bosses and
 * the desert walkers, each test on a fresh GameHarness whose StartLevel goes through the menus.
 * After that the tests only set the player's position or fields and step frames, reading enemy
 * fields straight from the peeps. Positions are pixels and map cells are 64 square. The boss tests
 * hand the fight to FightBosses, which plays with the arena's supplies.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AoS.Tests
{
    /// <summary>
    /// The ice world's blocks, skulls and boss, and the desert walkers, as the game runs them in a
    /// level started the real way. The player is only placed; the enemies move themselves.
    /// </summary>
    public class EnemyTests
    {
        /// <summary>
        /// This is the y that PlacePlayer gives for row 12: 12 * 64 + 63 = 831, the last pixel row
        /// above row 13.
        /// </summary>
        private const float Floor = 13 * 64 - 1;   // feet of a player standing on the ground row

        [Fact]
        public void MovingBlockTurnsBackAfterItsCountAndCarriesThePlayer()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartLevel(5);
                Peeps.A_Peep block = h.Spawned(231);    // cell (20, 10), SxSy (3, 0)
                // The block's SxSy x of 3 is expected as a run of 3 cells, 192 frames at one pixel
                // a frame.
                Assert.Equal(3 * 64, block.CountUpMAX);
                Assert.Equal(new Vector2(1, 0), block.Velocity);
                // one pixel a frame for CountUpMAX frames from its cell, then back
                float home = block.Start_XB * 64 + 32, far = block.Coords.X;
                // The loop stops on the frame the velocity turns negative. The 400 bound sits well
                // above the 192 frames expected. far keeps the largest x seen, since by the time
                // of the check the block may already have stepped back.
                for (int i = 0; i < 400 && block.Velocity.X > 0; i++)
                {
                    h.Frames(1);
                    far = Math.Max(far, block.Coords.X);
                }
                Assert.Equal(-1f, block.Velocity.X);
                // home is the middle of the start cell: for cell x 20 that is 1312, so the
                // farthest x should be 1312 + 192 = 1504.
                Assert.Equal(home + block.CountUpMAX, far);

                // the player stands on it and rides it back
                float top = block.Coords.Y - 64 - 1;
                // The feet go one pixel above block.Coords.Y - 64, the y the player is then
                // expected to keep while riding.
                h.Place(block.Coords.X, top);
                float bx = block.Coords.X;
                h.Frames(30);
                // At one pixel a frame leftward, 30 frames move the block exactly 30, so it must
                // not turn within them. The player's x must equal the block's, not just trail it.
                Assert.Equal(bx - 30, block.Coords.X);
                Assert.Equal(block.Coords.X, h.Player.Coords.X);
                Assert.Equal(top, h.Player.Coords.Y);
                Assert.True(h.Player.OnTheGround);
            }
        }

        [Fact]
        public void FallingBlockShakesWhenStoodOnThenFallsToTheFloorWithThePlayer()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartLevel(5);
                // The player stands two cells left of the block's cell 48, off the block, so
                // nothing rides it yet.
                h.Place(46 * 64, Floor);
                Peeps.A_Peep block = h.Spawned(240);    // cell (48, 10), 128 x 128
                float y0 = block.Coords.Y;
                h.Frames(10);
                Assert.Equal(y0, block.Coords.Y);          // nobody on it: it waits

                // x + 32 and y0 - 128 - 1 put the feet just above the block's 128 pixel top.
                h.Place(block.Coords.X + 32, y0 - 128 - 1);
                h.Frames(2);
                Assert.True(block.CountUp < 0);            // shaking
                Assert.Equal(y0, block.Coords.Y);
                // The block first waits out its shake (up to 50 frames), then falls until landing
                // zeroes its velocity.
                h.RunUntil(() => block.Coords.Y > y0, 50);
                h.RunUntil(() => block.Velocity.Y == 0, 60);
                Assert.Equal(13 * 64, block.Coords.Y);     // on the ground row
                h.Frames(20);
                Assert.Equal(13 * 64, block.Coords.Y);
                // The rider stays on after landing, with feet at 13 * 64 - 129 = 703.
                Assert.Equal(block.Coords.Y - 128 - 1, h.Player.Coords.Y);
                Assert.True(h.Player.OnTheGround);
            }
        }

        [Fact]
        public void SkullStoneHurtsThePlayerItReaches()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartLevel(5);
                h.Place(71 * 64 + 36, Floor);             // between the block at 70 and the skull
                Peeps.A_Peep skull = h.Spawned(241);      // cell (72, 12): throws left
                h.Player.InvincibleCountDown = 100000;     // walkers' contact damage out of the way
                Sprites particles = h.Get<Sprites>("Particle");
                // FirstOrDefault gives null while no type 401 particle is active, which the waits
                // below use.
                Func<A_Sprite> stone = () => particles.Data.FirstOrDefault(s => s.IsActive && s.Type == 401);
                // This allows up to 300 frames for the skull's first throw.
                h.RunUntil(() => stone() != null, 300);
                A_Sprite thrown = stone();
                // The stone starts one pixel above the skull's y and heads left, toward the player
                // at x 71 * 64 + 36 = 4580.
                Assert.Equal(skull.Coords.Y - 1, thrown.Coords.Y);
                Assert.True(thrown.Velocity.X < 0);
                float nrg = h.Player.Lives_NRG;
                h.RunUntil(() => h.Player.Lives_NRG < nrg, 20);
                // A hit takes exactly 10 energy. The RunUntil above fails if no hit lands within
                // 20 frames.
                Assert.Equal(nrg - 10, h.Player.Lives_NRG);
                Assert.Null(stone());                       // it burst (its slot may hold smoke now)
            }
        }

        [Fact]
        public void TheArenasSuppliesBeatTheIceBossAndItsExitLeadsOn()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartLevel(8);
                h.EnterArena();
                Peeps.A_Peep boss = h.Spawned(251);
                Cue music = h.Get<Cue>("Music_Track");
                h.Frames(1);
                Assert.Equal(5000, boss.HitPoints);
                Assert.Equal(0f, music.GetVariable("Boss Damage"));
                int score = h.Player.Score;

                // the damage it has taken shows in the music, as Check_Flames_On_Baddies hits it
                h.FightBosses(251, 6000, () => Assert.Equal(1 - Math.Max(boss.HitPoints, 0) / 5000f, music.GetVariable("Boss Damage"), 3));
                Assert.False(boss.IsActive);
                Assert.Equal(1f, music.GetVariable("Boss Damage"));
                // Only a lower bound on the score gain is checked.
                Assert.True(h.Player.Score >= score + 50000);
                h.LeaveByTheExit();
                // Walking into the exit raises the level by one, from 8 to 9.
                Assert.Equal(9, h.Player.Level);
            }
        }

        [Fact]
        public void TheArenasTntBeatsTheSpiderOnItsShelfAndItsExitLeadsOn()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartLevel(12);
                h.EnterArena();
                Peeps.A_Peep boss = h.Spawned(252);
                Assert.Equal(5000, boss.HitPoints);
                int score = h.Player.Score;

                // This allows twice the ice boss's frame limit, with no per-frame check.
                h.FightBosses(252, 12000);
                Assert.False(boss.IsActive);
                Assert.True(h.Player.Score >= score + 50000);
                h.LeaveByTheExit();
                Assert.Equal(13, h.Player.Level);
            }
        }

        [Fact]
        public void DesertWalkersKeepWalkingOnFlatGround()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartLevel(9);
                h.Place(39 * 64, Floor);
                Peeps.A_Peep scorpion = h.Spawned(213);  // cell (40, 12)
                Peeps.A_Peep snake = h.Spawned(214);     // cell (47, 12)
                // Each walker is checked in turn over 40 frames. Its x step must equal its fixed
                // rightward speed to three places, and y must stay on Floor. The scorpion's frames
                // also advance the snake, so the snake is measured from wherever it has reached.
                foreach (var (peep, speed) in new[] { (scorpion, 0.25f), (snake, 1.25f) })
                {
                    float x = peep.Coords.X;
                    for (int i = 0; i < 40; i++)
                    {
                        h.Frames(1);
                        Assert.Equal(speed, peep.Coords.X - x, 3);
                        Assert.Equal(Floor, peep.Coords.Y);
                        x = peep.Coords.X;
                    }
                }
            }
        }
    }
}
