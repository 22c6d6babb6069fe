using System;
using System.Collections.Generic;
using System.IO;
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

        /// <summary>Runs frames; only every 8th is drawn, as drawing under Xvfb is slow.</summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                pumpEvents.Invoke(platform, null);
                if (++frame % 8 != 0) Game.SuppressDraw();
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
