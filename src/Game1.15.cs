/*
 * Runs the player's per-frame input, physics and interaction for gameplay inside the partial Game1
 * class. Update_Game_Keys first snapshots keyboard and gamepad state, keeping the prior frame's
 * state for edge detection. It then handles global keys and runs the death sequence, and if
 * neither ends the frame it applies acceleration, gravity and jumping to PlayerData.Velocity,
 * moves PlayerData.Coords and resolves ground, ceiling and wall contact against MapData tiles. It
 * then picks animation frames and queues sprites through Characters.Add, handles pickups,
 * switches, spikes and the level exit, and finally drags the camera origin to keep the player in a
 * central zone. Update advances the audio engine and GLOBAL_COUNTER1, the frame counter behind all
 * the timed animation and hazard windows here, before calling Update_GameStateCheck.
 */
using System;
using System.Linq;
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
        /// Keys etc for GAME LEVELS...
        /// </summary>
        void Update_Game_Keys()
        {
            // While the Guide overlay is visible the game is forced into the paused state and the
            // frame ends before the input snapshots are taken, so the previous/current pair does
            // not advance.
            if (Guide.IsVisible == true)
            {
                GameData.GameState_Current = GC.GAMESTATE_PAUSED;
                return;
            }

            // Previous state must be copied before the new state is read; every "pressed this
            // frame" test compares the two, and reversing the order would make them equal so
            // edge-triggered actions would never fire.
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            PlayerData.GamePad_Previous = PlayerData.GamePad_Current;
            PlayerData.GamePad_Current = GamePad.GetState(PlayerData.PlayerIndex);

            //Keys...
            if (Keys_Current.IsKeyDown(Keys.End))
            {
                // The frame does not return here, so the rest of this update still runs after Exit
                // is requested.
                Exit();
            }
            //If we are currently in the death sequence - don't let other processes occur to break this...
            if (PlayerData.DeathSequenceCountDown > 0)
            {
                // During the death sequence nothing else runs, and the invincibility countdown is
                // set back to 180 on every frame the sequence lasts.
                Player_DeathSequence();

                PlayerData.InvincibleCountDown = 180;

                return;
            }

            //F12 - Change to full screen...
            if (Keys_Current.IsKeyDown(Keys.F12) == true)
            {
                // This is not edge-detected, so the full-screen settings are re-applied on every
                // frame F12 is held.
                graphics.PreferredBackBufferWidth = 1280;
                graphics.PreferredBackBufferHeight = 768;
                graphics.IsFullScreen = true;
                graphics.PreferMultiSampling = true;
                graphics.ApplyChanges();
            }

            //Start the built in editor mode...
            if (Keys_Current.IsKeyDown(Keys.F8) == true)
            {
                // Editor mode clears the character list and returns before any player movement
                // runs.
                GameData.GameState_Current = GC.GAMESTATE_PLAYING;

                GameData.EDITOR_MODE = 10;

                Characters.Reset();

                return;
            }

            //Enter the paused state...
            if (Keys_Current.IsKeyDown(Keys.P) & Keys_Previous.IsKeyUp(Keys.P) | PlayerData.GamePad_Previous.Buttons.Start == ButtonState.Released & PlayerData.GamePad_Current.Buttons.Start == ButtonState.Pressed | PlayerData.GamePad_Current.Buttons.BigButton == ButtonState.Pressed)
            {
                // Because & binds tighter than |, the test is a fresh P press, a fresh Start
                // press, or BigButton held. The frame does not return, so movement still runs once
                // this frame.
                GameData.GameState_Current = GC.GAMESTATE_PAUSED;
                Reset_WAIT_Input();
            }

            //Move the camera...
            float CAMERASpeed = 8;
            // Manual panning shifts the map origin by 8 pixels per frame for any stick deflection;
            // the camera tracker at the end of this method pulls it back if the player leaves the
            // central zone, so panning only moves within that zone.
            if (Keys_Current.IsKeyDown(Keys.D) | PlayerData.GamePad_Current.ThumbSticks.Right.X > 0)
                MapData.Map_X_Coord += (int)CAMERASpeed;
            if (Keys_Current.IsKeyDown(Keys.A) | PlayerData.GamePad_Current.ThumbSticks.Right.X < 0)
                MapData.Map_X_Coord -= (int)CAMERASpeed;
            if (Keys_Current.IsKeyDown(Keys.W) | PlayerData.GamePad_Current.ThumbSticks.Right.Y > 0)
                MapData.Map_Y_Coord -= (int)CAMERASpeed;
            if (Keys_Current.IsKeyDown(Keys.S) | PlayerData.GamePad_Current.ThumbSticks.Right.Y < 0)
                MapData.Map_Y_Coord += (int)CAMERASpeed;

            // Acceleration serves as both the horizontal input step and the gravity step per
            // frame; MaxY is both the jump speed and the fall-speed limit.
            float Acceleration = 0.5f;
            float MaxX = 4.25f;
            float MaxY = 8;
            long block_id_Below = 0;
            int Extra = 0;

            int counter1 = 0;
            int counter2 = 0;

            int Direction = 0;

            // When both directions are held, left wins because its test runs second.
            if (Keys_Current.IsKeyDown(Keys.Right) | PlayerData.GamePad_Current.ThumbSticks.Left.X > 0 | PlayerData.GamePad_Current.DPad.Right == ButtonState.Pressed)
                Direction = 1;
            if (Keys_Current.IsKeyDown(Keys.Left) | PlayerData.GamePad_Current.ThumbSticks.Left.X < 0 | PlayerData.GamePad_Current.DPad.Left == ButtonState.Pressed)
                Direction = -1;

            PlayerData.Velocity.X += Direction * Acceleration;

            // Probes the foreground 4 pixels below the feet; a nonzero id lets a jump start even
            // if the previous frame's ground check did not set OnTheGround.
            block_id_Below = MapData.GetBlock_Fo(PlayerData.Coords + (new Vector2(0, 4)));

            // By precedence this is (Up released and A released) or D-pad Up held. Zeroing
            // JumpCounter ends the held jump boost early, so a short tap gives a lower jump, and
            // it is also what allows the next jump to start.
            if (Keys_Current.IsKeyUp(Keys.Up) & PlayerData.GamePad_Current.Buttons.A == ButtonState.Released | PlayerData.GamePad_Current.DPad.Up == ButtonState.Pressed)
                PlayerData.JumpCounter = 0;

            // Edge-detected: key 2, X or the left shoulder spawns weapon 20 once per press.
            if (Keys_Current.IsKeyDown(Keys.D2) & Keys_Previous.IsKeyUp(Keys.D2) | PlayerData.GamePad_Current.Buttons.X == ButtonState.Pressed & PlayerData.GamePad_Previous.Buttons.X == ButtonState.Released | PlayerData.GamePad_Current.Buttons.LeftShoulder == ButtonState.Pressed & PlayerData.GamePad_Previous.Buttons.LeftShoulder == ButtonState.Released)
            {
                Player_Create_Weapon(20);
            }

            // Edge-detected: key 3, B or the right shoulder spawns weapon 30 once per press.
            if (Keys_Current.IsKeyDown(Keys.D3) & Keys_Previous.IsKeyUp(Keys.D3) | PlayerData.GamePad_Current.Buttons.B == ButtonState.Pressed & PlayerData.GamePad_Previous.Buttons.B == ButtonState.Released | PlayerData.GamePad_Current.Buttons.RightShoulder == ButtonState.Pressed & PlayerData.GamePad_Previous.Buttons.RightShoulder == ButtonState.Released)
            {
                Player_Create_Weapon(30);
            }

            if (Keys_Current.IsKeyDown(Keys.T) & Keys_Previous.IsKeyUp(Keys.T))
            {
                // T clears active weather and cycles the type 0, 1, 2 and back to 0.
                Weather.TotalActive = 0;

                GameData.Game_Weather_Type += 1;

                if (GameData.Game_Weather_Type > 2)
                    GameData.Game_Weather_Type = 0;
            }

            if (Keys_Current.IsKeyDown(Keys.E) & Keys_Previous.IsKeyUp(Keys.E))
            {
                // E only plays a menu cue.
                SoundBank_Menu.PlayCue("Stat Count complete");
            }

            if (Keys_Current.IsKeyDown(Keys.R) & Keys_Previous.IsKeyUp(Keys.R))
            {
                // R spawns a shatter effect with argument 3 at the player.
                Create_Shatter(PlayerData.Coords, 3);
            }

            if (Keys_Current.IsKeyDown(Keys.F) & Keys_Previous.IsKeyUp(Keys.F))
            {
                // F switches the current weapon to 15 without changing fuel.
                PlayerData.Weapon_Current = 15;
            }

            // Firing is held, not edge-detected: Space or either trigger past 0.3 fires every
            // frame. Weapon 10 fires type 10, and any other weapon fires type 15.
            if (Keys_Current.IsKeyDown(Keys.Space) | PlayerData.GamePad_Current.Triggers.Right > 0.3 | PlayerData.GamePad_Current.Triggers.Left > 0.3)
            {
                if (PlayerData.Weapon_Current == 10)
                {
                    Player_Create_Weapon(10);
                }
                else
                {
                    Player_Create_Weapon(15);
                }

                if (PlayerData.Amount_Fuel <= 0)
                {
                    // With no fuel left, the flamethrower update is called with false even while
                    // the fire input is held, the same call made when fire is not pressed.
                    Update_FlameThrower(false);
                }
            }
            else
            {
                Update_FlameThrower(false);
            }

            // A ground jump needs JumpCounter at zero (jump released since the last one), ground
            // under the feet, and jump held. The cue only plays if the player is not already
            // moving upward.
            if (PlayerData.JumpCounter <= 0 && (block_id_Below != 0L || PlayerData.OnTheGround == true) && (Keys_Current.IsKeyDown(Keys.Up) || PlayerData.GamePad_Current.Buttons.A == ButtonState.Pressed))
            {
                //Play a pleasant sound...
                if (PlayerData.Velocity.Y >= 0)
                {
                    SoundBank_Player.PlayCue("Jump");
                }

                PlayerData.JumpCounter = 9;

                PlayerData.Velocity.Y = -MaxY;

                PlayerData.JumpDoubleCounter = 0;
            }
            else
            {
                // For up to 9 frames after take-off, vertical speed is held at -8 while jump stays
                // down. After that gravity adds 0.5 per frame, so it takes 16 frames to go from -8
                // to a standstill.
                if (PlayerData.JumpCounter > 0)
                {
                    PlayerData.JumpCounter--;
                    PlayerData.Velocity.Y = -MaxY;
                }
                else
                    PlayerData.Velocity.Y += Acceleration;
            }

            // A double jump is allowed once per reset, needs a fresh A or Up press, JumpCounter at
            // 5 or less, and vertical speed between -10.4 and 3.85. It cannot fire on the take-off
            // frame because JumpCounter is then 9.
            if (PlayerData.JumpDoubleCounter == 0 && PlayerData.Velocity.Y > -10.4f && PlayerData.Velocity.Y < 3.85f && PlayerData.JumpCounter <= 5 && (PlayerData.GamePad_Current.Buttons.A == ButtonState.Pressed && PlayerData.GamePad_Previous.Buttons.A == ButtonState.Released || Keys_Current.IsKeyDown(Keys.Up) && Keys_Previous.IsKeyUp(Keys.Up)))
            {
                PlayerData.JumpCounter = 9;

                PlayerData.Velocity.Y = -MaxY;

                PlayerData.JumpDoubleCounter++;

                SoundBank_Player.PlayCue("Double Jump");
            }

            // Falling faster than 4.1 pixels per frame (MaxY/2 + 0.1) re-arms the double jump,
            // even without landing.
            if (PlayerData.Velocity.Y > MaxY / 2 + 0.1f)
            {
                PlayerData.JumpDoubleCounter = 0;
            }

            //Get the block above you and if it is water...
            long block_id_water = MapData.GetBlock_Ba(PlayerData.Coords + (new Vector2(0, -12)));
            // The background tile 12 pixels above the feet decides whether the player is in water
            // (ids 49 and 50).
            if (block_id_water == 50L || block_id_water == 49)
            {
                PlayerData.Is_Under_Water = true;

                // The filter rises by 0.5 per frame and falls by 0.05 per frame outside water, so
                // it fades in over two frames and out over about twenty.
                if ((float)Audio_engine.GetGlobalVariable("Water Filter") < 1)
                {
                    Audio_engine.SetGlobalVariable("Water Filter", (float)Audio_engine.GetGlobalVariable("Water Filter") + 0.5f);
                }

                // This damping comes after gravity, so sinking speed settles where v = 0.9(v +
                // 0.5), at 4.5 pixels per frame.
                PlayerData.Velocity *= 0.9f;

                // Just_Entered_Water makes the splash play once on entry and once on exit rather
                // than every frame.
                if (PlayerData.Just_Entered_Water == false)
                {
                    PlayerData.Just_Entered_Water = true;

                    SoundBank_Environment.PlayCue("Water Splash");

                    Create_Splash();
                }

                //Bubbles...
                Random R = new Random();
                // About 27% of frames spawn a bubble. Its offset is x -20 to 19 and y -94 to -55
                // from the player, it rises at 0.25 per frame, and its last argument is between 50
                // and 79.
                if (R.Next(1000) < 270)
                {
                    Vector2 R_Coords = new Vector2(R.Next(40) - 20, R.Next(40) - 30 - 64);

                    Particle.Add(400, 0, (PlayerData.Coords + R_Coords), new Vector2(0, -0.25f), new Vector2(0, 0),
                        1, 0, R.Next(30) + 50);
                }
            }
            else
            {
                PlayerData.Is_Under_Water = false;

                if ((float)Audio_engine.GetGlobalVariable("Water Filter") > 0)
                {
                    Audio_engine.SetGlobalVariable("Water Filter", (float)Audio_engine.GetGlobalVariable("Water Filter") - 0.05f);
                }

                if (PlayerData.Just_Entered_Water == true)
                {
                    SoundBank_Environment.PlayCue("Water Splash");

                    Create_Splash();
                }

                PlayerData.Just_Entered_Water = false;
            }

            //Make sure the sprite is in bounds...
            if (PlayerData.Velocity.X < -MaxX) PlayerData.Velocity.X = -MaxX;
            if (PlayerData.Velocity.X > MaxX) PlayerData.Velocity.X = MaxX;
            if (PlayerData.Velocity.Y < -MaxY) PlayerData.Velocity.Y = -MaxY;
            if (PlayerData.Velocity.Y > MaxY) PlayerData.Velocity.Y = MaxY;

            // The pre-move position is kept so the wall check below can put X back.
            PlayerData.Coords_Previous = PlayerData.Coords;

            PlayerData.Coords += PlayerData.Velocity;

            // OnTheGround is cleared before the move and rebuilt by the ground check; the jump
            // test reads the result on the next frame.
            PlayerData.OnTheGround = false;

            //Check for ground...
            for (counter1 = 1; counter1 <= 2; ++counter1)
            {
                block_id_Below = MapData.GetBlock_Fo(PlayerData.Coords + (new Vector2(0, 0)));
                if (block_id_Below != 0L)
                {
                    counter2 = (int)PlayerData.Coords.Y & 0x3f;
                    int counter3 = (int)PlayerData.Coords.X & 0x3f;
                    Extra = MapData.BlockData[block_id_Below, counter3];
                    if (counter2 >= Extra)
                    {
                        PlayerData.Coords.Y = PlayerData.Coords.Y - counter2;
                        PlayerData.Coords.Y = PlayerData.Coords.Y + (Extra - 1);
                        PlayerData.OnTheGround = true;
                    }
                }
            }

            // A solid block 34 pixels above the feet pushes the player down so the head sits on
            // the next tile boundary. Example: Y=150 gives (150-34)&63 = 52, and Y becomes 162,
            // putting the head at 128. The jump boost is cancelled, and upward speed flips and
            // grows: -8 becomes 10.
            block_id_Below = MapData.GetBlock_Fo(PlayerData.Coords + (new Vector2(0, -34)));
            if (block_id_Below != 0L)
            {
                counter2 = (int)(PlayerData.Coords.Y - 34) & 0x3f;
                int counter3 = (int)PlayerData.Coords.X & 0x3f;
                Extra = MapData.BlockData[block_id_Below, counter3];
                PlayerData.Coords.Y = PlayerData.Coords.Y - counter2;
                PlayerData.Coords.Y = PlayerData.Coords.Y + 64;
                PlayerData.JumpCounter = 0;

                SoundBank_Player.PlayCue("Hit Ceiling");

                if (PlayerData.Velocity.Y < 0)
                {
                    PlayerData.Velocity.Y *= -1.25f;
                }
            }

            //NEW11 - Used to make sure the player doesn't get stuck on corners...
            long tempID1 = MapData.GetBlock_Fo(PlayerData.Coords + new Vector2(-10, -10));
            long tempID2 = MapData.GetBlock_Fo(PlayerData.Coords + new Vector2(10, -10));

            //If the player is moving forward
            if (PlayerData.Velocity.X > 0)
            {
                if (tempID2 != 0L)
                {
                    PlayerData.Coords.X = PlayerData.Coords_Previous.X - 1;
                    
                    PlayerData.Velocity.X = 0.0001f;
                }
            }
            else
            {
                if (PlayerData.Velocity.X < 0)
                {
                    if (tempID1 != 0L)
                    {
                        PlayerData.Coords.X = PlayerData.Coords_Previous.X + 1;
                        
                        PlayerData.Velocity.X = -0.0001f;
                    }
                }
            }

            //Animate the sprite...
            int Animate = -1;
            // Animate selects the body frame and Direction_ID the upper sprite frame; both are
            // offset later by the water or hazard bank.
            int Direction_ID = 80;

            if (PlayerData.Velocity.X < -0.1025f | PlayerData.Velocity.X > 0.1025f)
            {
                // Moving faster than 0.1025 runs a 16-frame cycle advancing every 3 ticks, while
                // the upper sprite cycles 80 to 85 every 5 ticks.
                Animate = (GLOBAL_COUNTER1 / 3) % 16;
                Direction_ID = 80 + ((GLOBAL_COUNTER1 / 5) % 6);

                // With no direction held but still sliding on the ground, the skid frame 10 is
                // used. Above 0.5 speed it alternates 10 and 11 every 25 ticks and throws two dust
                // particles per frame against the motion.
                if (Direction == 0 && PlayerData.OnTheGround == true)
                {
                    Animate = 10;

                    if (PlayerData.Velocity.X < -0.5f | PlayerData.Velocity.X > 0.5f)
                    {
                        Animate += (GLOBAL_COUNTER1 / 25) % 2;

                        for (counter1 = 0; counter1 < 2; counter1++)
                        {
                            Particle.Add(50, 100, PlayerData.Coords + new Vector2(-PlayerData.Velocity.X / 1, -5) + (new Vector2(GLOBAL_RANDOM.Next(40) - 20, GLOBAL_RANDOM.Next(20) - 10)),
                                new Vector2(0, 0), new Vector2(PlayerData.Velocity.X * -0.5f, -0.22f), 0.975f, 0, 20);
                        }
                    }
                }

                if (PlayerData.OnTheGround == true && (PlayerData.Velocity.X < -1.99f | PlayerData.Velocity.X > 1.99f))
                {
                    // This is true on 4 consecutive frames out of every 20, and the cue is
                    // requested on each of them.
                    int Random1 = GLOBAL_COUNTER1 / 4 % 5;
                    if (Random1 == 0)
                    {
                        SoundBank_Player.PlayCue("Footsteps");
                    }
                }
            }

            if (Animate == -1)
            {
                // The idle cycle uses frames 35 to 47, advancing every 3 ticks.
                Animate = 35 + ((GLOBAL_COUNTER1 / 3) % 13);
                Direction_ID = 80;
            }

            if (PlayerData.Velocity.Y < 0 | PlayerData.JumpCounter > 0)
            {
                // Being tested last, rising or a held jump boost overrides both the run and idle
                // choices with frames 16 and 17.
                Animate = 16 + ((GLOBAL_COUNTER1 / 5) % 2);
                Direction_ID = 80;
            }

            // Extra is reused as the sprite bank offset: 200 in water, 400 in ids 51 and 52. Those
            // two also drain 1 energy every frame, with the cue and hit effect on every tenth
            // frame.
            Extra = 0;

            //Handle traps/hazards...
            if (block_id_water == 50 | block_id_water == 49)
            {
                Extra = 200;
            }

            if (block_id_water == 51 | block_id_water == 52)
            {
                Extra = 400;
                PlayerData.Lives_NRG--;

                if (GLOBAL_COUNTER1 % 10 == 0)
                {
                    SoundBank_Player.PlayCue("Damage");

                    Create_Player_Hit_FX(1);
                }
            }

            // While invincible, the player is drawn only when (counter*2) % 50 is 26 or more,
            // which is 12 of every 25 frames, giving a flicker.
            if (PlayerData.InvincibleCountDown <= 0 | (PlayerData.InvincibleCountDown > 0 && (GLOBAL_COUNTER1 * 2 % 50) >= 26))
            {
                Characters.Add(2, Animate + Extra, PlayerData.Coords + new Vector2(0, 2), new Vector2(0, 0), PlayerData.Velocity, 1, 0, -1);

                // The upper sprite and its particle only appear while fuel remains. Weapon 15 uses
                // the frame set 32 higher, and the particle goes 32 pixels to the right when
                // moving right, otherwise to the left (including at rest).
                if (PlayerData.Amount_Fuel > 0)
                {
                    if (PlayerData.Weapon_Current == 15)
                    {
                        Direction_ID += 32;
                    }

                    Characters.Add(2, Direction_ID + Extra, PlayerData.Coords + new Vector2(0, -7), new Vector2(0, 0),
                        PlayerData.Velocity, 1, 0, -1);

                    float Dir_14 = -1;
                    if (PlayerData.Velocity.X > 0)
                        Dir_14 *= -1;

                    Particle.Add(50, 101, PlayerData.Coords + new Vector2(32 * Dir_14, -10) +
                        new Vector2(GLOBAL_RANDOM.Next(4) - 2, GLOBAL_RANDOM.Next(10) - 5), new Vector2(0, 0), new Vector2(0, -1.92f), 0.975f, 0, 13);
                }
            }
            
            //Apply horizontal break...
            float horizontal_break = 0.9f;

            // Larger factors keep more speed. With 0.9, holding a direction settles at a
            // 4.25-pixel step followed by a drop to 3.825: 3.825 + 0.5 is clamped to 4.25, then
            // times 0.9.
            if (GameData.Game_Texture_Set == 11)
                horizontal_break = 0.956f;
            if (GameData.Game_Texture_Set == 12)
                horizontal_break = 0.935f;
            if (GameData.Game_Texture_Set == 13)
                horizontal_break = 0.91f;
            if (GameData.Game_Texture_Set == 14)
                horizontal_break = 0.89f;

            PlayerData.Velocity.X *= horizontal_break;

            //Handle player collisions...
            block_id_Below = MapData.GetBlock_Collide(PlayerData.Coords + (new Vector2(0, -32)));
            // Pickups are read from the collide layer at body centre, 32 pixels above the feet.
            // Effects only trigger when Sxy.Y is 0. Afterwards the tile is cleared, or Y is set to
            // X, so a pickup with nonzero X cannot trigger again.
            if (block_id_Below != 0L)
            {
                Vector2 Sxy = MapData.GetBlock_SxSy(PlayerData.Coords + (new Vector2(0, -32)));

                // The pickup particle is placed at the tile's grid position times 64, offset by
                // (32, 50), and rises at 4.12.
                if (Sxy.Y == 0)
                {
                    //Resolve the collision...
                    Particle.Add(50, (int)block_id_Below + 200, new Vector2((int)(PlayerData.Coords.X / 64.0f), (int)((PlayerData.Coords.Y - 32) / 64.0f)) * 64 + new Vector2(32, 50),
                        new Vector2(0, 0), new Vector2(0, -4.12f), 0.9f, 0, 40);

                    //Gems for collectables...
                    if (block_id_Below < 16)
                    {
                        // Ids below 16 are coins worth 200 points each.
                        PlayerData.Score += 200;
                        SoundBank_Items.PlayCue("Coins");
                        MapData.Counter_Coins_Collected++;
                    }

                    if (block_id_Below == 16)
                    {
                        // Id 16 gives weapon 10 and 50 fuel, capped at 99.
                        PlayerData.Weapon_Current = 10;
                        PlayerData.Amount_Fuel += 50;

                        if (PlayerData.Amount_Fuel > 99)
                            PlayerData.Amount_Fuel = 99;

                        SoundBank_Items.PlayCue("Gun Pick Up");
                    }

                    if (block_id_Below == 17)
                    {
                        // Id 17 adds TNT, capped at 4.
                        PlayerData.Amount_TNT++;
                        if (PlayerData.Amount_TNT > 4)
                            PlayerData.Amount_TNT = 4;

                        SoundBank_Items.PlayCue("Explosive Pick Up");
                    }

                    if (block_id_Below == 18)
                    {
                        // Id 18 adds grenades, capped at 4.
                        PlayerData.Amount_Grenades++;
                        if (PlayerData.Amount_Grenades > 4)
                            PlayerData.Amount_Grenades = 4;

                        SoundBank_Items.PlayCue("Explosive Pick Up");
                    }

                    if (block_id_Below == 19)
                    {
                        // Id 19 gives weapon 15 and 50 fuel, capped at 99.
                        PlayerData.Weapon_Current = 15;
                        PlayerData.Amount_Fuel += 50;
                        if (PlayerData.Amount_Fuel > 99)
                            PlayerData.Amount_Fuel = 99;

                        SoundBank_Items.PlayCue("Gun Pick Up");
                    }

                    if (block_id_Below == 32)
                    {
                        // Id 32 gives 100 points and 50 energy, capped at 100.
                        PlayerData.Score += 100;
                        PlayerData.Lives_NRG += 50;
                        if (PlayerData.Lives_NRG > 100)
                            PlayerData.Lives_NRG = 100;

                        SoundBank_Items.PlayCue("Tomato Juice");
                    }

                    if (block_id_Below >= 48 && block_id_Below <= 112)
                    {
                        //48 = blue, 48 + 16 = gold, 48 + 32 = red, 48 + 48 = green
                        block_id_Below -= 48;
                        // The id becomes a colour index: 48 to 63 gives 0 and 64 gives 1. Example:
                        // id 80 gives (80-48)/16 = 2, worth 3000 points. The gem also sets the
                        // respawn point to the player's body centre and adds 25 energy, capped at
                        // 100.
                        block_id_Below /= 16;

                        MapData.Counter_Gems_Collected[block_id_Below]++;

                        PlayerData.Score += 1000 * ((int)block_id_Below + 1);

                        PlayerData.Coords_RESTORE_POINT = PlayerData.Coords + new Vector2(0, -32);

                        //Add some energy...
                        PlayerData.Lives_NRG += 25;

                        if (PlayerData.Lives_NRG > 100)
                            PlayerData.Lives_NRG = 100;

                        SoundBank_Items.PlayCue("Gem");
                    }
                }

                //Set the new block...
                if (Sxy.X == 0)
                {
                    //Set as a blank block... don't change the background at all...
                    MapData.SetBlock_Collide(PlayerData.Coords + (new Vector2(0, -32)), 0);
                }
                else
                {
                    // Copying X into Y makes the tile's Y nonzero, so its pickup effect will not
                    // repeat.
                    Sxy.Y = Sxy.X;
                    MapData.SetBlock_SxSy(PlayerData.Coords + (new Vector2(0, -32)), Sxy);
                }
            }

            //Buttons / Switches...
            if (Keys_Current.IsKeyDown(Keys.Down) & Keys_Previous.IsKeyUp(Keys.Down) | PlayerData.GamePad_Current.Buttons.Y == ButtonState.Pressed & PlayerData.GamePad_Previous.Buttons.Y == ButtonState.Released)
            {
                // A fresh Down or Y press acts on the tile 10 pixels above the feet. Id 34 turns
                // into 35 and lowers the switch counter at the target tile given by SxSy times 64;
                // id 35 turns back and raises it. block_id_water is not re-read between the two
                // tests, so one press toggles only once.
                block_id_water = MapData.GetBlock_Actual(PlayerData.Coords + (new Vector2(0, -10)));
                if (block_id_water == 34)
                {
                    MapData.SetBlock_Fo(PlayerData.Coords + (new Vector2(0, -10)), 35);

                    Vector2 Switch_Pos = MapData.GetBlock_SxSy(PlayerData.Coords + (new Vector2(0, -10)));
                    MapData.SetBlock_Sw(Switch_Pos * 64, MapData.GetBlock_Sw(Switch_Pos * 64) - 1);

                    // The door cue plays only when the switch target tile is id 33.
                    if (MapData.GetBlock_Actual(Switch_Pos * 64) == 33)
                    {
                        SoundBank_Environment.PlayCue("Opening Door");
                    }

                    SoundBank_Environment.PlayCue("Switch On");

                    //Build up particles of 'beams' to go from the button to them... will need the 'target pos'
                    Vector2 V1 = PlayerData.Coords - Switch_Pos * 64;
                    Vector2 V2 = -(V1);

                    Vector2 N1 = Vector2.Normalize(V2);
                    int LifeCounter = (int)V2.Length();

                    for (Extra = 1; Extra < 10; Extra++)
                    {
                        Particle.Add(50, 1, PlayerData.Coords + new Vector2(0, 32) + (N1 * 10), new Vector2(0, 0),
                            (N1 * Extra), 1, 0, LifeCounter / Extra);

                        Particle.Add(50, 1, PlayerData.Coords + new Vector2(0, 32) + (N1 * 13), new Vector2(0, 0),
                            (N1 * Extra), 1, 0, LifeCounter / Extra);

                        Particle.Add(50, 1, PlayerData.Coords + new Vector2(0, 32) + (N1 * 16), new Vector2(0, 0),
                            (N1 * Extra), 1, 0, LifeCounter / Extra);

                        Particle.Add(50, 1, PlayerData.Coords + new Vector2(0, 32) + (N1 * 19), new Vector2(0, 0),
                            (N1 * Extra), 1, 0, LifeCounter / Extra);
                    }
                }

                if (block_id_water == 35)
                {
                    MapData.SetBlock_Fo(PlayerData.Coords + (new Vector2(0, -10)), 34);

                    Vector2 Switch_Pos = MapData.GetBlock_SxSy(PlayerData.Coords + (new Vector2(0, -10)));
                    MapData.SetBlock_Sw(Switch_Pos * 64, MapData.GetBlock_Sw(Switch_Pos * 64) + 1);

                    SoundBank_Environment.PlayCue("Switch Off");
                }
            }

            //Deadly spikes...
            block_id_water = MapData.GetBlock_Actual(PlayerData.Coords + (new Vector2(0, -48)));
            // Spike id 65 is active when ((counter/2) & 31) is 20 or less, which is 42 of every 64
            // frames. Each active frame costs 10 energy and knocks the player up and away from the
            // direction of motion; at rest the knockback goes left.
            if (block_id_water == 65)
            {
                if (((GLOBAL_COUNTER1 / 2) & 0x1f) <= 20)
                {
                    PlayerData.Coords.Y -= 10;
                    PlayerData.Velocity.Y = -9.5f;
                    PlayerData.Lives_NRG -= 10;

                    SoundBank_Environment.PlayCue("Spike Collision");
                    Create_Player_Hit_FX(10);

                    if (PlayerData.Velocity.X < 0)
                    {
                        PlayerData.Velocity.X = 3;
                    }
                    else
                    {
                        PlayerData.Velocity.X = -3;
                    }
                }
            }

            // The side spikes probe 20 pixels to each side: id 67 sets speed 7 and id 66 sets -7.
            // Each costs 5 energy per frame of contact.
            Extra = (int)MapData.GetBlock_Actual(PlayerData.Coords + (new Vector2(20, -32)));
            if (Extra == 67)
            {
                PlayerData.Velocity.X = 7;
                PlayerData.Lives_NRG -= 5;

                SoundBank_Environment.PlayCue("Spike Collision");
            }

            block_id_Below = MapData.GetBlock_Actual(PlayerData.Coords + (new Vector2(-20, -32)));
            if (block_id_Below == 66)
            {
                PlayerData.Velocity.X = -7;
                PlayerData.Lives_NRG -= 5;

                SoundBank_Environment.PlayCue("Spike Collision");
            }

            //Handle the EA entrance...
            if (block_id_water == 89 || block_id_Below == 89 || Extra == 89)
            {
                GameData.GameState_Current = GC.GAMESTATE_STATSCREEEN;

                Reset_WAIT_Input();

                SoundBank_Music.PlayCue("End Of Level");

                PlayerData.Level += 1;
            }

            //Camera tracker...
            int Horizontal_Half = 580;
            // The camera keeps the player inside a 1280x720 view, between 580 and 700 pixels
            // across and between 300 and 420 down. Example: origin 0 and player X 800 give DX 800,
            // which is past 700, so the origin becomes 100.
            int Vertical_Half = 300;

            int DX = (int)(PlayerData.Coords.X - MapData.Map_X_Coord);
            if (DX > 1280 - Horizontal_Half) { MapData.Map_X_Coord = (int)PlayerData.Coords.X - (1280 - Horizontal_Half); }
            if (DX < Horizontal_Half) { MapData.Map_X_Coord = (int)PlayerData.Coords.X - Horizontal_Half; }

            int DY = (int)(PlayerData.Coords.Y - MapData.Map_Y_Coord);
            if (DY > 720 - Vertical_Half) { MapData.Map_Y_Coord = (int)PlayerData.Coords.Y - (720 - Vertical_Half); }
            if (DY < Vertical_Half) { MapData.Map_Y_Coord = (int)PlayerData.Coords.Y - Vertical_Half; }
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // The audio engine is updated every frame, before the game state logic can queue new
            // cues.
            Audio_engine.Update();

            // GLOBAL_COUNTER1 advances once per Update, before Update_GameStateCheck runs, so all
            // the frame-timed windows in Update_Game_Keys count in these ticks.
            GLOBAL_COUNTER1++;
            GLOBAL_GAMETIME = gameTime;

            Update_GameStateCheck();

            base.Update(gameTime);
        }
    }
}
