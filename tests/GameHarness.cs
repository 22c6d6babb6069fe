using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using AoS;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AoS.Tests
{
    /// <summary>
    /// Runs the real Game1 frame by frame under Xvfb, from the tests' build output (where Content/
    /// is), with its storage in a temporary folder and the keyboard set by the test.
    /// </summary>
    public sealed class GameHarness : IDisposable
    {
        public readonly Game1 Game;
        private readonly List<Keys> keys = new List<Keys>();
        private readonly MethodInfo pumpEvents;
        private readonly object platform;

        public static string Storage { get; private set; }
        public static string Output { get { return AppContext.BaseDirectory; } }

        static GameHarness()
        {
            Storage = Path.Combine(Path.GetTempPath(), "aos-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Storage);
            Environment.CurrentDirectory = AppContext.BaseDirectory;
        }

        public GameHarness()
        {
            Game = new Game1();
            Game.IsFixedTimeStep = false;
            platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            pumpEvents = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { keys });
            Frames(1);
        }

        private int frame;

        /// <summary>Runs frames; only every 8th (or drawEvery-th) is drawn, as drawing under Xvfb is slow.</summary>
        public void Frames(int count, int drawEvery = 8)
        {
            for (int i = 0; i < count; i++)
            {
                pumpEvents.Invoke(platform, null);
                if (++frame % drawEvery != 0) Game.SuppressDraw();
                Game.RunOneFrame();
            }
        }

        /// <summary>Holds the keys down for a few frames, then lets them go for a few.</summary>
        public void Press(params Keys[] pressed)
        {
            keys.AddRange(pressed);
            Frames(3);
            foreach (Keys k in pressed) keys.Remove(k);
            Frames(3);
        }

        public void Hold(params Keys[] held) { keys.Clear(); keys.AddRange(held); }

        public T Get<T>(string field)
        {
            return (T)typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
        }

        public void Call(string method, params object[] args)
        {
            typeof(Game1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Game, args);
        }

        internal GD Data { get { return Get<GD>("GameData"); } }
        internal Player Player { get { return Get<Player>("PlayerData"); } }
        internal MapData Map { get { return Get<MapData>("MapData"); } }
        internal Peeps Peeps { get { return Get<Peeps>("PeepsData"); } }
        public int State { get { return Data.GameState_Current; } }

        public bool ExitRequested
        {
            get { return (int)platform.GetType().GetField("_isExiting", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(platform) > 0; }
        }

        /// <summary>Runs frames until the state is reached, at most limit frames.</summary>
        public void RunUntil(Func<bool> done, int limit = 600)
        {
            for (int i = 0; i < limit && !done(); i++) Frames(1);
            Assert.True(done(), "not reached in " + limit + " frames; state " + State);
        }

        /// <summary>Title screen: Enter holds the virtual pad's Start, which opens the main menu.</summary>
        public void PassTitle()
        {
            RunUntil(() => State == 5, 50);
            Hold(Keys.Enter);
            RunUntil(() => State == 10, 100);
            Hold();
            Frames(45);
        }

        /// <summary>Main menu -> start game -> new game (Yes if a save is there) -> the level intro.</summary>
        public void NewGame()
        {
            PassTitle();
            Press(Keys.Space);
            Frames(45);
            while (Data.Menu_Option != 1) Press(Keys.Up);
            Press(Keys.Space);
            if (Get<MessageBox>("MessageMode").MessageActive)
            {
                Assert.Equal("Start New Game?", Get<MessageBox>("MessageMode").MessageText);
                Press(Keys.Left);
                Press(Keys.Space);
            }
            RunUntil(() => State == 49, 10);
        }

        /// <summary>A new game whose intro is for the given level; Space starts it.</summary>
        public void StartLevel(int level)
        {
            NewGame();
            Player.Level = level;
            Frames(45);
            Press(Keys.Space);
            Assert.Equal(52, State);
        }

        /// <summary>Puts the player's feet at a map cell's floor, as if walked there.</summary>
        public void PlacePlayer(int xb, int yb)
        {
            Place(xb * 64 + 32, yb * 64 + 63);
        }

        /// <summary>Puts the player at rest there; the camera follows on the next frame.</summary>
        public void Place(float x, float y)
        {
            Player.Coords = Player.Coords_Previous = new Vector2(x, y);
            Player.Velocity = Vector2.Zero;
        }

        /// <summary>The active peep of that type, once the map has spawned it on screen.</summary>
        internal Peeps.A_Peep Spawned(int type)
        {
            RunUntil(() => Find(type) != null, 20);
            return Find(type);
        }

        internal Peeps.A_Peep Find(int type)
        {
            return Array.Find(Peeps.Data, p => p.IsActive && p.Type == type);
        }

        /// <summary>Walks in from the boss arena's door cell, over its gem (the restore point), till the boss is on screen.</summary>
        public void EnterArena()
        {
            PlacePlayer(61, 12);
            Hold(Keys.Right);
            RunUntil(() => Map.Counter_Gems_Collected[4] == 1, 60);
            RunUntil(() => Player.Coords.X > 71 * 64, 150);
            Hold();
            Assert.Equal(62, (int)Player.Coords_RESTORE_POINT.X / 64);
        }

        /// <summary>The exit a dead boss leaves at the restore point: walked into, it ends the level.</summary>
        public void LeaveByTheExit()
        {
            Vector2 restore = Player.Coords_RESTORE_POINT;
            Assert.Equal(89, Map.GetBlock_Actual(restore));
            PlacePlayer((int)restore.X / 64, (int)restore.Y / 64);
            RunUntil(() => State == 57, 10);
        }

        /// <summary>
        /// Fights the bosses of that type from the floor row 12 as a player would, with what the
        /// arena holds: one explosive at a time, staying by the boss till it goes off; when the
        /// nearest boss is within reach above, a TNT dropped under it or, with no TNT left, a
        /// grenade thrown at it from 320 to its side (Space let go the frame before, as a throw
        /// needs), and Space held to fire between. With nothing left to throw it collects the
        /// nearest TNT and grenades in the row, up to four, and below half its energy the nearest
        /// energy. Done when the map holds no such boss; fails after limit frames. Every 64th
        /// frame is drawn.
        /// </summary>
        public void FightBosses(int type, int limit, Action everyFrame = null)
        {
            Sprites particles = Get<Sprites>("Particle");
            bool collecting = false;
            for (int f = 0; f < limit; f++)
            {
                everyFrame?.Invoke();
                float? cell = Nearest(item => (item >> 24 & 255) == type - 200, 1, 17);
                if (cell == null) { Hold(); return; }
                Peeps.A_Peep boss = Peeps.Data.Where(p => p.IsActive && p.Type == type).OrderBy(p => Math.Abs(p.Coords.X - Player.Coords.X)).FirstOrDefault();
                float target = boss != null ? boss.Coords.X : cell.Value;
                bool live = particles.Data.Any(p => p.IsActive && p.Type == 10);
                bool tnt = Player.Amount_TNT > 0;
                int side = target - 320 > 61 * 64 + 32 ? -1 : 1;
                if (!tnt && !live) target += side * 320;
                int armed = Player.Amount_TNT + Player.Amount_Grenades;
                float? supply = Nearest(item => (item >> 16 & 255) == 17 || (item >> 16 & 255) == 18, 12, 12);
                collecting = supply != null && (armed == 0 || collecting && armed < 4);
                float? fetch = (Player.Lives_NRG < 50 ? Nearest(item => (item >> 16 & 255) == 32, 12, 12) : null) ?? (collecting ? supply : null);
                if (fetch != null) target = fetch.Value;

                List<Keys> held = new List<Keys>();
                if (target > Player.Coords.X + 32) held.Add(Keys.Right);
                if (target < Player.Coords.X - 32) held.Add(Keys.Left);
                if (fetch == null && armed > 0 && boss != null && Math.Abs(target - Player.Coords.X) < 64 &&
                    Player.Coords.Y - boss.Coords.Y < 340 && f % 20 == 1 && !live)
                {
                    held = new List<Keys> { tnt ? Keys.D2 : Keys.D3 };
                    if (!tnt) held.Add(side < 0 ? Keys.Right : Keys.Left);   // faces the boss
                }
                else if (f % 20 != 0) held.Add(Keys.Space);
                Hold(held.ToArray());
                Frames(1, 64);
            }
            Assert.Fail("the bosses " + type + " still live after " + limit + " frames; state " + State + ", energy " + Player.Lives_NRG);
        }

        /// <summary>The x of the middle of the map cell nearest the player, from column 61 on, whose item holds.</summary>
        private float? Nearest(Func<long, bool> holds, int fromRow, int toRow)
        {
            float? best = null;
            for (int x = 61; x < 199; x++)
                for (int y = fromRow; y <= toRow; y++)
                    if (holds(Map.Item[x, y]) && (best == null || Math.Abs(x * 64 + 32 - Player.Coords.X) < Math.Abs(best.Value - Player.Coords.X)))
                        best = x * 64 + 32;
            return best;
        }

        /// <summary>The mouse, through the X server as a player's would be; x, y in the game window.</summary>
        public void Mouse(int x, int y, string buttons)
        {
            Rectangle window = Game.Window.ClientBounds;
            System.Diagnostics.Process.Start("xdotool", "mousemove " + (window.X + x) + " " + (window.Y + y) + " " + buttons).WaitForExit();
        }

        public void Dispose()
        {
            Game.Dispose();
            RestartAudio();
        }

        /// <summary>MonoGame shuts OpenAL down with a game but keeps it marked as started: the next game needs it started again.</summary>
        public static void RestartAudio()
        {
            typeof(Microsoft.Xna.Framework.Audio.SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        }
    }
}
