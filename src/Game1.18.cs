/*
 * Holds the main game object's startup and a set of gameplay helpers. The constructor sets up a
 * full-screen 1280×720 device with gamer services, Initialize builds the sprite pools, bloom and
 * XACT audio banks, and LoadContent fills the texture table and fonts. Weapon routines, picked by
 * Player_Create_Weapon, spend fuel or ammunition, add particles to the shared Particle pool and
 * play cues from the weapons sound bank. Other helpers spawn splash, shatter and hit particles,
 * test a box against the player's position, mark peeps near a flame, fill the Weather pool around
 * the current map position, and run storage-device selection through the Guide, moving the game
 * state to 10 once a connected device is chosen.
 */
using System;
using System.Security.Cryptography;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace AoS
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// PresetSettings is indexed from 0, so this starts on the sixth preset, Subtle, with
        /// threshold 0.65 and blur 2.
        /// </summary>
        private Game1.BloomSettings settings = Game1.BloomSettings.PresetSettings[5];
        /// <summary>
        /// Selects which bloom stage is shown; FinalResult is the last of the four
        /// IntermediateBuffer values.
        /// </summary>
        private Game1.IntermediateBuffer showBuffer = Game1.IntermediateBuffer.FinalResult;
        private int G_FreeCueCountUp = 0;
        private int G_StatScreen_Item = 0;
        private int G_StatScreen_Counter = 0;
        private int G_StatScreen_TempScoreAdjust = 0;
        private GD GameData = new GD();
        private int GLOBAL_COUNTER1 = 0;
        /// <summary>
        /// One generator kept for the whole game and used by Create_Splash, whereas the weapon,
        /// shatter, hit and weather helpers each make a fresh System.Random per call.
        /// </summary>
        private System.Random GLOBAL_RANDOM = new System.Random();
        private MouseState Mouse_Current = default(MouseState);
        private KeyboardState Keys_Current = default(KeyboardState);
        private Cue Music_Track = null;
        private Cue FlameThrower = null;
        private Cue Ambient_Wind = null;
        private Cue Ambient_Rain = null;
        private Cue Ambient_UnderWater = null;
        /// <summary>
        /// Filled in Initialize with 50 separate Flamethrower cue instances.
        /// </summary>
        private Cue[] Free_Sound_Cues = null;
        private StorageDevice StorageDevice_AOS = null;
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private Texture2D[] Textures;
        private SpriteFont TextFont_1;
        private SpriteFont TextFont_2;
        private SpriteFont TextFont_3;
        private MapData MapData;
        private Player PlayerData;
        private Peeps PeepsData;
        private Sprites Characters;
        private Sprites Particle;
        private Sprites Weather;
        private MessageBox MessageMode;
        private HighScoresTable HighScoreChart;
        private Sounds Sound;
        private AudioEngine Audio_engine;
        private WaveBank WaveBank_Ambience, WaveBank_Environment, WaveBank_Items, WaveBank_Menu, WaveBank_Music, WaveBank_Player, WaveBank_Weapons, WaveBank_Enemies;
        private SoundBank SoundBank_Ambience, SoundBank_Environment, SoundBank_Items, SoundBank_Menu, SoundBank_Music, SoundBank_Player, SoundBank_Weapons, SoundBank_Enemies;
        /// <summary>
        /// Input from the previous update, kept beside the current state so a held key can be told
        /// from a new press; the throwing weapons read Keys_Previous for Space.
        /// </summary>
        private KeyboardState Keys_Previous = default(KeyboardState);
        private MouseState Mouse_Previous = default(MouseState);
        /// <summary>
        /// Passed to the Guide's storage selector as its async state.
        /// </summary>
        private object stateobj = null;
        private GameTime GLOBAL_GAMETIME = null;

        public Game1()
        {
            this.graphics = new GraphicsDeviceManager(this);
            base.Content.RootDirectory = "Content";
            this.graphics.PreferredBackBufferWidth = 1280;
            this.graphics.PreferredBackBufferHeight = 720;
            // Full screen, unlike CrashDebugGame, which opens the same size in a window.
            this.graphics.IsFullScreen = true;
            this.graphics.ApplyChanges();
            // Gamer services must be registered for the Guide calls in STORAGE_Get_StorageDevice
            // to work.
            base.Components.Add(new GamerServicesComponent(this));
        }

        protected override void Initialize()
        {
            // The texture table must exist before base.Initialize, because that call runs
            // LoadContent, which writes into it.
            this.Textures = new Texture2D[60];
            this.Free_Sound_Cues = new Cue[50];
            this.HighScoreChart = new HighScoresTable();
            this.MessageMode = new MessageBox();
            this.MapData = new MapData();
            this.PlayerData = new Player();
            this.PeepsData = new Peeps();
            // Fixed pool capacities: 1200 each for characters and particles, 150 for weather.
            this.Characters = new Sprites(1200);
            this.Particle = new Sprites(1200);
            this.Weather = new Sprites(150);
            this.Sound = new Sounds();
            // Bloom setup runs before base.Initialize, and so before LoadContent.
            this.MyBloomINIT();
            base.Initialize();

            // The audio engine comes first; every wave bank and sound bank below is built against
            // it.
            this.Audio_engine = new AudioEngine("Content\\Audio\\AoS.xgs");
            // Every bank is held in memory: MonoGame cannot play from a streaming wave bank.
            this.WaveBank_Ambience = new WaveBank(this.Audio_engine, "Content\\Audio\\Ambience.xwb");
            this.WaveBank_Environment = new WaveBank(this.Audio_engine, "Content\\Audio\\Environment.xwb");
            this.WaveBank_Items = new WaveBank(this.Audio_engine, "Content\\Audio\\Items.xwb");
            this.WaveBank_Menu = new WaveBank(this.Audio_engine, "Content\\Audio\\Menu.xwb");
            this.WaveBank_Music = new WaveBank(this.Audio_engine, "Content\\Audio\\Music.xwb");
            this.WaveBank_Player = new WaveBank(this.Audio_engine, "Content\\Audio\\Player.xwb");
            this.WaveBank_Weapons = new WaveBank(this.Audio_engine, "Content\\Audio\\Weapons.xwb");
            this.WaveBank_Enemies = new WaveBank(this.Audio_engine, "Content\\Audio\\Enemies.xwb");

            this.SoundBank_Ambience = new SoundBank(this.Audio_engine, "Content\\Audio\\Ambience.xsb");
            this.SoundBank_Environment = new SoundBank(this.Audio_engine, "Content\\Audio\\Environment.xsb");
            this.SoundBank_Items = new SoundBank(this.Audio_engine, "Content\\Audio\\Items.xsb");
            this.SoundBank_Menu = new SoundBank(this.Audio_engine, "Content\\Audio\\Menu.xsb");
            this.SoundBank_Music = new SoundBank(this.Audio_engine, "Content\\Audio\\Music.xsb");
            this.SoundBank_Player = new SoundBank(this.Audio_engine, "Content\\Audio\\Player.xsb");
            this.SoundBank_Weapons = new SoundBank(this.Audio_engine, "Content\\Audio\\Weapons.xsb");
            this.SoundBank_Enemies = new SoundBank(this.Audio_engine, "Content\\Audio\\Enemies.xsb");

            // A first flamethrower cue is fetched here so Update_FlameThrower can read its
            // IsPlaying and IsStopped state on its first call.
            this.FlameThrower = this.SoundBank_Weapons.GetCue("Flamethrower");

            // Each GetCue call returns a new cue, so the 50 slots hold separate instances of the
            // same sound.
            for (int i = 0; i < 50; i++)
            {
                this.Free_Sound_Cues[i] = this.SoundBank_Weapons.GetCue("Flamethrower");
            }

            // The engine is updated once before the ambient cues are fetched and the startup menu
            // cue is played.
            this.Audio_engine.Update();
            // The three ambient cues are prepared here but not started.
            this.Ambient_Wind = this.SoundBank_Ambience.GetCue("Desert Wind");
            this.Ambient_Rain = this.SoundBank_Ambience.GetCue("Jungle Rain");
            this.Ambient_UnderWater = this.SoundBank_Ambience.GetCue("Under Water");
            this.SoundBank_Menu.PlayCue("BRIVEVO");
        }

        protected override void LoadContent()
        {
            this.spriteBatch = new SpriteBatch(base.GraphicsDevice);
            // Only some slots are filled: 9, 14, 19, 24, 26 to 29, 32 to 39 and 44 to 59 stay
            // null, so any lookup into those gets null.
            this.Textures[0] = base.Content.Load<Texture2D>("..\\Content\\Textures\\LOGOSCREEN");
            this.Textures[1] = base.Content.Load<Texture2D>("..\\Content\\Textures\\Sid1");
            this.Textures[2] = base.Content.Load<Texture2D>("..\\Content\\Textures\\Pickups");
            this.Textures[3] = base.Content.Load<Texture2D>("..\\Content\\Textures\\Particles1");
            this.Textures[4] = base.Content.Load<Texture2D>("..\\Content\\Textures\\Blocks1_Anim");
            // Character, block, gradient and background sheets share one biome order (grass, snow
            // or ice, desert, jungle) at slots 5 to 8, 10 to 13, 15 to 18 and 20 to 23.
            this.Textures[5] = base.Content.Load<Texture2D>("..\\Content\\Textures\\CharactersGRASS");
            this.Textures[6] = base.Content.Load<Texture2D>("..\\Content\\Textures\\CharactersICE");
            this.Textures[7] = base.Content.Load<Texture2D>("..\\Content\\Textures\\CharactersDESERT");
            this.Textures[8] = base.Content.Load<Texture2D>("..\\Content\\Textures\\CharactersJUNGLE2");
            this.Textures[10] = base.Content.Load<Texture2D>("..\\Content\\Textures\\Blocks_Grass");
            this.Textures[11] = base.Content.Load<Texture2D>("..\\Content\\Textures\\Blocks_Snow");
            this.Textures[12] = base.Content.Load<Texture2D>("..\\Content\\Textures\\Blocks_Desert");
            this.Textures[13] = base.Content.Load<Texture2D>("..\\Content\\Textures\\Blocks_Jungle");
            this.Textures[15] = base.Content.Load<Texture2D>("..\\Content\\Textures\\Grad_grass");
            this.Textures[16] = base.Content.Load<Texture2D>("..\\Content\\Textures\\Grad_snow");
            this.Textures[17] = base.Content.Load<Texture2D>("..\\Content\\Textures\\Grad_DESERT");
            this.Textures[18] = base.Content.Load<Texture2D>("..\\Content\\Textures\\Grad_JUNGLE");
            this.Textures[20] = base.Content.Load<Texture2D>("..\\Content\\Textures\\background_grass");
            this.Textures[21] = base.Content.Load<Texture2D>("..\\Content\\Textures\\background_snow");
            this.Textures[22] = base.Content.Load<Texture2D>("..\\Content\\Textures\\background_desert");
            this.Textures[23] = base.Content.Load<Texture2D>("..\\Content\\Textures\\background_jungle");
            this.Textures[25] = base.Content.Load<Texture2D>("..\\Content\\Textures\\trees_grass");
            this.Textures[30] = base.Content.Load<Texture2D>("..\\Content\\Textures\\StartMenu");
            this.Textures[31] = base.Content.Load<Texture2D>("..\\Content\\Textures\\controlSCREEN");
            this.Textures[40] = base.Content.Load<Texture2D>("..\\Content\\Textures\\BossBEE");
            this.Textures[41] = base.Content.Load<Texture2D>("..\\Content\\Textures\\BossICE");
            this.Textures[42] = base.Content.Load<Texture2D>("..\\Content\\Textures\\BossPYRAMID");
            this.Textures[43] = base.Content.Load<Texture2D>("..\\Content\\Textures\\BossJUNGLE");
            // SmallText1 is the same font CrashDebugGame loads.
            this.TextFont_1 = base.Content.Load<SpriteFont>("..\\Content\\Fonts\\BigText1");
            this.TextFont_2 = base.Content.Load<SpriteFont>("..\\Content\\Fonts\\SmallText1");
            this.TextFont_3 = base.Content.Load<SpriteFont>("..\\Content\\Fonts\\VERYBigText1");
        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Maps a weapon ID to its routine: 10 flamethrower, 15 flame gun, 20 TNT, 30 grenade, 40
        /// cluster bomb; 0 and any other value do nothing.
        /// </summary>
        private void Player_Create_Weapon(int Weapon_To_Create)
        {
            if (Weapon_To_Create == 0) { return; }
            if (Weapon_To_Create == 10) { this.Player_Weapon_FlameThrower(); }
            if (Weapon_To_Create == 15) { this.Player_Weapon_Flame_Gun(); }
            if (Weapon_To_Create == 20) { this.Player_Weapon_TNT(); }
            if (Weapon_To_Create == 30) { this.Player_Weapon_Grenade(); }
            if (Weapon_To_Create == 40) { this.Player_Weapon_ClustorBomb(); }
        }

        private void Player_Weapon_FlameThrower()
        {
            // Burns 0.175 fuel per call and checks only for more than zero, so 0.1 left becomes
            // -0.075 and the next call counts as empty. When empty, the out-of-ammo cue plays only
            // when GLOBAL_COUNTER1 is a multiple of 10, so holding fire does not restart it on
            // every call.
            if (this.PlayerData.Amount_Fuel > 0f) { this.PlayerData.Amount_Fuel -= 0.175f; }
            else { if (this.GLOBAL_COUNTER1 % 10 == 0) { this.SoundBank_Weapons.PlayCue("Out of Ammo"); } return; }

            System.Random rand = new System.Random();
            Vector2 flame_directionAdjust = new Vector2(0f, 0f);
            // Facing comes from horizontal velocity: negative means left, zero or positive means
            // right.
            float facing_dir = 1f;
            if (this.PlayerData.Velocity.X < 0f) facing_dir = -1f;

            // The offset adds up over the six particles, so each later one spreads further. Y
            // steps run from -13 to 4, leaning upward, and their sum is scaled by 1/15 for start
            // height and 1/10 for vertical speed; for example, steps of -13 and 4 sum to -9,
            // giving speed -0.9.
            for (int tempcnt = 0; tempcnt < 6; tempcnt++)
            {
                flame_directionAdjust = flame_directionAdjust + new Vector2((float)(rand.Next(10) * facing_dir), (float)(rand.Next(18) - 13));
                // Each particle starts 30 units ahead of the player and 10 up, with horizontal
                // speed 12 in the facing direction; the last argument rises from 12 to 17.
                this.Particle.Add(4, 1, this.PlayerData.Coords + new Vector2(30f * facing_dir, -10f + flame_directionAdjust.Y / 15f), new Vector2(0f, 0f), new Vector2(12f * facing_dir, flame_directionAdjust.Y / 10f), 1f, 0, 12 + tempcnt);
            }

            // Keeps the flame sound running for as long as fuel lasts.
            this.Update_FlameThrower(true);
        }

        /// <summary>
        /// Starts or stops the single flamethrower cue. An XACT cue cannot be replayed once it has
        /// finished or been stopped, so a fresh one is fetched from the bank before each restart.
        /// FlameThrower must already be set, as Initialize does.
        /// </summary>
        public void Update_FlameThrower(bool ShouldItBePlaying)
        {
            if (ShouldItBePlaying)
            {
                if (!this.FlameThrower.IsPlaying) { this.FlameThrower = this.SoundBank_Weapons.GetCue("Flamethrower"); this.FlameThrower.Play(); }
            }
            else
            {
                // Stops only a cue that is not already stopped, and stops it at once with no
                // release.
                if (!this.FlameThrower.IsStopped) { this.FlameThrower.Stop(AudioStopOptions.Immediate); }
            }
        }

        private void Player_Weapon_Flame_Gun()
        {
            // Fires only when GLOBAL_COUNTER1 is a multiple of 6; every other call returns at
            // once.
            if (this.GLOBAL_COUNTER1 / 1 % 6 != 0) { return; }
            // Each burst costs 0.5 fuel. This point is reached only past the gate above, so the
            // out-of-ammo cue needs a counter that is a multiple of both 6 and 25, that is, of
            // 150.
            if (this.PlayerData.Amount_Fuel > 0f) { this.PlayerData.Amount_Fuel -= 0.5f; }
            else { if (this.GLOBAL_COUNTER1 % 25 == 0) { this.SoundBank_Weapons.PlayCue("Out of Ammo"); } return; }

            System.Random rand = new System.Random();
            Vector2 flame_directionAdjust = new Vector2(0f, 0f);
            float facing_dir = 1f;
            if (this.PlayerData.Velocity.X < 0f) facing_dir = -1f;

            for (int tempcnt = 0; tempcnt < 6; tempcnt++)
            {
                // A tighter spread than the flamethrower: Y steps run from -5 to 4, and the sum is
                // scaled by 1/35 for position and 1/42 for speed, with horizontal speed 16.
                flame_directionAdjust = flame_directionAdjust + new Vector2((float)(rand.Next(10) * facing_dir), (float)(rand.Next(10) - 5));
                this.Particle.Add(4, 10, this.PlayerData.Coords + new Vector2(30f * facing_dir, -10f + flame_directionAdjust.Y / 35f), new Vector2(0f, 0f), new Vector2(16f * facing_dir, flame_directionAdjust.Y / 42f), 1f, 0, 50);
            }

            // One gunshot cue for each burst of six particles.
            this.SoundBank_Weapons.PlayCue("GunShot");
        }

        private void Player_Weapon_TNT()
        {
            // Returns while the right trigger (past 0.3) or Space was already held in the previous
            // state, so one press throws one TNT rather than one per update.
            GamePadTriggers gamePadTriggers = this.PlayerData.GamePad_Previous.Triggers;
            if (gamePadTriggers.Right > 0.3f) { return; }
            if (this.Keys_Previous.IsKeyDown(Keys.Space)) { return; }

            if (this.PlayerData.Amount_TNT > 0)
            {
                this.PlayerData.Amount_TNT--;
                // The TNT is placed at the player's position with zero velocity.
                this.Particle.Add(10, 98, this.PlayerData.Coords + new Vector2(0f, 0f), new Vector2(0f, 0f), new Vector2(0f, 0f), 0f, 0, 150);
                this.Play_Weapons_Sound(-1, "TNT");
            }
            else { this.SoundBank_Weapons.PlayCue("Out of Ammo"); }
        }

        private void Player_Weapon_Grenade()
        {
            // Uses the same previous-state check as TNT, so a held trigger or Space throws only
            // once.
            GamePadTriggers gamePadTriggers = this.PlayerData.GamePad_Previous.Triggers;
            if (gamePadTriggers.Right > 0.3f) { return; }
            if (this.Keys_Previous.IsKeyDown(Keys.Space)) { return; }

            if (this.PlayerData.Amount_Grenades > 0)
            {
                this.PlayerData.Amount_Grenades--;
                float facing_dir = 1f;
                if (this.PlayerData.Velocity.X < 0f) facing_dir = -1f;
                // Thrown from 32 units above the player at 10 in the facing direction and 15
                // upward, since screen Y grows downward.
                this.Particle.Add(10, 132, this.PlayerData.Coords + new Vector2(0f, -32f), new Vector2(0f, 0f), new Vector2(facing_dir * 10f, -15f), 0.99f, 0, 170);
                this.SoundBank_Weapons.PlayCue("Grenade Throw");
            }
            else { this.SoundBank_Weapons.PlayCue("Out of Ammo"); }
        }

        /// <summary>
        /// Uses the same previous-state check as the grenade, then adds the same particle and cue;
        /// no ammunition count is read or changed here.
        /// </summary>
        private void Player_Weapon_ClustorBomb()
        {
            GamePadTriggers gamePadTriggers = this.PlayerData.GamePad_Previous.Triggers;
            if (gamePadTriggers.Right > 0.3f) { return; }
            if (this.Keys_Previous.IsKeyDown(Keys.Space)) { return; }

            float facing_dir = 1f;
            if (this.PlayerData.Velocity.X < 0f) facing_dir = -1f;
            this.Particle.Add(10, 132, this.PlayerData.Coords + new Vector2(0f, -32f), new Vector2(0f, 0f), new Vector2(facing_dir * 10f, -15f), 0.99f, 0, 170);
            this.SoundBank_Weapons.PlayCue("Grenade Throw");
        }

        /// <summary>
        /// Sprays 90 particles from a point 32 units below the player.
        /// </summary>
        private void Create_Splash()
        {
            float anglevalue = 0f;
            Vector2 ResultantVector = new Vector2(0f, 0f);
            for (int i = 0; i < 90; i++)
            {
                // The angle in degrees runs from -80 to 79.99 (Next(16000)/100 - 80). Sine gives X
                // and negative cosine gives Y, so 0 points straight up and ±80 leans almost
                // sideways.
                anglevalue = (float)this.GLOBAL_RANDOM.Next(16000) / 100f - 80f;
                ResultantVector.X = (float)Math.Sin((double)MathHelper.ToRadians(anglevalue));
                ResultantVector.Y = -(float)Math.Cos((double)MathHelper.ToRadians(anglevalue));
                // Speed runs from 5 to 14, with 4 more upward added after; an angle of 0 at speed
                // 5 gives (0, -9).
                ResultantVector *= (float)(this.GLOBAL_RANDOM.Next(10) + 5);
                ResultantVector += new Vector2(0f, -4f);
                this.Particle.Add(50, 10, this.PlayerData.Coords + new Vector2(0f, 32f), new Vector2(0f, 0.5f), ResultantVector, 0.79f, 0, 30);
            }
        }

        /// <summary>
        /// Spawns a 16 by 16 grid of 256 particles, 4 units apart, for the peep graphic given.
        /// </summary>
        private void Create_Shatter(Vector2 CoordsREF, int WhichPeepGFX)
        {
            int type_of_image = 2000;
            // This always gives 2000 + WhichPeepGFX, since a value of 0 also yields 2000.
            if (WhichPeepGFX != 0) type_of_image = 2000 + WhichPeepGFX;

            System.Random random = new System.Random();
            Vector2 spawnCoords = default(Vector2);
            Vector2 DeltaCoords = default(Vector2);
            Vector2 velCoords = default(Vector2);

            // Rows run from bottom to top. X offsets span -32 to 28 and Y offsets -64 to -4, so
            // the grid is centred across CoordsREF and sits just above it.
            for (int Y_Cnt = 15; Y_Cnt >= 0; Y_Cnt--)
            {
                for (int X_Cnt = 0; X_Cnt <= 15; X_Cnt++)
                {
                    spawnCoords = CoordsREF;
                    spawnCoords.X = spawnCoords.X + (float)(X_Cnt * 4 - 32);
                    spawnCoords.Y = spawnCoords.Y + (float)(Y_Cnt * 4 - 64);
                    DeltaCoords = new Vector2(0f, 0.34f);
                    // Horizontal speed runs from -1.25 to 1.24875 and vertical speed from -7 to
                    // about -4.5, so every piece starts moving upward; the delta is (0, 0.34).
                    velCoords.X = (float)(random.Next(2000) - 1000) / 1000f * 1.25f;
                    velCoords.Y = (float)(random.Next(2000) - 1000) / 1000f * 1.25f - 5.75f;
                    // Y_Cnt*16+X_Cnt numbers the cells 0 to 255 row by row; row 2, column 3 gives
                    // 35.
                    this.Particle.Add(type_of_image, Y_Cnt * 16 + X_Cnt, spawnCoords, DeltaCoords, velCoords, 1.05f, 0, 100);
                }
            }
        }

        /// <summary>
        /// Tests the player's position against a box given by its centre and size, with both edges
        /// inclusive. An object at (100, 100) of size (64, 64) spans 68 to 132 on both axes, so a
        /// player at (132, 68) counts as a hit.
        /// </summary>
        private bool Check_Collision_With_Player(Vector2 Object_Coords, Vector2 Object_XY_Size)
        {
            Object_Coords -= new Vector2(Object_XY_Size.X / 2f, Object_XY_Size.Y / 2f);
            bool result = false;
            Vector2 Player_Coords = this.PlayerData.Coords;
            if (Player_Coords.X >= Object_Coords.X & Player_Coords.X <= Object_Coords.X + Object_XY_Size.X)
            {
                if (Player_Coords.Y >= Object_Coords.Y & Player_Coords.Y <= Object_Coords.Y + Object_XY_Size.Y)
                {
                    result = true;
                }
            }
            return result;
        }

        private void Create_Player_Hit_FX(int HitCounter)
        {
            System.Random random = new System.Random();
            // Runs HitCounter + 1 times: 0 gives one particle and any negative value gives none.
            for (int i = 0; i <= HitCounter; i++)
            {
                // Each particle starts 10 units right of the player with a Y offset from -19 to 40
                // (40 - Next(60)). Velocity X runs from -5 to 4.9 and Y from -6 to -13, and the
                // last argument from 44 to 61.
                this.Particle.Add(5, 1, this.PlayerData.Coords + new Vector2(10f, (float)(40 - random.Next(60))), new Vector2(0f, 0f), new Vector2((float)(random.Next(100) - 50) / 10f, (float)(-(6 + random.Next(8)))), 0.9195f, 0, random.Next(18) + 44);
            }
        }

        /// <summary>
        /// Marks each active peep among the first 50 that lies strictly within 64 units of flame
        /// particle REF_FlameNumber. GettingHit is overwritten rather than added to, so several
        /// calls in a row leave only the last damage value.
        /// </summary>
        private void Check_Flames_On_Baddies(int REF_FlameNumber, int HitDamage)
        {
            Vector2 FlameCoords = this.Particle.Data[REF_FlameNumber].Coords;
            Vector2 DeltaCoords = default(Vector2);
            for (int i = 0; i < 50; i++)
            {
                if (this.PeepsData.Data[i].IsActive)
                {
                    DeltaCoords = this.PeepsData.Data[i].Coords - FlameCoords;
                    if (DeltaCoords.Length() < 64f)
                    {
                        this.PeepsData.Data[i].GettingHit = HitDamage;
                    }
                }
            }
        }

        /// <summary>
        /// Fills every Weather slot with rain scattered over a 1280×720 area offset by the map's
        /// current coordinates. Each drop gets a random CountUp from 0 to 3599, and CountDown is
        /// set to -1.
        /// </summary>
        private void Init_Weather_Rain()
        {
            Vector2 spawnvalue = default(Vector2);
            System.Random _random = new System.Random();
            for (int i = 0; i < this.Weather.MAX_AMOUNT; i++)
            {
                this.Weather.Data[i].IsActive = true;
                this.Weather.Data[i].Type = 1000;
                this.Weather.Data[i].Image = 10;
                spawnvalue.X = (float)_random.Next(1280);
                spawnvalue.Y = (float)_random.Next(720);
                spawnvalue += new Vector2((float)this.MapData.Map_X_Coord, (float)this.MapData.Map_Y_Coord);
                this.Weather.Data[i].Coords = spawnvalue;
                this.Weather.Data[i].CountUp = _random.Next(3600);
                this.Weather.Data[i].CountDown = -1;
                // Rain drifts sideways from -1 to 0.99 and falls at 5 to 19.
                this.Weather.Data[i].Velocity = new Vector2((float)(_random.Next(200) - 100) / 100f, (float)(_random.Next(15) + 5));
                this.Weather.Data[i].InertiaFactor = 1f;
            }
        }

        private void Init_Weather_Snow()
        {
            Vector2 spawnvalue = default(Vector2);
            System.Random _random = new System.Random();
            for (int i = 0; i < this.Weather.MAX_AMOUNT; i++)
            {
                this.Weather.Data[i].IsActive = true;
                this.Weather.Data[i].Type = 1000;
                // Snow uses image 1 and falls at a fixed 2.5 with no sideways drift.
                this.Weather.Data[i].Image = 1;
                spawnvalue.X = (float)_random.Next(1280);
                spawnvalue.Y = (float)_random.Next(720);
                spawnvalue += new Vector2((float)this.MapData.Map_X_Coord, (float)this.MapData.Map_Y_Coord);
                this.Weather.Data[i].Coords = spawnvalue;
                this.Weather.Data[i].CountUp = _random.Next(3600);
                this.Weather.Data[i].CountDown = -1;
                this.Weather.Data[i].Velocity = new Vector2(0f, 2.5f);
                this.Weather.Data[i].InertiaFactor = 1f;
            }
        }

        private void Init_Weather_Hail()
        {
            Vector2 spawnvalue = default(Vector2);
            System.Random _random = new System.Random();
            for (int i = 0; i < this.Weather.MAX_AMOUNT; i++)
            {
                spawnvalue.X = (float)_random.Next(1280);
                spawnvalue.Y = -20f;
                spawnvalue += new Vector2((float)this.MapData.Map_X_Coord, (float)this.MapData.Map_Y_Coord);
                this.Init_Weather_Hail_OneDrop(i, spawnvalue, new Vector2(-1.25f, (float)(_random.Next(8) + 6)));
            }
        }

        /// <summary>
        /// Sets up a single hail slot. CountUp is derived from the spawn point, so (100, -20) gives
        /// 100 × -20 × 1237 = -2,474,000.
        /// </summary>
        private void Init_Weather_Hail_OneDrop(int c, Vector2 scrXY, Vector2 Velocity)
        {
            this.Weather.Data[c].IsActive = true;
            this.Weather.Data[c].Type = 1000;
            this.Weather.Data[c].Image = 20;
            this.Weather.Data[c].Coords = scrXY;
            this.Weather.Data[c].CountUp = (int)(scrXY.X * scrXY.Y * 1237f);
            this.Weather.Data[c].CountDown = -1;
            this.Weather.Data[c].Velocity = Velocity;
            this.Weather.Data[c].InertiaFactor = 1f;
        }

        private void Init_Weather_Dust()
        {
            Vector2 spawnvalue = default(Vector2);
            System.Random _random = new System.Random();
            for (int i = 0; i < this.Weather.MAX_AMOUNT; i++)
            {
                this.Weather.Data[i].IsActive = true;
                this.Weather.Data[i].Type = 1000;
                this.Weather.Data[i].Image = 30;
                spawnvalue.X = (float)_random.Next(1280);
                spawnvalue.Y = (float)_random.Next(720);
                spawnvalue += new Vector2((float)this.MapData.Map_X_Coord, (float)this.MapData.Map_Y_Coord);
                this.Weather.Data[i].Coords = spawnvalue;
                this.Weather.Data[i].CountUp = _random.Next(3600);
                this.Weather.Data[i].CountDown = -1;
                // Dust blows right at 5 and falls at 1.5, with an inertia factor of 0.85 where the
                // other weather types use 1.
                this.Weather.Data[i].Velocity = new Vector2(5f, 1.5f);
                this.Weather.Data[i].InertiaFactor = 0.85f;
            }
        }

        /// <summary>
        /// Weather type 0 is rain, 1 is snow and 2 is dust; any other value leaves the Weather pool
        /// as it was.
        /// </summary>
        private void Init_Weather()
        {
            if (this.GameData.Game_Weather_Type == 0) { this.Init_Weather_Rain(); }
            if (this.GameData.Game_Weather_Type == 1) { this.Init_Weather_Snow(); }
            if (this.GameData.Game_Weather_Type == 2) { this.Init_Weather_Dust(); }
        }

        /// <summary>
        /// Asks the player to choose a storage device when none is held yet. The Guide cannot open
        /// while it is already showing, so nothing happens until a call finds it closed. Any
        /// exception is discarded, which leaves StorageDevice_AOS null, so a later call tries
        /// again.
        /// </summary>
        private void STORAGE_Get_StorageDevice()
        {
            if (this.StorageDevice_AOS == null)
            {
                try
                {
                    if (!Guide.IsVisible)
                    {
                        this.StorageDevice_AOS = null;
                        this.stateobj = "Choose a storage device!";
                        Guide.BeginShowStorageDeviceSelector(this.STORAGE_Get_StorageDevice_Async, this.stateobj);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Completes the selector. A cancelled choice returns null; only a connected device moves
        /// GameState_Current to 10, and otherwise the state is left as it was.
        /// </summary>
        private void STORAGE_Get_StorageDevice_Async(IAsyncResult result)
        {
            this.StorageDevice_AOS = Guide.EndShowStorageDeviceSelector(result);
            if (this.StorageDevice_AOS != null && this.StorageDevice_AOS.IsConnected)
            {
                this.GameData.GameState_Current = 10;
            }
        }

        /// <summary>
        /// Names the four bloom stages that showBuffer can select for display.
        /// </summary>
        public enum IntermediateBuffer
        {
            PreBloom = 0,
            BlurredHorizontally = 1,
            BlurredBothWays = 2,
            FinalResult = 3
        }

        /// <summary>
        /// An immutable set of bloom parameters; each field is set once, in the constructor.
        /// </summary>
        public class BloomSettings
        {
            public readonly string Name;
            public readonly float BloomThreshold;
            public readonly float BlurAmount;
            public readonly float BloomIntensity;
            public readonly float BaseIntensity;
            public readonly float BloomSaturation;
            public readonly float BaseSaturation;

            public BloomSettings(string name, float bloomThreshold, float blurAmount, float bloomIntensity, float baseIntensity, float bloomSaturation, float baseSaturation)
            {
                this.Name = name;
                this.BloomThreshold = bloomThreshold;
                this.BlurAmount = blurAmount;
                this.BloomIntensity = bloomIntensity;
                this.BaseIntensity = baseIntensity;
                this.BloomSaturation = bloomSaturation;
                this.BaseSaturation = baseSaturation;
            }

            /// <summary>
            /// Six presets indexed 0 to 5; the settings field takes the last one, Subtle.
            /// </summary>
            public static BloomSettings[] PresetSettings = new BloomSettings[]
            {
                new BloomSettings("Default",  0.25f, 3f, 1.1f,  1f, 1f, 1f),
                new BloomSettings("Soft",     0f,    3f, 1f,   1f, 1f, 1f),
                new BloomSettings("Desaturated", 0.5f, 8f, 2f, 1f, 0f, 1f),
                new BloomSettings("Saturated",0.25f, 4f, 2f,   1f, 2f, 0f),
                new BloomSettings("Blurry",   0f,    2f, 1f, 0.1f, 1f, 1f),
                new BloomSettings("Subtle",   0.65f, 2f, 1f,  1f, 1f, 1f)
            };
        }
    }
}
