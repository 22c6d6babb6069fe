/*
 * Per-frame update logic for the game's screens and the storage it uses. Ambient loops and music
 * are picked from the level number. Weather particles are wrapped around the visible screen. Each
 * menu-style state advances the weather and then reads input, with edge detection that compares
 * the previous and current keyboard and gamepad snapshots kept in shared fields. Level start reads
 * packed map items to place the player and to choose the texture set and weather type, then saves
 * the game. Save files and the high score table are written as XML into an "AoS" storage
 * container.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;

namespace AoS
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Each of the three loops is handled on its own: it starts only when its condition holds
        /// and it is not already playing, and it stops at once when the condition fails. Calling
        /// this every frame therefore never restarts a running loop. For example, on level 10 the
        /// wind loop plays and the rain loop is stopped; on level 14 the rain loop plays and the
        /// wind loop stops.
        /// </summary>
        private void Update_Ambient_Sounds() {  
            if (PlayerData.Is_Under_Water == true)
            {
                if (Ambient_UnderWater.IsPlaying == false)
                {
                    // XNA cues can only be played once, so a new cue instance is fetched from the
                    // bank each time the loop has to start again.
                    Ambient_UnderWater = SoundBank_Ambience.GetCue("Under Water");
                    Ambient_UnderWater.Play();
                }
            }
            else
            {
                if (Ambient_UnderWater.IsPlaying == true)
                {
                    Ambient_UnderWater.Stop(AudioStopOptions.Immediate);
                }
            }

            // Wind covers level 6 and levels 9 through 12 inclusive.
            if ((PlayerData.Level >= 9 && PlayerData.Level <= 12) || PlayerData.Level == 6)
            {
                if (Ambient_Wind.IsPlaying == false)
                {
                    Ambient_Wind = SoundBank_Ambience.GetCue("Desert Wind");
                    Ambient_Wind.Play();
                }
            }
            else
            {
                if (Ambient_Wind.IsPlaying == true)
                {
                    Ambient_Wind.Stop(AudioStopOptions.Immediate);
                }
            }

            // Every level from 13 upward gets the rain loop, including levels past 16 if they are
            // ever reached.
            if (PlayerData.Level >= 13)
            {
                if (Ambient_Rain.IsPlaying == false)
                {
                    Ambient_Rain = SoundBank_Ambience.GetCue("Jungle Rain");
                    Ambient_Rain.Play();
                }
            }
            else
            {
                if (Ambient_Rain.IsPlaying == true)
                {
                    Ambient_Rain.Stop(AudioStopOptions.Immediate);
                }
            }
        }

        /// <summary>
        /// Rain particles only get wrapped here; their velocity is not changed. Each active
        /// particle moves into screen space by subtracting the map scroll offset. It is then
        /// wrapped inside a band from -20 to 740 vertically (period 760) and from -20 to 1300
        /// horizontally (period 1320), and moved back into world space. This keeps particles around
        /// the view as the map scrolls.
        /// </summary>
        private void Update_Weather_Rain() {

            for (int i = 0; i < Weather.MAX_AMOUNT; i++)
            {
                if (Weather.Data[i].IsActive == true)
                {
                    // The scroll offset is subtracted so the bounds below can be tested in fixed
                    // screen pixels, whatever the map position.
                    Weather.Data[i].Coords = Weather.Data[i].Coords - new Vector2(MapData.Map_X_Coord, MapData.Map_Y_Coord);

                    // A particle above the band reappears at the bottom, for example screen Y -25
                    // becomes 735.
                    if (Weather.Data[i].Coords.Y < -20.0f)
                    { Weather.Data[i].Coords += new Vector2(0.0f, 760.0f); }

                    // A particle below the band reappears at the top, for example screen Y 745
                    // becomes -15.
                    if (Weather.Data[i].Coords.Y > 740.0f)
                    { Weather.Data[i].Coords -= new Vector2(0.0f, 760.0f); }

                    // The horizontal wrap works the same way: screen X -25 becomes 1295, and 1305
                    // becomes -15.
                    if (Weather.Data[i].Coords.X < -20.0f)
                    { Weather.Data[i].Coords += new Vector2(1320.0f, 0.0f); }

                    if (Weather.Data[i].Coords.X > 1300.0f)
                    { Weather.Data[i].Coords -= new Vector2(1320.0f, 0.0f); }

                    // Adding the offset back keeps Coords in world space, the space every other
                    // weather routine here works in.
                    Weather.Data[i].Coords = Weather.Data[i].Coords + new Vector2(MapData.Map_X_Coord, MapData.Map_Y_Coord);
                }
            }
        }

        /// <summary>
        /// Snow sets each particle's velocity from its CountUp phase, then applies the same
        /// screen-space wrap as rain.
        /// </summary>
        private void Update_Weather_Snow() {

            for (int i = 0; i < Weather.MAX_AMOUNT; i++)
            {
                if (Weather.Data[i].IsActive == true)
                {
                    // The sideways sway is a sine of CountUp degrees with amplitude 1. For
                    // example, CountUp 90 gives X velocity 1.
                    Weather.Data[i].Velocity.X = (float)(Math.Sin(MathHelper.ToRadians(Weather.Data[i].CountUp)) * 1);
                    // The fall speed is 2·cos(CountUp/3 degrees) + 1.85, so it ranges from -0.15
                    // to 3.85. For CountUp 90 it is 2·cos 30° + 1.85 ≈ 3.58.
                    Weather.Data[i].Velocity.Y = (float)((Math.Cos(MathHelper.ToRadians(Weather.Data[i].CountUp / 3)) * 2)) + 1.85f;

                    Weather.Data[i].Coords = Weather.Data[i].Coords - new Vector2(MapData.Map_X_Coord, MapData.Map_Y_Coord);

                    if (Weather.Data[i].Coords.Y < -20.0f)
                    { Weather.Data[i].Coords += new Vector2(0.0f, 760.0f); }

                    if (Weather.Data[i].Coords.Y > 740.0f)
                    { Weather.Data[i].Coords -= new Vector2(0.0f, 760.0f); }

                    if (Weather.Data[i].Coords.X < -20.0f)
                    { Weather.Data[i].Coords += new Vector2(1320.0f, 0.0f); }

                    if (Weather.Data[i].Coords.X > 1300.0f)
                    { Weather.Data[i].Coords -= new Vector2(1320.0f, 0.0f); }

                    Weather.Data[i].Coords = Weather.Data[i].Coords + new Vector2(MapData.Map_X_Coord, MapData.Map_Y_Coord);
                }
            }
        }

        /// <summary>
        /// Hail keeps the position from before the wrap so it can step back after hitting a block.
        /// Gravity adds 1.25 to fall speed while it is below 10. On a hit, the drop returns to the
        /// saved position minus its velocity, keeps 20% of its sideways speed and reverses at half
        /// its fall speed. Once the vertical speed settles within ±1.5, the slot is re-seeded as a
        /// new drop at the top of the screen.
        /// </summary>
        private void Update_Weather_Hail() {
            Vector2 OldCoords = new Vector2();
            Vector2 CreateDropAt = new Vector2();
            Random GetRand = new Random();
            for (int i = 0; i < Weather.MAX_AMOUNT; i++)
            {
                if (Weather.Data[i].IsActive == true)
                {
                    // This must be captured before the wrap, so a bounce restores the unwrapped
                    // position.
                    OldCoords = Weather.Data[i].Coords;

                    Weather.Data[i].Coords = Weather.Data[i].Coords - new Vector2(MapData.Map_X_Coord, MapData.Map_Y_Coord);

                    if (Weather.Data[i].Coords.Y < -20.0f)
                    { Weather.Data[i].Coords += new Vector2(0.0f, 760.0f); }

                    if (Weather.Data[i].Coords.Y > 740.0f)
                    { Weather.Data[i].Coords -= new Vector2(0.0f, 760.0f); }

                    if (Weather.Data[i].Coords.X < -20.0f)
                    { Weather.Data[i].Coords += new Vector2(1320.0f, 0.0f); }

                    if (Weather.Data[i].Coords.X > 1300.0f)
                    { Weather.Data[i].Coords -= new Vector2(1320.0f, 0.0f); }

                    Weather.Data[i].Coords = Weather.Data[i].Coords + new Vector2(MapData.Map_X_Coord, MapData.Map_Y_Coord);

                    if (Weather.Data[i].Velocity.Y < 10)
                    { Weather.Data[i].Velocity.Y += 1.25f; }

                    // Any nonzero block value at the new position counts as solid.
                    if (MapData.GetBlock_Fo(Weather.Data[i].Coords) != 0)
                    {
                        Weather.Data[i].Coords = OldCoords;
                        Weather.Data[i].Coords = Weather.Data[i].Coords - Weather.Data[i].Velocity;

                        Weather.Data[i].Velocity.X = Weather.Data[i].Velocity.X * 0.2f;
                        // Example: a drop falling at 15 bounces to -7.5. Gravity then takes it to
                        // -6.25, -5, -3.75, -2.5 and -1.25, and at -1.25 it is re-seeded.
                        Weather.Data[i].Velocity.Y = Weather.Data[i].Velocity.Y * -0.5f;
                    }

                    if (Weather.Data[i].Velocity.Y >= -1.5f && Weather.Data[i].Velocity.Y <= 1.5f)
                    {
                        // The X position is random over 0 to 1279 and Y is 20 pixels above the
                        // screen; the map offset then turns this into world space.
                        CreateDropAt.X = GetRand.Next(1280);
                        CreateDropAt.Y = -20.0f;
                        CreateDropAt = CreateDropAt + new Vector2(MapData.Map_X_Coord, MapData.Map_Y_Coord);

                        // The new drop gets a sideways speed from 0 to 4 and a fall speed from 12
                        // to 21. A fall speed of 10 or more skips gravity until something slows
                        // it.
                        Init_Weather_Hail_OneDrop(i, CreateDropAt, new Vector2(GetRand.Next(5), GetRand.Next(10) + 12));
                    }
                }
            }
        }

        /// <summary>
        /// Dust adds to velocity each frame instead of replacing it. A sine sway of up to 0.4
        /// sideways, a cosine term of up to 0.3 vertically and a steady downward bias of 0.0995
        /// accumulate, so particles drift and slowly sink. Speed is capped at 10, and then the
        /// usual screen wrap applies.
        /// </summary>
        private void Update_Weather_Dust() {

            for (int i = 0; i < Weather.MAX_AMOUNT; i++)
            {
                if (Weather.Data[i].IsActive == true)
                {
                    Weather.Data[i].Velocity.X += (float)Math.Sin(MathHelper.ToRadians(Weather.Data[i].CountUp)) * 0.4f;
                    Weather.Data[i].Velocity.Y += (float)((Math.Cos(MathHelper.ToRadians(Weather.Data[i].CountUp / 3)) * 0.3f)) + 0.0995f;

                    // The cap keeps the direction and rescales the length. For example, (8, 8) has
                    // length about 11.31 and becomes about (7.07, 7.07). The velocity cannot be
                    // zero here, so normalizing is well defined.
                    if (Weather.Data[i].Velocity.Length() > 10)
                    {
                        Weather.Data[i].Velocity = (Vector2.Normalize(Weather.Data[i].Velocity)) * 10;
                    }

                    Weather.Data[i].Coords = Weather.Data[i].Coords - new Vector2(MapData.Map_X_Coord, MapData.Map_Y_Coord);

                    if (Weather.Data[i].Coords.Y < -20.0f)
                    { Weather.Data[i].Coords += new Vector2(0.0f, 760.0f); }

                    if (Weather.Data[i].Coords.Y > 740.0f)
                    { Weather.Data[i].Coords -= new Vector2(0.0f, 760.0f); }

                    if (Weather.Data[i].Coords.X < -20.0f)
                    { Weather.Data[i].Coords += new Vector2(1320.0f, 0.0f); }

                    if (Weather.Data[i].Coords.X > 1300.0f)
                    { Weather.Data[i].Coords -= new Vector2(1320.0f, 0.0f); }

                    Weather.Data[i].Coords = Weather.Data[i].Coords + new Vector2(MapData.Map_X_Coord, MapData.Map_Y_Coord);
                }
            }
        }

        void My_String_Remove(string Text, int StartIndex)
        {
            for (int i = StartIndex; i < Text.Length; i++)
            {
            }
        }

        /// <summary>
        /// When no particles are active, the set is re-initialized first. The menus and level start
        /// set TotalActive to 0 to force this when they change the weather type. Types 0, 1 and 2
        /// pick rain, snow and dust movement before Weather.Update runs.
        /// </summary>
        private void Update_Weather() {
            if (Weather.TotalActive <= 0) Init_Weather();

            if (GameData.Game_Weather_Type == 0) Update_Weather_Rain();
            if (GameData.Game_Weather_Type == 1) Update_Weather_Snow();
            if (GameData.Game_Weather_Type == 2) Update_Weather_Dust();

            Weather.Update(0);
        }

        /// <summary>
        /// The menu, quit-confirm and pause-confirm handlers keep the weather moving behind the
        /// screen and then read that screen's input.
        /// </summary>
        private void Update_MENU() {
            Update_Weather();
            Update_Menu_Keys();
        }

        private void Update_MENU_STARTGAME() {
            Update_Weather();
            Update_Menu_STARTGAME_Keys();
        }

        private void Update_MENU_QUITGAME_YN() {
            Update_Weather();
            Update_Menu_QUITGAME_YN_Keys();
        }

        private void Update_PAUSED_QUITGAME_YN() {
            Update_Weather();
            Update_PAUSED_QUITGAME_YN_Keys();
        }

        /// <summary>
        /// WaitBeforeNextScreen counts down one per call. The level starts on a fresh Space press,
        /// a fresh A press, or when the count reaches zero.
        /// </summary>
        private void Update_INIT_LEVEL_Keys() {
            GameData.WaitBeforeNextScreen--;
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            PlayerData.GamePad_Previous = PlayerData.GamePad_Current;
            PlayerData.GamePad_Current = GamePad.GetState(PlayerData.PlayerIndex);

            // && binds tighter than ||, so each key or button test is a pressed-now,
            // released-before pair. Holding the button down does not start the level again.
            if (Keys_Current.IsKeyDown(Keys.Space) && Keys_Previous.IsKeyUp(Keys.Space) || PlayerData.GamePad_Previous.Buttons.A == ButtonState.Released && PlayerData.GamePad_Current.Buttons.A == ButtonState.Pressed || GameData.WaitBeforeNextScreen <= 0)
            {
                // The timer is re-armed for the next screen. Re-reading the keyboard into both
                // snapshots means a Space still held is not seen as a new press in the next state.
                GameData.WaitBeforeNextScreen = 180;
                Keys_Current = Keyboard.GetState();
                Keys_Previous = Keys_Current;

                PlayerData.OnTheGround = false;
                PlayerData.GamePad_Previous = PlayerData.GamePad_Current;

                // Peeps, particles and characters are cleared before loading, so nothing carries
                // over from the previous level.
                PeepsData.Reset();
                Particle.Reset();
                Characters.Reset();

                // Levels wrap after 16, so finishing level 16 leads back to level 1.
                if (PlayerData.Level > 16) PlayerData.Level = 1;

                MapData.Load_LevelData("Level_" + PlayerData.Level);
                MapData.Load_BlockData("BlockData_" + PlayerData.Level);
                // The coin and gem count runs only after both the level data and the block data
                // are loaded.
                MapData.CoinGem_Counter();

                // The start tile is packed into the upper 32 bits of Item[0,0]: bits 16–23 hold X
                // and bits 8–15 hold Y. For example, an upper word of 0x00030500 gives tile (3,
                // 5). Multiplying by 64 pixels puts the player at (192, 320).
                int TileCoord_x = (int)(((MapData.Item[0, 0] >> 32) & 0x00FF0000) >> 16);
                int TileCoord_y = (int)(((MapData.Item[0, 0] >> 32) & 0x0000FF00) >> 8);
                PlayerData.Coords = new Vector2(TileCoord_x, TileCoord_y) * 64;
                // The restore point starts at the spawn position.
                PlayerData.Coords_RESTORE_POINT = PlayerData.Coords;

                Characters.Add(2, 0, PlayerData.Coords, new Vector2(0.0f, 0.0f), new Vector2(0.0f, 0.0f), 1.0f, 0, -1);
                PlayerData.InvincibleCountDown = 180;

                PeepsData.Current_Number_Of_BossesKILLED = 0;

                // Item[1,0] uses the same packing, but here X selects the texture set and Y the
                // weather type.
                TileCoord_x = (int)(((MapData.Item[1, 0] >> 32) & 0x00FF0000) >> 16);
                TileCoord_y = (int)(((MapData.Item[1, 0] >> 32) & 0x0000FF00) >> 8);

                // The texture set is 10 plus X, clamped to 10–13. X = 2 gives 12, and X = 7 would
                // give 17, which is clamped to 13.
                GameData.Game_Texture_Set = 10 + TileCoord_x;
                if (GameData.Game_Texture_Set < 10) GameData.Game_Texture_Set = 10;
                if (GameData.Game_Texture_Set > 13) GameData.Game_Texture_Set = 13;

                GameData.Game_Weather_Type = TileCoord_y;

                // Setting this to zero makes the next Update_Weather re-initialize particles for
                // the new weather type.
                Weather.TotalActive = 0;

                Reset_WAIT_Input();
                GameData.GameState_Current = 52;

                // The save is written after the level, spawn point and state have been set up, so
                // PlayerData is saved as it stands at the start of the level.
                DoSaveGame(StorageDevice_AOS);
                Set_Music();
            }
        }

        /// <summary>
        /// The title cue replaces the current track even when music is off, so Music_Track always
        /// refers to a cue.
        /// </summary>
        private void Set_Music_ToMenu() {
            Music_Track.Stop(AudioStopOptions.Immediate);
            Music_Track = SoundBank_Music.GetCue("Title");
            if (GameData.Menu_MusicOn) {
                Music_Track.Play();
            }
        }

        /// <summary>
        /// Grass is the default. Every level divisible by 4 uses the boss track. Otherwise the
        /// later checks override the earlier ones, so ranges set the zone and exact matches pick
        /// its second track. For example, level 7 gets Ice, level 14 gets Jungle 2, and level 3
        /// keeps Grass.
        /// </summary>
        private void Set_Music() {
            Music_Track.Stop(AudioStopOptions.Immediate);
            Music_Track = SoundBank_Music.GetCue("Grass");

            if ((PlayerData.Level % 4) == 0)
            {
                Music_Track = SoundBank_Music.GetCue("Boss");
            }
            else
            {
                if (PlayerData.Level == 2) { Music_Track = SoundBank_Music.GetCue("Grass 2"); }
                if (PlayerData.Level >= 5) { Music_Track = SoundBank_Music.GetCue("Ice"); }
                if (PlayerData.Level == 6) { Music_Track = SoundBank_Music.GetCue("Ice 2"); }
                if (PlayerData.Level >= 9) { Music_Track = SoundBank_Music.GetCue("Desert"); }
                if (PlayerData.Level == 10) { Music_Track = SoundBank_Music.GetCue("Desert 2"); }
                if (PlayerData.Level >= 13) { Music_Track = SoundBank_Music.GetCue("Jungle"); }
                if (PlayerData.Level == 14) { Music_Track = SoundBank_Music.GetCue("Jungle 2"); }
            }

            if (GameData.Menu_MusicOn) {
                Music_Track.Play();
            }
        }

        /// <summary>
        /// When Update_WAIT_Input returns true, input handling is skipped for this frame, but the
        /// weather still advances.
        /// </summary>
        private void Update_INIT_LEVEL() {
            Update_Weather();
            if (Update_WAIT_Input()) return;
            Update_INIT_LEVEL_Keys();
        }

        /// <summary>
        /// EDITOR_MODE 0 runs the game update; any other value runs the editor. Both receive
        /// GLOBAL_GAMETIME.
        /// </summary>
        private void Update_PLAYING() {
            if (GameData.EDITOR_MODE == 0)
            {
                Update_Game(GLOBAL_GAMETIME);
            }
            else
            {
                Update_Editor(GLOBAL_GAMETIME);
            }
        }

        private void Update_PAUSED() {
            Update_Weather();
            if (Update_WAIT_Input()) return;
            Update_Paused_Keys();
        }

        private void Update_NEXTLEVEL() {
            Update_Weather();
            Update_NextLevel_Keys();
        }

        private void Update_STATSCREEN() {
            Update_Weather();
            Update_StatScreen_Keys();
        }

        private void Update_LOSTLIFE() {
            Update_Weather();
            Update_LostLife_Keys();
        }

        /// <summary>
        /// The end-game and game-complete screens read input only and do not advance the weather.
        /// </summary>
        private void Update_ENDGAME() {
            Update_EndGame_Keys();
        }

        private void Update_GAMECOMPLETE() {
            Update_GameComplete_Keys();
        }

        private void Update_EDITORMODE() {

        }

        private void Update_CREDITS() {
            Update_Weather();
            Update_CreditsANDcontrols_Keys();
        }

        private void Update_CONTROLS() {
            Update_Weather();
            Update_CreditsANDcontrols_Keys();
        }

        private void Update_CONTROLS_Paused() {
            Update_Weather();
            Update_Controls_Keys_Paused();
        }

        private void Update_HIGHSCORE() {
            Update_Weather();
            Update_CreditsANDcontrols_Keys();
        }

        private void Update_QUITTODESKTOP() {
            Exit();
        }

        /// <summary>
        /// Cursor movement is edge triggered for keys and the D-pad. For the left stick, a move
        /// counts only when Y crosses zero, so holding the stick moves the cursor once. The cursor
        /// wraps between options 1 and 6, and Space or A acts on the selected option.
        /// </summary>
        private void Update_Menu_Keys() {
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            PlayerData.GamePad_Previous = PlayerData.GamePad_Current;
            PlayerData.GamePad_Current = GamePad.GetState(PlayerData.PlayerIndex);

            if (Keys_Current.IsKeyDown(Keys.Up) && Keys_Previous.IsKeyUp(Keys.Up) || PlayerData.GamePad_Current.DPad.Up == ButtonState.Pressed && PlayerData.GamePad_Previous.DPad.Up == ButtonState.Released || PlayerData.GamePad_Current.ThumbSticks.Left.Y > 0.0f && PlayerData.GamePad_Previous.ThumbSticks.Left.Y <= 0.0f)
            {
                GameData.Menu_Option--;
                if (GameData.Menu_Option < 1)
                {
                    GameData.Menu_Option = 6;
                }
                SoundBank_Menu.PlayCue("Menu Cursor Hi");
            }

            
            if (Keys_Current.IsKeyDown(Keys.Down) && Keys_Previous.IsKeyUp(Keys.Down) || PlayerData.GamePad_Current.DPad.Down == ButtonState.Pressed && PlayerData.GamePad_Previous.DPad.Down == ButtonState.Released || PlayerData.GamePad_Current.ThumbSticks.Left.Y < 0.0f && PlayerData.GamePad_Previous.ThumbSticks.Left.Y >= 0.0f)
            {
                GameData.Menu_Option++;
                if (GameData.Menu_Option > 6)
                {
                    GameData.Menu_Option = 1;
                }
                SoundBank_Menu.PlayCue("Menu Cursor Low");
            }

            if (Keys_Current.IsKeyDown(Keys.Space) && Keys_Previous.IsKeyUp(Keys.Space) || PlayerData.GamePad_Current.Buttons.A == ButtonState.Pressed && PlayerData.GamePad_Previous.Buttons.A == ButtonState.Released)
            {
                switch (GameData.Menu_Option)
                {
                    case 1:
                        Reset_WAIT_Input();
                        GameData.GameState_Current = 20;
                        SoundBank_Menu.PlayCue("Menu Select");
                        GameData.Menu_Option = 1;
                        // If a save exists, the next menu opens with option 2 (continue) selected
                        // instead of option 1.
                        if (DoCheckForLoadGameData(StorageDevice_AOS))
                        {
                            GameData.Menu_Option = 2;
                        }
                        break;
                    case 2:
                        SoundBank_Menu.PlayCue("Menu Select");
                        GameData.GameState_Current = 12;
                        GameData.Menu_Option = 1;
                        Weather.TotalActive = 0;
                        // Options 2, 4 and 5 clear the weather and switch to type 1 (snow), so the
                        // next screen rebuilds it.
                        GameData.Game_Weather_Type = 1;
                        break;
                    case 3:
                        // Music on fetches a new title cue, since a stopped cue cannot be played
                        // again. Music off only stops the track.
                        GameData.Menu_MusicOn = !GameData.Menu_MusicOn;
                        if (GameData.Menu_MusicOn == true)
                        {
                            SoundBank_Menu.PlayCue("Menu Select");
                            Music_Track.Stop(AudioStopOptions.Immediate);
                            Music_Track = SoundBank_Music.GetCue("Title");
                            Music_Track.Play();
                        }
                        else
                        {
                            SoundBank_Menu.PlayCue("Menu Exit");
                            Music_Track.Stop(AudioStopOptions.Immediate);
                        }
                        break;
                    case 4:
                        SoundBank_Menu.PlayCue("Menu Select");
                        GameData.GameState_Current = 14;
                        GameData.Menu_Option = 1;
                        Weather.TotalActive = 0;
                        GameData.Game_Weather_Type = 1;
                        break;
                    case 5:
                        SoundBank_Menu.PlayCue("Menu Select");
                        GameData.GameState_Current = 30;
                        GameData.Menu_Option = 1;
                        Weather.TotalActive = 0;
                        GameData.Game_Weather_Type = 1;
                        DoLoadHighScores(StorageDevice_AOS);
                        break;
                    case 6:
                        SoundBank_Menu.PlayCue("Menu Select");
                        GameData.Menu_Option = 1;
                        MessageMode.Init(640, 360, true, false, "Quit Game?", "Yes", "No", "Select Yes To Exit Game!");
                        // The confirm box moves to state 999 on Yes and returns to the current
                        // state on No.
                        MessageMode.New_GameState_If_True = 999;
                        MessageMode.Old_GameState_If_False = GameData.GameState_Current;
                        break;
                }
            }
        }

        /// <summary>
        /// This is a three-option menu that wraps around, with the same edge-triggered input as the
        /// main menu.
        /// </summary>
        private void Update_Menu_STARTGAME_Keys() {
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            PlayerData.GamePad_Previous = PlayerData.GamePad_Current;
            PlayerData.GamePad_Current = GamePad.GetState(PlayerData.PlayerIndex);

            if (Keys_Current.IsKeyDown(Keys.Up) && Keys_Previous.IsKeyUp(Keys.Up) || PlayerData.GamePad_Current.DPad.Up == ButtonState.Pressed && PlayerData.GamePad_Previous.DPad.Up == ButtonState.Released || PlayerData.GamePad_Current.ThumbSticks.Left.Y > 0.0f && PlayerData.GamePad_Previous.ThumbSticks.Left.Y <= 0.0f)
            {
                GameData.Menu_Option--;
                if (GameData.Menu_Option < 1)
                {
                    GameData.Menu_Option = 3;
                }
                SoundBank_Menu.PlayCue("Menu Cursor Hi");
            }
            if (Keys_Current.IsKeyDown(Keys.Down) && Keys_Previous.IsKeyUp(Keys.Down) || PlayerData.GamePad_Current.DPad.Down == ButtonState.Pressed && PlayerData.GamePad_Previous.DPad.Down == ButtonState.Released || PlayerData.GamePad_Current.ThumbSticks.Left.Y < 0.0f && PlayerData.GamePad_Previous.ThumbSticks.Left.Y >= 0.0f)
            {
                GameData.Menu_Option++;
                if (GameData.Menu_Option > 3)
                {
                    GameData.Menu_Option = 1;
                }
                SoundBank_Menu.PlayCue("Menu Cursor Low");
            }
            if (Keys_Current.IsKeyDown(Keys.Space) && Keys_Previous.IsKeyUp(Keys.Space) || PlayerData.GamePad_Current.Buttons.A == ButtonState.Pressed && PlayerData.GamePad_Previous.Buttons.A == ButtonState.Released)
            {
                switch (GameData.Menu_Option)
                {
                    case 1:
                        SoundBank_Menu.PlayCue("Menu Select");
                        // With no save present, a new game starts at once. Otherwise the player
                        // must confirm that the existing save will be overwritten.
                        if (!DoCheckForLoadGameData(StorageDevice_AOS))
                        {
                            GameData.GameState_Current = 50;
                            break;
                        }
                        else
                        {
                            MessageMode.Init(640, 360, true, false, "Start New Game?", "Yes", "No", "WARNING!!! Previous Save Will Be Lost!");
                            MessageMode.New_GameState_If_True = 50;
                            MessageMode.Old_GameState_If_False = GameData.GameState_Current;
                        }
                        break;
                    case 2:
                        // The continue prompt is offered only while the system guide is hidden.
                        if (!Guide.IsVisible)
                        {
                            MessageMode.Init(640, 360, true, false, "Continue Game?", "Yes", "No", "Continue Your Last Game!");
                            MessageMode.New_GameState_If_True = 51;
                            MessageMode.Old_GameState_If_False = GameData.GameState_Current;
                            SoundBank_Menu.PlayCue("Menu Select");
                        }
                        break;
                    case 3:
                        Reset_WAIT_Input();
                        GameData.GameState_Current = 10;
                        SoundBank_Menu.PlayCue("Menu Select");
                        break;
                }
            }
        }

        /// <summary>
        /// The tag defaults to "XBOX_Player" before any check, so every false return leaves that
        /// default in place. The result is true only for a gamer signed in to Live. A local-only
        /// gamer causes the sign-in pane to open, if the guide is not already showing. The tag
        /// becomes part of the save file name.
        /// </summary>
        private Boolean Get_Gamer_Tag() {
            PlayerData.Gamer_Tag = "XBOX_Player";

            SignedInGamer CurrentGamer = Gamer.SignedInGamers[PlayerData.PlayerIndex];

            if (CurrentGamer == null)
            {
                return false;
            }
            else
            {
                if (CurrentGamer.IsSignedInToLive)
                {
                    PlayerData.Gamer_Tag = CurrentGamer.Gamertag;

                    return true;
                }
                else
                {
                    if (!Guide.IsVisible)
                    {
                        Guide.ShowSignIn(1, false);
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Deleting the player's save is all that starting a new game needs here, and it always
        /// returns true.
        /// </summary>
        private Boolean Storage_NEW_GAME() {
            DoDelete(StorageDevice_AOS);
            return true;
        }

        /// <summary>
        /// Without a save this goes back to state 10 and returns false; otherwise it loads the save
        /// and returns true.
        /// </summary>
        private Boolean Storage_CONTINUE_GAME() {
            if (!DoCheckForLoadGameData(StorageDevice_AOS))
            {
                GameData.GameState_Current = 10;
                return false;
            }
            else
            {
                DoLoadGame(StorageDevice_AOS);
                return true;
            }
        }

        /// <summary>
        /// Saves are stored per gamer tag, so every player left with the default tag shares one
        /// file. A missing file is simply skipped.
        /// </summary>
        void DoDelete(StorageDevice device)
        {
            StorageContainer Container = device.OpenContainer("AoS");

            string FileName = Path.Combine(Container.Path, PlayerData.Gamer_Tag + "_savegame.sav");

            if (File.Exists(FileName)) File.Delete(FileName);

            Container.Dispose();
        }

        void DoDeleteHighscores(StorageDevice deviceHighScores)
        {
            StorageContainer Container = deviceHighScores.OpenContainer("AoS");

            string FileName = Path.Combine(Container.Path, "AoS_Highscores.sav");

            if (File.Exists(FileName)) File.Delete(FileName);

            Container.Dispose();
        }

        /// <summary>
        /// The save returns without doing anything when there is no device or the device is
        /// disconnected.
        /// </summary>
        void DoSaveGame(StorageDevice device)
        {
            if (device == null || device.IsConnected == false)
            {
                return;
            }

            // Deleting first matters because FileMode.OpenOrCreate does not truncate. Writing over
            // a longer old file would leave its trailing bytes after the new XML.
            DoDelete(device);

            StorageContainer Container = device.OpenContainer("AoS");

            string FileName = Path.Combine(Container.Path, PlayerData.Gamer_Tag + "_savegame.sav");

            FileStream MyFileStream = File.Open(FileName, FileMode.OpenOrCreate);

            XmlSerializer serializer = new XmlSerializer(typeof(Player));

            // The whole PlayerData object is written as XML with its Player type.
            serializer.Serialize(MyFileStream, PlayerData);

            MyFileStream.Close();
            Container.Dispose();
        }

        /// <summary>
        /// The scan runs from index 8 down to 0, and the last match wins, so MyPlace ends up as the
        /// highest-ranked slot whose score the new score equals or beats. This relies on the scores
        /// being stored highest first.
        /// </summary>
        void DoHighScore_UpdatePlace(string New_Gamer_Tag, int New_Score)
        {
            int MyPlace = -1;
            for (int i = 8; i >= 0; i--)
            {
                if (New_Score >= HighScoreChart.Score[i])
                {
                    MyPlace = i;
                }
            }

            // A score below all of slots 0–8 leaves the chart unchanged.
            if (MyPlace < 0)
            {
                return;
            }
            else
            {
                // Entries from MyPlace through 7 shift down one slot, and the old slot 8 entry is
                // dropped. For example, with [500, 400, 300, …], a new score of 400 takes slot 1
                // and the old 400 moves to slot 2. Only indices 0 through 8 are compared or
                // written.
                for (int i = 7; i >= MyPlace; i--)
                {
                    HighScoreChart.Name[i + 1] = HighScoreChart.Name[i];
                    HighScoreChart.Score[i + 1] = HighScoreChart.Score[i];
                }
                HighScoreChart.Name[MyPlace] = New_Gamer_Tag;
                HighScoreChart.Score[MyPlace] = New_Score;
                HighScoreChart.MostRecentlyAddedPlace = MyPlace;
            }
        }

        void DoSaveHighscores(StorageDevice ThisDevice)
        {
            // The chart in memory is updated before the device checks, so the score is ranked even
            // when nothing can be written.
            DoHighScore_UpdatePlace(PlayerData.Gamer_Tag, PlayerData.Score);

            if (ThisDevice == null)
            {
                return;
            }
            if (!ThisDevice.IsConnected)
            {
                return;
            }

            // Delete then write, as for the save game. Any exception is caught and discarded, so a
            // storage failure does not stop the game.
            try
            {
                DoDeleteHighscores(ThisDevice);

                StorageContainer Container = ThisDevice.OpenContainer("AoS");

                string FileName = Path.Combine(Container.Path, "AoS_Highscores.sav");

                FileStream MyFileStream = File.Open(FileName, FileMode.OpenOrCreate);

                XmlSerializer serializer = new XmlSerializer(typeof(HighScoresTable));

                serializer.Serialize(MyFileStream, HighScoreChart);

                MyFileStream.Close();
                Container.Dispose();
            }
            catch
            {
            }
        }
    }
}
