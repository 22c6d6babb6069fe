/*
 * Runs the per-frame game logic. Update_GameStateCheck picks one handler per frame from the
 * numeric GameData.GameState_Current, unless a message prompt is active, in which case input goes
 * only to that prompt. During play, Update_Game runs its steps in a fixed order: keys, characters,
 * player damage, particles, ambient sound, then the map, player, character, particle and weather
 * updates. The particle pass reads each particle's type code to decide what it does, such as enemy
 * shots hitting the player or walls, flames burning blocks and enemies, and grenades bouncing and
 * exploding. Those reactions spawn further particles through Particle.Add and rewrite map blocks
 * through MapData.SetBlock_Fo.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace AoS
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Scans every particle slot once and applies behaviour by Type (and sometimes Image). The
        /// if-blocks are not exclusive: a particle deactivated by an earlier block in the same pass
        /// is skipped by later blocks that test IsActive, but the blocks for types 11, 4, 6 and 10
        /// do not test it.
        /// </summary>
        private void Update_Game_Particles()
        {
            long FO_Block_Data, BA_Block_Data;
            long CollisionData = 0;
            // A fresh Random is created on each call. R supplies all the jitter in this method
            // except the debris image choice, which uses GLOBAL_RANDOM.
            Random R = new Random();
            float Angle = 0;
            Vector2 A = new Vector2();
            int k, i, Store_X, Store_Y;
            Vector2 Tempy = new Vector2();

            for (int C = 0; C < Particle.MAX_AMOUNT; C++)
            {
                // Inactive slots are skipped before any type test, so the per-type blocks below
                // only see particles that were live at the start of this iteration.
                if (Particle.Data[C].IsActive == false) continue;

                // Drop Grenade ...............................................
                if (Particle.Data[C].IsActive == true && Particle.Data[C].Type == 401)
                {
                    // Type 401 probes the foreground block 20 pixels left and 14 up from the
                    // particle. Type 402 below mirrors this to the right.
                    CollisionData = MapData.GetBlock_Fo(Particle.Data[C].Coords + new Vector2(-20, -14));

                    // Hit
                    Tempy = Particle.Data[C].Coords + new Vector2(0, 0) - PlayerData.Coords;
                    // A particle within 16 pixels of the player counts as a hit. It forces
                    // CollisionData nonzero so the removal and burst below also run, and it costs
                    // 10 energy. This test does not check PlayerData.InvincibleCountDown.
                    if (Tempy.Length() < 16)
                    {
                        CollisionData = 1; // BANG...
                        Create_Player_Hit_FX((int)10);
                        PlayerData.Lives_NRG -= 10;
                        SoundBank_Player.PlayCue("Damage");
                    }

                    // On a solid block or a player hit, the particle dies and spawns 30 type-50
                    // puffs. R.Next(60)-30 scatters each puff from -30 to +29 pixels on each axis
                    // around the offset point.
                    if (CollisionData != 0)
                    {
                        Particle.Data[C].IsActive = false;
                        for (i = 0; i < 30; i++)
                        {
                            Particle.Add(50, 3, Particle.Data[C].Coords + new Vector2(5, -5) + new Vector2(R.Next(60) - 30, R.Next(60) - 30), new Vector2(0, 0), new Vector2(0.0f, -0.25f), 1.0f, 0, 50);
                        }
                    }
                }

                // Same as type 401 but probing to the right, with the burst centre offset 5 pixels
                // left instead of right.
                if (Particle.Data[C].IsActive == true && Particle.Data[C].Type == 402)
                {
                    CollisionData = MapData.GetBlock_Fo(Particle.Data[C].Coords + new Vector2(20, -14));

                    // Hit
                    Tempy = Particle.Data[C].Coords + new Vector2(0, 0) - PlayerData.Coords;
                    if (Tempy.Length() < 16)
                    {
                        CollisionData = 1; // BANG...
                        Create_Player_Hit_FX((int)10);
                        PlayerData.Lives_NRG -= 10;
                        SoundBank_Player.PlayCue("Damage");
                    }


                    if (CollisionData != 0)
                    {
                        Particle.Data[C].IsActive = false;
                        for (i = 0; i < 30; i++)
                        {
                            Particle.Add(50, 3, Particle.Data[C].Coords + new Vector2(-5, -5) + new Vector2(R.Next(60) - 30, R.Next(60) - 30), new Vector2(0, 0), new Vector2(0.0f, -0.25f), 1.0f, 0, 50);
                        }
                    }
                }

                // Drop Grenade
                if (Particle.Data[C].IsActive == true && Particle.Data[C].Type == 400)
                {
                    // Both map layers are read 32 pixels above the particle, and the removal needs
                    // the background block to match and the foreground block to be empty.
                    BA_Block_Data = MapData.GetBlock_Ba(Particle.Data[C].Coords + new Vector2(0, -32));
                    CollisionData = MapData.GetBlock_Fo(Particle.Data[C].Coords + new Vector2(0, -32));

                    // Images 0 and 1 pair with background blocks 49 and 50, and image 2 pairs with
                    // 51 and 52. Any other image is never removed here.
                    if (Particle.Data[C].Image <= 1)
                    {
                        // Remove when wall falls
                        if ((BA_Block_Data == 50 | BA_Block_Data == 49) & CollisionData == 0)
                        {
                            Particle.Data[C].IsActive = false;
                        }
                    }

                    if (Particle.Data[C].Image == 2)
                    {
                        // Remove when wall falls
                        if ((BA_Block_Data == 52 | BA_Block_Data == 51) & CollisionData == 0)
                        {
                            Particle.Data[C].IsActive = false;
                        }
                    }
                }

                // Explosion for Flame
                if (Particle.Data[C].Type == 11 && Particle.Data[C].Image == 1 && Particle.Data[C].CountUp < 30)
                {
                    // Only a type-11 image-1 particle in its first 30 ticks of CountUp damages
                    // enemies and breaks blocks. It passes 70 here, against 5 for the type-4 flame
                    // shot below.
                    Check_Flames_On_Baddies(C, 70);

                    FO_Block_Data = MapData.GetBlock_Fo(Particle.Data[C].Coords);
                    // Foreground blocks 14 to 16 are destroyed. The cell is cleared to 0 and 35
                    // debris particles are thrown out from 32 pixels above.
                    if (FO_Block_Data >= 14 & FO_Block_Data <= 16)
                    {
                        MapData.SetBlock_Fo(Particle.Data[C].Coords, 0);
                        for (k = 0; k < 35; k++)
                        {
                            // Sin gives X and minus cos gives Y, so angle 0 points to negative Y
                            // and 90 points to positive X. For example, angle 90 with speed 7
                            // gives (7,0), and the extra (0,-6) makes it (7,-6).
                            Angle = R.Next(360);
                            A.X = (float)Math.Sin(MathHelper.ToRadians(Angle));
                            A.Y = -(float)Math.Cos(MathHelper.ToRadians(Angle));
                            A *= (R.Next(10) + 4);
                            A += new Vector2(0, -6);
                            // Debris image index = 100 + (Game_Texture_Set-10)*256 + (block-14)*64
                            // + 0..63. For texture set 11 and block 15 this gives 100+256+64 plus
                            // up to 63, so 420 to 483.
                            i = 100 + ((GameData.Game_Texture_Set - 10) * 256) + ((int)(FO_Block_Data - 14) * 64) + GLOBAL_RANDOM.Next(64);
                            Particle.Add(11, i, Particle.Data[C].Coords + new Vector2(0, -32), new Vector2(0, 0.5f), A, 0.99f, R.Next(360), 100);
                        }
                    }
                }

                // Flame shot on baddies
                if (Particle.Data[C].Type == 4)
                {
                    // Type-4 flame shots damage enemies every frame they exist, then check the
                    // block they are in.
                    Check_Flames_On_Baddies(C, 5);
                    FO_Block_Data = MapData.GetBlock_Fo(Particle.Data[C].Coords);
                    // On foreground blocks 81 or 97 there is a 5 in 1000 chance per frame to spawn
                    // a type-6 particle snapped to the tile.
                    if (FO_Block_Data == 81 | FO_Block_Data == 97)
                    {
                        if (R.Next(1000) < 5)
                        {
                            // X is snapped to a 64-pixel column and centred (+32), and Y is
                            // snapped to a 32-pixel row plus 48. For example, coords (130,70) give
                            // (160,112).
                            Store_X = (int)(Particle.Data[C].Coords.X / 64) * 64 + 32;
                            Store_Y = (int)(Particle.Data[C].Coords.Y / 32) * 32 + 48;
                            Particle.Add(6, 0, new Vector2(Store_X, Store_Y), new Vector2(0, 0), new Vector2(0, 0), 1.0f, 0, 100);
                        }
                    }

                    // Any nonzero foreground block stops the shot. Smoke appears only if the shot
                    // lived more than 3 ticks, so a shot that meets a block on its first few ticks
                    // vanishes without smoke.
                    if (FO_Block_Data != 0)
                    {
                        Particle.Data[C].IsActive = false;
                        if (Particle.Data[C].CountUp > 3)
                        {
                            for (i = 0; i < 2; i++)
                            {
                                Particle.Add(50, 4, Particle.Data[C].Coords + new Vector2(-5, -5) + new Vector2(R.Next(60) - 30, R.Next(60) - 30), new Vector2(0, 0), new Vector2(0.0f, -0.25f), 1.0f, 0, 25);
                            }
                        }
                    }
                }

                // While a type-6 particle's CountDown is 20 or less, each frame has a 125 in 1000
                // chance to replace a vertical 81/97 pair with 82/98.
                if (Particle.Data[C].Type == 6 & Particle.Data[C].CountDown <= 20)
                {
                    FO_Block_Data = MapData.GetBlock_Fo(Particle.Data[C].Coords);
                    if (FO_Block_Data == 81 | FO_Block_Data == 97)
                    {
                        if (R.Next(1000) < 125)
                        {
                            // The two cells sit 64 pixels apart. From 81 the partner is 64 below,
                            // and from 97 the partner is 64 above, so both cases rewrite the same
                            // upper and lower cells.
                            if (FO_Block_Data == 81)
                            {
                                MapData.SetBlock_Fo(Particle.Data[C].Coords, 82);
                                MapData.SetBlock_Fo(Particle.Data[C].Coords + new Vector2(0, 64), 98);
                            }
                            else
                            {
                                MapData.SetBlock_Fo(Particle.Data[C].Coords - new Vector2(0, 64), 82);
                                MapData.SetBlock_Fo(Particle.Data[C].Coords, 98);
                            }
                        }
                    }
                }

                // Type-10 image-98 particles gain 0.3 downward acceleration per frame while the
                // cell 8 pixels below is empty. The acceleration builds up until they land, where
                // it is zeroed.
                if (Particle.Data[C].Type == 10 && Particle.Data[C].Image == 98)
                {
                    if (MapData.GetBlock_Fo(Particle.Data[C].Coords + new Vector2(0, 8)) == 0)
                    {
                        Particle.Data[C].Acceleration.Y += 0.3f;
                    }
                    else
                    {
                        Particle.Data[C].Acceleration.Y = 0;
                    }
                    // When CountDown reaches 1, 80 flames fan out within -100 to +99 degrees of
                    // straight up. For example, angle 0 at speed 7 gives (0,-7), and the extra -5
                    // makes it (0,-12).
                    if (Particle.Data[C].CountDown == 1)
                    {
                        for (k = 0; k < 80; k++)
                        {
                            Angle = R.Next(200) - 100;
                            A.X = (float)Math.Sin(MathHelper.ToRadians(Angle));
                            A.Y = -(float)Math.Cos(MathHelper.ToRadians(Angle));
                            A *= (R.Next(8) + 3);
                            A.Y += -5;
                            Particle.Add(11, 1, Particle.Data[C].Coords + new Vector2(0, 20), new Vector2(0, 0), A, 1.0f, 0, R.Next(50) + 20);
                        }
                    }
                }

                // Grenade particle
                if (Particle.Data[C].Type == 10 &
                   (Particle.Data[C].Image == 131 | Particle.Data[C].Image == 132))
                {
                    // Handle Collision
                    if (MapData.GetBlock_Fo(Particle.Data[C].Coords + new Vector2(0, 0)) == 0)
                    {
                        // In open space the grenade falls with a fixed 0.5 downward acceleration.
                        Particle.Data[C].Acceleration.Y = 0.5f;
                    }
                    else
                    {
                        // Inside a block, Y is stepped back by one velocity and the vertical speed
                        // is halved. If it was moving down it is flipped upward and X is damped by
                        // 0.75. For example, Vy 8 becomes 4, then -4, and the bounce cue plays.
                        Particle.Data[C].Coords.Y -= (float)Particle.Data[C].Velocity.Y * 1;
                        Particle.Data[C].Velocity.Y *= 0.5f;
                        if (Particle.Data[C].Velocity.Y > 0)
                        {
                            Particle.Data[C].Velocity.Y *= -1;
                            Particle.Data[C].Velocity.X *= 0.75f;
                            SoundBank_Weapons.PlayCue("Grenade Bounce");
                        }
                    }

                    // Handle Collision
                    if (Particle.Data[C].Velocity.Y < 0)
                    {
                        // Rising into a block 16 pixels above steps Y back, reverses Vy at half
                        // speed and damps X.
                        if (MapData.GetBlock_Fo(Particle.Data[C].Coords + new Vector2(0, -16)) != 0)
                        {
                            Particle.Data[C].Coords.Y -= (float)Particle.Data[C].Velocity.Y * 1;
                            Particle.Data[C].Acceleration.Y = 0.5f;
                            Particle.Data[C].Velocity.Y *= -0.5f;
                            Particle.Data[C].Velocity.X *= 0.75f;
                            SoundBank_Weapons.PlayCue("Grenade Bounce");
                        }
                    }

                    // Handle Collision
                    if (Particle.Data[C].Velocity.X < 0)
                    {
                        // The side probes sit 16 pixels left or right and 10 up, chosen by the
                        // sign of Vx. A hit steps X back and reverses both X velocity and X
                        // acceleration at half size. Zero Vx probes the right side.
                        if (MapData.GetBlock_Fo(Particle.Data[C].Coords + new Vector2(-16, -10)) != 0)
                        {
                            Particle.Data[C].Coords.X -= (float)Particle.Data[C].Velocity.X * 1;
                            Particle.Data[C].Acceleration.X *= -0.5f;
                            Particle.Data[C].Velocity.X *= -0.5f;
                            SoundBank_Weapons.PlayCue("Grenade Bounce");
                        }
                    }
                    else
                    {
                        if (MapData.GetBlock_Fo(Particle.Data[C].Coords + new Vector2(16, -10)) != 0)
                        {
                            Particle.Data[C].Coords.X -= (float)Particle.Data[C].Velocity.X * 1;
                            Particle.Data[C].Acceleration.X *= -0.5f;
                            Particle.Data[C].Velocity.X *= -0.5f;
                            SoundBank_Weapons.PlayCue("Grenade Bounce");
                        }
                    }

                    // Handle Life
                    if (Particle.Data[C].CountDown <= 150 &
                       (Particle.Data[C].CountDown <= 5 | Particle.Data[C].Velocity.Length() < 3.5f))
                    {
                        // Once CountDown is 150 or less, the grenade explodes when CountDown is 5
                        // or less or its speed drops below 3.5. CountDown is set to 1 here, and
                        // the explosion cue is played both before and after the spawns.
                        Particle.Data[C].CountDown = 1;
                        Play_Weapons_Sound(-1, "Explosion");

                        if (Particle.Data[C].Image == 131)
                        {
                            for (k = 0; k < 10; k++)
                            {
                                Angle = R.Next(120) - 60;
                                A.X = (float)Math.Sin(MathHelper.ToRadians(Angle));
                                A.Y = -(float)Math.Cos(MathHelper.ToRadians(Angle));
                                A *= (R.Next(3) + 3);
                                A.Y += -10.5f;
                                // Each flame gets an angle of -60 to +59 degrees, a speed of 3 to
                                // 5 and an extra -10.5 on Y. For example, angle 0 at speed 4 gives
                                // (0,-14.5).
                                Particle.Add(11, 1, Particle.Data[C].Coords + new Vector2(0, 20), new Vector2(0, 0), A, 0.909f, 0, R.Next(50) + 120);
                            }
                        }
                        if (Particle.Data[C].Image == 132)
                        {
                            for (k = 0; k < 5; k++)
                            {
                                Angle = R.Next(120) - 60;
                                A.X = (float)Math.Sin(MathHelper.ToRadians(Angle));
                                A.Y = -(float)Math.Cos(MathHelper.ToRadians(Angle));
                                // Cluster pieces get a speed of 3 to 5 times 2.25, so 6.75 to
                                // 11.25, plus -9.5 on Y.
                                A = A * (R.Next(3) + 3) * 2.25f;
                                A.Y += -9.5f;
                                // Children are spawned as image 131, so when they explode they
                                // take the flame branch rather than splitting again.
                                Particle.Add(10, 131, Particle.Data[C].Coords + new Vector2(0, -32), new Vector2(0, 0), A, 0.95f, 0, 200);
                            }
                        }
                        Play_Weapons_Sound(-1, "Explosion");
                    }
                }
            }
        }

        /// <summary>
        /// Handles input for the modal yes/no prompt. Previous state is copied before the new state
        /// is read, so every test below is edge-triggered and fires only on the frame a key or
        /// button goes down.
        /// </summary>
        private void Update_MessageChecker()
        {
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            PlayerData.GamePad_Previous = PlayerData.GamePad_Current;
            PlayerData.GamePad_Current = GamePad.GetState(PlayerData.PlayerIndex);

            // Because & binds tighter than |, each pressed-now-and-up-before pair is grouped on
            // its own. A thumbstick counts when its X crosses from zero or positive to negative.
            if (Keys_Current.IsKeyDown(Keys.Left) & Keys_Previous.IsKeyUp(Keys.Left) | // Keyboard
                (PlayerData.GamePad_Current.DPad.Left == ButtonState.Pressed & PlayerData.GamePad_Previous.DPad.Left == ButtonState.Released) |
                (PlayerData.GamePad_Current.ThumbSticks.Left.X < 0 & PlayerData.GamePad_Previous.ThumbSticks.Left.X >= 0)) // GamePad
            {
                // Left selects true (the "yes" side) and right selects false. Pressing both on one
                // frame leaves false, since the right test runs second.
                MessageMode.CurrentChoice = true;
                SoundBank_Menu.PlayCue("Menu Cursor Hi");
            }

            if (Keys_Current.IsKeyDown(Keys.Right) & Keys_Previous.IsKeyUp(Keys.Right) | // Keyboard
                (PlayerData.GamePad_Current.DPad.Right == ButtonState.Pressed & PlayerData.GamePad_Previous.DPad.Right == ButtonState.Released) |
                (PlayerData.GamePad_Current.ThumbSticks.Left.X > 0 & PlayerData.GamePad_Previous.ThumbSticks.Left.X <= 0)) // GamePad   
            {
                MessageMode.CurrentChoice = false;
                SoundBank_Menu.PlayCue("Menu Cursor Low");
            }

            // Keyboard
            if (Keys_Current.IsKeyDown(Keys.Space) & Keys_Previous.IsKeyUp(Keys.Space) |
                (PlayerData.GamePad_Current.Buttons.A == ButtonState.Pressed & PlayerData.GamePad_Previous.Buttons.A == ButtonState.Released)) // GamePad 
            {
                // Space or A closes the prompt and moves to one of two stored states depending on
                // the current choice.
                MessageMode.ChoiceBeenMade = true;
                MessageMode.MessageActive = false;
                if (MessageMode.CurrentChoice == true)
                {
                    GameData.GameState_Current = MessageMode.New_GameState_If_True;
                }
                else
                {
                    GameData.GameState_Current = MessageMode.Old_GameState_If_False;
                }
                SoundBank_Menu.PlayCue("Menu Select");
            }
        }

        /// <summary>
        /// Starts a new run at level 1 with 4 lives and 0 score, then hands off to state 49 so
        /// Update_INIT_LEVEL runs on the next frame.
        /// </summary>
        private void Update_INIT_NEW()
        {
            // Start of game we need to clean up...
            Reset_WAIT_Input();
            PlayerData.Level = 1;
            PlayerData.Lives = 4;
            PlayerData.Score = 0;
            GameData.GameState_Current = 49;
        }

        private void Update_INIT_CONTINUE()
        {
            Reset_WAIT_Input();
            // If loading the continue data returns false, the game falls back to the menu instead
            // of entering a level.
            if (Storage_CONTINUE_GAME() == true)
            {
                GameData.GameState_Current = 49; // INIT LEVEL
            }
            else
            {
                GameData.GameState_Current = 10; // MENU
            }
        }


        /// <summary>
        /// Only one handler runs per frame. An active message prompt takes all input first. States
        /// guarded by Update_WAIT_Input skip their handler for any frame where it returns true, and
        /// unknown states do nothing.
        /// </summary>
        private void Update_GameStateCheck()
        {
            if (MessageMode.MessageActive == true)
            {
                Update_MessageChecker();
                return;
            }

            switch (GameData.GameState_Current)
            {
                case 50: Update_INIT_NEW(); break;
                case 51: Update_INIT_CONTINUE(); break;

                case 0: Update_INIT(); break;

                case 5: Update_PRESS_STARTSCREEN(); break;
                case 6: STORAGE_Get_StorageDevice(); break;

                case 10: if (Update_WAIT_Input() == true) return; Update_MENU(); break;
                case 20: if (Update_WAIT_Input() == true) return; Update_MENU_STARTGAME(); break;
                case 26: if (Update_WAIT_Input() == true) return; Update_MENU_QUITGAME_YN(); break;
                case 27: if (Update_WAIT_Input() == true) return; Update_PAUSED_QUITGAME_YN(); break;

                case 49: Update_INIT_LEVEL(); break;
                case 52: Update_PLAYING(); break;
                case 54: Update_PAUSED(); break;

                case 56: if (Update_WAIT_Input() == true) return; Update_NEXTLEVEL(); break;
                case 57: if (Update_WAIT_Input() == true) return; Update_STATSCREEN(); break;
                case 58: if (Update_WAIT_Input() == true) return; Update_LOSTLIFE(); break;
                case 59: if (Update_WAIT_Input() == true) return; Update_ENDGAME(); break;
                case 60: if (Update_WAIT_Input() == true) return; Update_GAMECOMPLETE(); break;

                case 100: Update_EDITORMODE(); break;

                case 12: if (Update_WAIT_Input() == true) return; Update_CONTROLS(); break;
                case 13: if (Update_WAIT_Input() == true) return; Update_CONTROLS_Paused(); break;
                case 14: if (Update_WAIT_Input() == true) return; Update_CREDITS(); break;
                case 30: if (Update_WAIT_Input() == true) return; Update_HIGHSCORE(); break;
                case 999: Update_QUITTODESKTOP(); break;
            }
        }

        /// <summary>
        /// State 0 only resets the input wait and moves to the press-start screen, state 5.
        /// </summary>
        private void Update_INIT()
        {
            Reset_WAIT_Input();
            GameData.GameState_Current = 5;
        }

        /// <summary>
        /// Polls pads One to Four in order and binds the player to the first one with Start
        /// pressed, so the lowest index wins when several are pressed. That binding moves to state
        /// 6 and sets the title music. Until a press arrives, only the weather animates.
        /// </summary>
        private void Update_PRESS_STARTSCREEN()
        {
            PlayerIndex P;
            bool Valid_GamePad_Found = false;

            for (P = PlayerIndex.One; P <= PlayerIndex.Four; P++)
            {
                Valid_GamePad_Found = (GamePad.GetState(P).Buttons.Start == ButtonState.Pressed);
                if (Valid_GamePad_Found == true)
                {
                    PlayerData.PlayerIndex = P;
                    GameData.GameState_Current = 6;
                    Music_Track = SoundBank_Music.GetCue("Title");
                    if (GameData.Menu_MusicOn == true)
                    {
                        Music_Track.Play();
                    }
                    else
                    {
                        Music_Track.Stop(AudioStopOptions.Immediate);
                    }
                    Get_Gamer_Tag();
                    return;
                }
            }
            Update_Weather();
        }

        /// <summary>
        /// Does nothing during the death sequence. While invincible it only counts down, so no
        /// contact damage is taken on those frames.
        /// </summary>
        private void Update_Player()
        {
            int Width, Height;
            Vector2 V;
            int A;

            if (PlayerData.DeathSequenceCountDown > 0)
            {
                return;
            }

            if (PlayerData.InvincibleCountDown > 0)
            {
                PlayerData.InvincibleCountDown--;
            }
            else
            {
                Width = 64; Height = 64;
                V = new Vector2(0, 0);

                // Check Collision
                for (A = 0; A < 50; A++)
                {
                    // Enemy types 230 to 249 are excluded from contact damage, while types below
                    // 230 and from 250 up can hurt.
                    if ((PeepsData.Data[A].IsActive == true) &
                        ((PeepsData.Data[A].Type < 230) |
                        (PeepsData.Data[A].Type >= 250)))
                    {
                        // Baddy Collision Check...
                        Width = 56; Height = 56;
                        if (PeepsData.Data[A].Type == 250) { Width = 170; Height = 265; }
                        if (PeepsData.Data[A].Type == 251) { Width = 256; Height = Width; }
                        if (PeepsData.Data[A].Type == 252) { Width = 512; Height = Width; }
                        if (PeepsData.Data[A].Type == 253) { Width = 350; Height = 200; }
                        // The non-short-circuit & means the collision check runs even for enemies
                        // with zero HitDamage. Damage applies every frame of overlap, with the
                        // sound only on frames where GLOBAL_COUNTER1 is a multiple of 20 and the
                        // hit effect on multiples of 10.
                        if (Check_Collision_With_Player(PeepsData.Data[A].Coords, new Vector2(Width, Height)) &
                            PeepsData.Data[A].HitDamage > 0)
                        {
                            PlayerData.Lives_NRG -= PeepsData.Data[A].HitDamage;
                            if (GLOBAL_COUNTER1 % 20 == 0)
                            {
                                SoundBank_Player.PlayCue("Damage");
                            }
                            if (GLOBAL_COUNTER1 % 10 == 0)
                            {
                                Create_Player_Hit_FX((int)PeepsData.Data[A].HitDamage);
                            }
                        }
                    }
                }

                // Energy below 1 starts a 150-tick death sequence and switches the flamethrower
                // off. The early return above keeps this from restarting while the sequence runs.
                if (PlayerData.Lives_NRG < 1f && PlayerData.DeathSequenceCountDown <= 0)
                {
                    PlayerData.DeathSequenceCountDown = 15 * 10;
                    Update_FlameThrower(false);
                }
            }
        }

        /// <summary>
        /// Recomputes the live enemy and boss counts and the weakest boss's hit points on every
        /// frame. 99999 remains if no boss is updated.
        /// </summary>
        private void Update_Game_Characters()
        {
            int W, H, C;
            bool Created = false;

            PeepsData.Current_Number_Of_Peeps = 0;
            PeepsData.Current_Number_Of_Bosses = 0;
            PeepsData.Current_Weakest_Boss_NRG = 99999;

            for (C = 0; C < 50; C++)
            {
                Created = false;
                if (PeepsData.Data[C].IsActive == true)
                {
                    // Get Rough distance from player
                    H = (int)(PeepsData.Data[C].Coords.Y - MapData.Map_Y_Coord); if (H < 0) H *= -1;
                    if (H < 320 * 5)
                    {
                        W = (int)(PeepsData.Data[C].Coords.X - MapData.Map_X_Coord); if (W < 0) W *= -1;
                        if (W < 320 * 8)
                        {
                            Created = true;
                        }
                    }
                    if (Created == false)
                    {
                        // In editor mode, out-of-range peeps stay active but are neither updated
                        // nor drawn this frame.
                        if (GameData.EDITOR_MODE == 0)
                        {
                            PeepsData.Data[C].IsActive = false;
                        }
                    }
                }

                // Dispatches on Type. Types with no handler here, such as 207, are still counted
                // and added to Characters below.
                if (Created == true)
                {
                    if (PeepsData.Data[C].Type == 201) Update_Character_Snail(C);
                    if (PeepsData.Data[C].Type == 202) Update_Character_BadSid(C);
                    if (PeepsData.Data[C].Type == 203) Update_Character_JellyFish(C);
                    if (PeepsData.Data[C].Type == 204) Update_Character_Bee_Small(C);
                    if (PeepsData.Data[C].Type == 205) Update_Character_Bee_Big(C);
                    if (PeepsData.Data[C].Type == 206) Update_Character_Spider_Small(C);
                    if (PeepsData.Data[C].Type == 208) Update_Character_TeddyBear(C);
                    if (PeepsData.Data[C].Type == 209) Update_Character_IceEagle(C);
                    if (PeepsData.Data[C].Type == 212) Update_Character_IceSun(C);
                    if (PeepsData.Data[C].Type == 213) Update_Character_Scorpion(C);
                    if (PeepsData.Data[C].Type == 214) Update_Character_SnakeDesert(C);
                    if (PeepsData.Data[C].Type == 218) Update_Character_BouncingSun(C);
                    if (PeepsData.Data[C].Type == 219) Update_Character_Caterpillar(C);
                    if (PeepsData.Data[C].Type == 220) Update_Character_SnakeJungle(C);
                    if (PeepsData.Data[C].Type == 224) Update_Character_Pirana_Fish(C);
                    if (PeepsData.Data[C].Type == 225) Update_Character_Nice_Fish(C);
                    if (PeepsData.Data[C].Type == 226) Update_Character_Nice_Fish(C);
                    if (PeepsData.Data[C].Type == 227) Update_Character_Reeds(C);

                    if (PeepsData.Data[C].Type == 231) Update_Character_MovingBlock1(C);
                    if (PeepsData.Data[C].Type == 232) Update_Character_MovingBlock1(C);
                    if (PeepsData.Data[C].Type == 240) Update_Character_FallingBlock1(C);

                    if (PeepsData.Data[C].Type == 241) Update_Character_Skull_LeftandRight(C, true);
                    if (PeepsData.Data[C].Type == 242) Update_Character_Skull_LeftandRight(C, false);

                    // Types 245 to 248 share one handler, which receives the type to tell them
                    // apart.
                    if (PeepsData.Data[C].Type >= 245 & PeepsData.Data[C].Type <= 248)
                        Update_Character_ButtonHintABXY(C, PeepsData.Data[C].Type);

                    if (PeepsData.Data[C].Type == 250)
                    {
                        PeepsData.Current_Number_Of_Bosses++;
                        Update_Character_Bee_Big_BOSS(C);
                    }
                    if (PeepsData.Data[C].Type == 251)
                    {
                        PeepsData.Current_Number_Of_Bosses++;
                        Update_Character_BOSS_ICE(C);
                    }
                    if (PeepsData.Data[C].Type == 252)
                    {
                        PeepsData.Current_Number_Of_Bosses++;
                        Update_Character_BOSS_SPIDER(C);
                    }
                    if (PeepsData.Data[C].Type == 253)
                    {
                        PeepsData.Current_Number_Of_Bosses++;
                        Update_Character_BOSS_SEASNAKE(C);

                        // Sea Bubbles behind snake...
                        Characters.Add(254, 0, PeepsData.Data[C].Coords - new Vector2(400, 0), new Vector2(0, 0), new Vector2(0, 0), 1.0f, 0, 3);
                        Characters.Add(254, 0, PeepsData.Data[C].Coords - new Vector2(750, 0), new Vector2(0, 0), new Vector2(0, 0), 1.0f, 0, 3);
                        Characters.Add(254, 0, PeepsData.Data[C].Coords - new Vector2(1550, 0), new Vector2(0, 0), new Vector2(0, 0), 1.0f, 0, 3);
                    }

                    // Any type 250 or above takes part in the weakest-boss minimum, using
                    // HitPoints after this frame's update.
                    if (PeepsData.Data[C].Type >= 250)
                    {
                        // Record weakest boss...
                        if (PeepsData.Data[C].HitPoints < PeepsData.Current_Weakest_Boss_NRG)
                        {
                            PeepsData.Current_Weakest_Boss_NRG = PeepsData.Data[C].HitPoints;
                        }
                    }

                    // Count peeps..
                    if (PeepsData.Data[C].Type >= 201 &
                        PeepsData.Data[C].Type <= 229 &
                        PeepsData.Data[C].IsActive == true)
                    {
                        // The IsActive test comes after the handler ran, so a peep killed during
                        // its own update this frame is not counted.
                        PeepsData.Current_Number_Of_Peeps++;
                    }

                    // CountUp is advanced before being passed to Characters.Add. The character is
                    // re-added every frame, which relies on Characters.Reset at the start of
                    // Update_Game.
                    PeepsData.Data[C].CountUp++;
                    Characters.Add(PeepsData.Data[C].Type, (int)PeepsData.Data[C].Image, PeepsData.Data[C].Coords,
                        new Vector2(0, 0), PeepsData.Data[C].Velocity, 1.0f, PeepsData.Data[C].CountUp, -1);
                }
            }
        }


        /// <summary>
        /// Order matters here. Characters are reset before being re-added, and player contact
        /// damage is checked after the characters have moved. Particles react before the map,
        /// player, character and particle systems run their own Update calls.
        /// </summary>
        private void Update_Game(GameTime gameTime)
        {
            Characters.Reset();
            // Update keys
            Update_Game_Keys();

            // Update rest of game..
            Update_Game_Characters();
            Update_Player();
            Update_Game_Particles();

            Update_Ambient_Sounds();

            MapData.Update();
            PlayerData.Update();
            Characters.Update(1);
            Particle.Update(0);
            Update_Weather();
        }
    }
}
