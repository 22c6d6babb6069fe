namespace AoS
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;

    public partial class Game1 : Game
    {
        void Update_Character_Scorpion(int c)
        {
            Vector2 p;
            Vector2 t = new Vector2();

            long uniqueblock;
            long checkblock;

            long b = 0;

            int offset = 0;
            int t2 = 0;
            int bs = 0;

            int type = 3;

            // Scorpions always move at a fixed 0.25 per frame. Only the sign of the stored
            // velocity is kept, so a zero velocity becomes +0.25 and the creature walks right.
            if (PeepsData.Data[c].Velocity.X < 0)
            {
                PeepsData.Data[c].Velocity.X = -0.25f;
            }
            else
            {
                PeepsData.Data[c].Velocity.X = 0.25f;
            }

            p = PeepsData.Data[c].Coords;
            t = p;

            // The probe point starts 8 pixels below the creature's coordinates, so the ground
            // lookup samples the tile under its feet rather than the tile it stands in.
            p.Y += 8;
            p.X += PeepsData.Data[c].Velocity.X;

            // The snap runs twice so that a step up onto a slope that crosses a 64-pixel tile edge
            // is settled in one frame. The second pass re-reads the block at the already-lifted
            // point.
            for (int i = 1; i <= 2; i++)
            {
                b = MapData.GetBlock_Fo(p + new Vector2(0, 0));

                if (b != 0)
                {
                    // This is the height inside the current 64-pixel tile. For example, a y of 200
                    // gives 200 & 63 = 8.
                    t2 = (int)p.Y & 63;

                    // This is the column inside the tile, and it indexes the per-block surface
                    // profile. The & 63 mask keeps it in 0..63, even for negative x.
                    bs = (int)p.X & 63;
                    offset = MapData.BlockData[b, bs];

                    // If the probe is at or below the surface height for this column, it is moved
                    // to one pixel above that height. For example, with t2 = 8 and offset = 5, p.Y
                    // drops by 8 and then gains 4, ending 4 pixels into the tile.
                    if (t2 >= offset)
                    {
                        p.Y -= t2;
                        p.Y += (offset - 1);
                    }
                }
            }

            // This is the block just under the resolved foot point. Non-zero means the creature is
            // standing on something, and only then is the ledge check below made.
            b = MapData.GetBlock_Fo(p + new Vector2(0, 2));

            // These are the blocks 10 pixels to the left and right at head height. A non-zero
            // value is treated as a wall on that side.
            uniqueblock = (long)MapData.GetBlock_Fo(p + new Vector2(-10, -10));
            checkblock = (long)MapData.GetBlock_Fo(p + new Vector2(10, -10));

            if (PeepsData.Data[c].Velocity.X > 0)
            {

                // With ground underfoot and no wall ahead, the code looks 10 across and 20 down to
                // see whether there is ground ahead. A gap there becomes 1 and ground becomes 0,
                // so a ledge turns the creature as a wall does. The non-short-circuit & makes both
                // sides evaluate, which is harmless here because they are plain comparisons.
                if (b != 0 & checkblock == 0)
                {
                    checkblock = (long)MapData.GetBlock_Fo(p + new Vector2(10, 20));
                    if (checkblock == 0)
                    {
                        checkblock = 1;
                    }
                    else
                    {
                        checkblock = 0;
                    }
                }

                // A non-zero value means a wall ahead or a ledge check that found a gap. Block
                // id 3 is exempt from turning the creature back. Turning restores the old x and
                // flips direction, so the creature never steps into the blocking tile.
                if (checkblock != 0)
                {
                    if (checkblock != 3)
                    {
                        p.X = t.X;
                        PeepsData.Data[c].Velocity.X *= -1;
                    }
                }
            }
            else
            {
                // This branch only runs for negative velocity. A velocity of exactly zero skips
                // both wall checks.
                if (PeepsData.Data[c].Velocity.X < 0)
                {
                    if (b != 0 & uniqueblock == 0)
                    {
                        uniqueblock = (long)MapData.GetBlock_Fo(p + new Vector2(-10, 20));
                        if (uniqueblock == 0)
                        {
                            uniqueblock = 1;
                        }
                        else
                        {
                            uniqueblock = 0;
                        }
                    }

                    if (uniqueblock != 0)
                    {
                        if (uniqueblock != 3)
                        {
                            p.X = t.X;
                            PeepsData.Data[c].Velocity.X *= -1;
                        }
                    }
                }
            }

            // While the editor is active, the movement is worked out but never applied, so
            // creatures stay where they were placed.
            if (GameData.EDITOR_MODE == 0)
            {
                PeepsData.Data[c].Coords = p;
            }



            type = PeepsData.Data[c].Type;

            int frame = 0;


            // The frame alternates between 0 and 1, changing every 3 ticks of the global counter.
            frame = GLOBAL_COUNTER1 / 3 % 2;
            PeepsData.Data[c].Image = frame;

            // There is about a 9% chance of a scuttle sound on each frame-0 tick.
            if (frame == 0 & GLOBAL_RANDOM.Next(1000) < 90)
            {
                Play_Enemies_Sound(c, "Scorpion Scuttle");
            }

            // Damage is applied once and then cleared, so each hit counts for exactly one frame.
            // The creature also reverses direction even if it survives.
            if (PeepsData.Data[c].GettingHit != 0)
            {
                type = 103;
                PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;
                if (PeepsData.Data[c].HitPoints <= 0)
                {
                    PeepsData.Data[c].IsActive = false;
                    // This clears the map's spawn marker at the creature's start block, so a
                    // defeated creature is not placed again from that block.
                    MapData.Clear_Baddie_XYBlock(PeepsData.Data[c].Start_XB, PeepsData.Data[c].Start_YB);
                    // The shatter effect is selected by the type minus 200, so creature types are
                    // expected to be at least 200 for this to map to an effect.
                    Create_Shatter(PeepsData.Data[c].Coords, PeepsData.Data[c].Type - 200);
                    SoundBank_Enemies.PlayCue("Enemy Splat");
                    PlayerData.Score += 500;
                }
                PeepsData.Data[c].GettingHit = 0;
                PeepsData.Data[c].Velocity.X *= -1;
            }
        }



        void Update_Character_Reeds(int c)
        {
            int frame = 0;

            // The animation cycles through 4 frames, changing every 8 ticks.
            frame = GLOBAL_COUNTER1 / 8 % 4;
            PeepsData.Data[c].Image = frame;

        }



        void Update_Character_ButtonHintABXY(int c, int ButtonRef)
        {
            // Button hint ids start at 245, so the ABXY hints map to image frames 0 upward.
            ButtonRef -= 245;
            int frame = ButtonRef;
            PeepsData.Data[c].Image = frame;
            // A cosine applied to velocity makes the hint bob up and down. The phase advances 5
            // degrees per tick, so a full cycle takes 72 ticks.
            PeepsData.Data[c].Velocity.Y -= (float)(0.25 * Math.Cos(MathHelper.ToRadians(GLOBAL_COUNTER1 * 5f)));
        }



        void Update_Character_IceSun(int c)
        {
            int b = 3;

            int frame = 0;

            Vector2 t2;

            t2 = PlayerData.Coords - PeepsData.Data[c].Coords;

            // Normalizing gives a direction toward the player. If the sun sits exactly on the
            // player, Normalize of a zero vector yields NaN, but X is overwritten below in every
            // branch.
            Vector2 t1 = Vector2.Normalize(t2);

            // Within 90 pixels horizontally the sun looks straight ahead, with an occasional sound
            // at about 5% per tick. Outside that range it looks left or right.
            if (t2.X < -90)
            {
                t1.X = -1;
            }
            else
            {
                if (t2.X > 90)
                {
                    t1.X = 1;
                }
                else
                {
                    t1.X = 0;

                    if (GLOBAL_RANDOM.Next(1000) < 50)
                    {
                        Play_Enemies_Sound(c, "Spike Ball");
                    }
                }
            }

            b = PeepsData.Data[c].Type;
            frame = 0;
            // This maps the look direction -1, 0, 1 to frames 0, 1, 2.
            frame = 1 + (int)t1.X;
            PeepsData.Data[c].Image = frame;
        }



        void Update_Character_BouncingSun(int c)
        {
            int b = 3;

            int frame = 0;
            Vector2 t2;
            t2 = PlayerData.Coords - PeepsData.Data[c].Coords;

            // This is the same look logic as the ice sun. The frame becomes 0, 1 or 2 depending on
            // whether the player is left, near or right.
            Vector2 t1 = Vector2.Normalize(t2);

            if (t2.X < -90)
            {
                t1.X = -1;
            }
            else
            {
                if (t2.X > 90)
                {
                    t1.X = 1;
                }
                else
                {
                    t1.X = 0;

                    if (GLOBAL_RANDOM.Next(1000) < 50)
                    {
                        Play_Enemies_Sound(c, "Spike Ball");
                    }
                }
            }

            b = PeepsData.Data[c].Type;
            frame = 0;
            frame = 1 + (int)t1.X;
            PeepsData.Data[c].Image = frame;
        }


        void Update_Character_SnakeJungle(int c)
        {
            Vector2 p;

            Vector2 t= new Vector2();

            long uniqueblock;
            long checkblock;
            long b = 0;

            int offset = 0;
            int t2 = 0;
            int bs = 0;

            int type = 3;

            // Snakes move at a fixed 1.25 per frame, and only the direction is taken from the
            // stored velocity.
            if (PeepsData.Data[c].Velocity.X < 0)
            {
                PeepsData.Data[c].Velocity.X = -1.25f;
            }
            else
            {
                PeepsData.Data[c].Velocity.X = 1.25f;
            }

            p = PeepsData.Data[c].Coords;
            t = p;

            p.Y += 8;
            p.X += PeepsData.Data[c].Velocity.X;

            for (int i = 1; i <= 2; i++)
            {
                b = MapData.GetBlock_Fo(p + new Vector2(0, 0));

                if (b != 0)
                {
                    t2 = (int)p.Y & 63;

                    bs = (int)p.X & 63;
                    offset = MapData.BlockData[b, bs];

                    if (t2 >= offset)
                    {
                        p.Y -= t2;
                        p.Y += (offset - 1);
                    }
                }
            }

            b = MapData.GetBlock_Fo(p + new Vector2(0, 2));

            uniqueblock = (long)MapData.GetBlock_Fo(p + new Vector2(-10, -10));
            checkblock = (long)MapData.GetBlock_Fo(p + new Vector2(10, -10));

            if (PeepsData.Data[c].Velocity.X > 0)
            {

                if (b != 0 & checkblock == 0)
                {
                    checkblock = (long)MapData.GetBlock_Fo(p + new Vector2(10, 20));
                    if (checkblock == 0)
                    {
                        checkblock = 1;
                    }
                    else
                    {
                        checkblock = 0;
                    }
                }

                if (checkblock != 0)
                {
                    if (checkblock != 3)
                    {
                        p.X = t.X;
                        PeepsData.Data[c].Velocity.X *= -1;
                    }
                }
            }
            else
            {
                if (PeepsData.Data[c].Velocity.X < 0)
                {
                    if (b != 0 & uniqueblock == 0)
                    {
                        uniqueblock = (long)MapData.GetBlock_Fo(p + new Vector2(-10, 20));
                        if (uniqueblock == 0)
                        {
                            uniqueblock = 1;
                        }
                        else
                        {
                            uniqueblock = 0;
                        }
                    }

                    if (uniqueblock != 0)
                    {
                        if (uniqueblock != 3)
                        {
                            p.X = t.X;
                            PeepsData.Data[c].Velocity.X *= -1;
                        }
                    }
                }
            }

            if (GameData.EDITOR_MODE == 0)
            {
                PeepsData.Data[c].Coords = p;
            }

            type = PeepsData.Data[c].Type;

            int frame = 0;

            frame = GLOBAL_COUNTER1 / 8 % 4;
            PeepsData.Data[c].Image = frame;


            // There is about a 3% chance per tick of a hiss sound.
            if (GLOBAL_RANDOM.Next(1000) < 30)
            {
                Play_Enemies_Sound(c, "Snake");
            }

            if (PeepsData.Data[c].GettingHit != 0)
            {
                type = 103;
                PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;
                if (PeepsData.Data[c].HitPoints <= 0)
                {
                    PeepsData.Data[c].IsActive = false;
                    MapData.Clear_Baddie_XYBlock(PeepsData.Data[c].Start_XB, PeepsData.Data[c].Start_YB);
                    Create_Shatter(PeepsData.Data[c].Coords, PeepsData.Data[c].Type - 200);
                    SoundBank_Enemies.PlayCue("Enemy Splat");
                    PlayerData.Score += 500;
                }
                PeepsData.Data[c].GettingHit = 0;
                PeepsData.Data[c].Velocity.X *= -1;
            }
        }



        void Update_Character_SnakeDesert(int c)
        {
            Vector2 p;

            Vector2 t = new Vector2();

            long uniqueblock;
            long checkblock;

            long b = 0;

            int offset = 0;
            int t2 = 0;
            int bs = 0;

            int type = 3;

            // This is identical in movement and damage to the jungle snake. Only the caller
            // chooses which one runs.
            if (PeepsData.Data[c].Velocity.X < 0)
            {
                PeepsData.Data[c].Velocity.X = -1.25f;
            }
            else
            {
                PeepsData.Data[c].Velocity.X = 1.25f;
            }

            p = PeepsData.Data[c].Coords;
            t = p;

            p.Y += 8;
            p.X += PeepsData.Data[c].Velocity.X;

            for (int i = 1; i <= 2; i++)
            {
                b = MapData.GetBlock_Fo(p + new Vector2(0, 0));

                if (b != 0)
                {
                    t2 = (int)p.Y & 63;

                    bs = (int)p.X & 63;
                    offset = MapData.BlockData[b, bs];

                    if (t2 >= offset)
                    {
                        p.Y -= t2;
                        p.Y += (offset - 1);
                    }
                }
            }

            b = MapData.GetBlock_Fo(p + new Vector2(0, 2));

            uniqueblock = (long)MapData.GetBlock_Fo(p + new Vector2(-10, -10));
            checkblock = (long)MapData.GetBlock_Fo(p + new Vector2(10, -10));

            if (PeepsData.Data[c].Velocity.X > 0)
            {

                if (b != 0 & checkblock == 0)
                {
                    checkblock = (long)MapData.GetBlock_Fo(p + new Vector2(10, 20));
                    if (checkblock == 0)
                    {
                        checkblock = 1;
                    }
                    else
                    {
                        checkblock = 0;
                    }
                }

                if (checkblock != 0)
                {
                    if (checkblock != 3)
                    {
                        p.X = t.X;
                        PeepsData.Data[c].Velocity.X *= -1;
                    }
                }
            }
            else
            {
                if (PeepsData.Data[c].Velocity.X < 0)
                {
                    if (b != 0 & uniqueblock == 0)
                    {
                        uniqueblock = (long)MapData.GetBlock_Fo(p + new Vector2(-10, 20));
                        if (uniqueblock == 0)
                        {
                            uniqueblock = 1;
                        }
                        else
                        {
                            uniqueblock = 0;
                        }
                    }

                    if (uniqueblock != 0)
                    {
                        if (uniqueblock != 3)
                        {
                            p.X = t.X;
                            PeepsData.Data[c].Velocity.X *= -1;
                        }
                    }
                }
            }

            if (GameData.EDITOR_MODE == 0)
            {
                PeepsData.Data[c].Coords = p;
            }

            type = PeepsData.Data[c].Type;

            int frame = 0;

            frame = GLOBAL_COUNTER1 / 8 % 4;
            PeepsData.Data[c].Image = frame;


            if (GLOBAL_RANDOM.Next(1000) < 30)
            {
                Play_Enemies_Sound(c, "Snake");
            }

            if (PeepsData.Data[c].GettingHit != 0)
            {
                type = 103;
                PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;
                if (PeepsData.Data[c].HitPoints <= 0)
                {
                    PeepsData.Data[c].IsActive = false;
                    MapData.Clear_Baddie_XYBlock(PeepsData.Data[c].Start_XB, PeepsData.Data[c].Start_YB);
                    Create_Shatter(PeepsData.Data[c].Coords, PeepsData.Data[c].Type - 200);
                    SoundBank_Enemies.PlayCue("Enemy Splat");
                    PlayerData.Score += 500;
                }
                PeepsData.Data[c].GettingHit = 0;
                PeepsData.Data[c].Velocity.X *= -1;
            }
        }



        void Update_Character_BadSid(int c)
        {
            Vector2 p;
            Vector2 t = new Vector2();

            long uniqueblock;
            long checkblock;

            long b = 0;

            int offset = 0;
            int t2 = 0;
            int bs = 0;

            int type = 3;


            // Unlike the other walkers, this one keeps its stored velocity as it is, so its speed
            // is decided elsewhere.
            p = PeepsData.Data[c].Coords;
            t = p;

            p.Y += 8;
            p.X += PeepsData.Data[c].Velocity.X;

            for (int i = 1; i <= 2; i++)
            {
                b = MapData.GetBlock_Fo(p + new Vector2(0, 0));

                if (b != 0)
                {
                    t2 = (int)p.Y & 63;

                    bs = (int)p.X & 63;
                    offset = MapData.BlockData[b, bs];

                    if (t2 >= offset)
                    {
                        p.Y -= t2;
                        p.Y += (offset - 1);
                    }
                }
            }

            b = MapData.GetBlock_Fo(p + new Vector2(0, 2));

            uniqueblock = (long)MapData.GetBlock_Fo(p + new Vector2(-10, -10));
            checkblock = (long)MapData.GetBlock_Fo(p + new Vector2(10, -10));

            if (PeepsData.Data[c].Velocity.X > 0)
            {

                if (b != 0 & checkblock == 0)
                {
                    checkblock = (long)MapData.GetBlock_Fo(p + new Vector2(10, 20));
                    if (checkblock == 0)
                    {
                        checkblock = 1;
                    }
                    else
                    {
                        checkblock = 0;
                    }
                }

                if (checkblock != 0)
                {
                    if (checkblock != 3)
                    {
                        p.X = t.X;
                        PeepsData.Data[c].Velocity.X *= -1;
                    }
                }
            }
            else
            {
                if (PeepsData.Data[c].Velocity.X < 0)
                {
                    if (b != 0 & uniqueblock == 0)
                    {
                        uniqueblock = (long)MapData.GetBlock_Fo(p + new Vector2(-10, 20));
                        if (uniqueblock == 0)
                        {
                            uniqueblock = 1;
                        }
                        else
                        {
                            uniqueblock = 0;
                        }
                    }

                    if (uniqueblock != 0)
                    {
                        if (uniqueblock != 3)
                        {
                            p.X = t.X;
                            PeepsData.Data[c].Velocity.X *= -1;
                        }
                    }
                }
            }

            if (GameData.EDITOR_MODE == 0)
            {
                PeepsData.Data[c].Coords = p;
            }

            type = PeepsData.Data[c].Type;

            int frame = 0;


            // The animation only runs while the speed is above 0.29. Slower or stopped movement
            // keeps frame 0, which means the footstep below also plays every tick while the
            // creature is idle.
            if (PeepsData.Data[c].Velocity.X < -0.29f | PeepsData.Data[c].Velocity.X > 0.29f)
            {
                frame = GLOBAL_COUNTER1 / 3 % 16;
            }

            PeepsData.Data[c].Image = frame;

            // Footsteps fall on frames 0 and 8 of the 16-frame walk cycle, which is twice per
            // cycle.
            if (frame == 0 | frame == 8)
            {
                Play_Enemies_Sound(c, "ET footstep");
            }

            if (PeepsData.Data[c].GettingHit != 0)
            {
                type = 103;
                PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;
                if (PeepsData.Data[c].HitPoints <= 0)
                {
                    PeepsData.Data[c].IsActive = false;
                    MapData.Clear_Baddie_XYBlock(PeepsData.Data[c].Start_XB, PeepsData.Data[c].Start_YB);
                    Create_Shatter(PeepsData.Data[c].Coords, PeepsData.Data[c].Type - 200);
                    SoundBank_Enemies.PlayCue("Enemy Splat");
                    // This creature is worth 10000 points, compared with 500 for the small
                    // creatures.
                    PlayerData.Score += 10000;
                }
                PeepsData.Data[c].GettingHit = 0;
                PeepsData.Data[c].Velocity.X *= -1;



                // A hit lifts it 4 pixels and emits an upward particle, whether or not the hit is
                // fatal.
                PeepsData.Data[c].Coords.Y -= 4;
                Particle.Add(7, 0, PeepsData.Data[c].Coords, new Vector2(0, 0), new Vector2(0, -6), 0, 0, 10);
            }
        }



        void Update_Character_MovingBlock1(int c)
        {
            Vector2 Move;
            float Top;
            bool Standing;

            // A cell with no SxSy gives a NaN direction from Normalize. Such a block stays put.
            if (float.IsNaN(PeepsData.Data[c].Velocity.X) | float.IsNaN(PeepsData.Data[c].Velocity.Y))
            {
                PeepsData.Data[c].Velocity = new Vector2(0, 0);
            }

            // The velocity is one pixel a frame, so CountUpMAX frames cover the cell's SxSy in
            // blocks. Then the block turns back and counts again from 0.
            if (PeepsData.Data[c].CountUpMAX > 0 & PeepsData.Data[c].CountUp >= PeepsData.Data[c].CountUpMAX)
            {
                PeepsData.Data[c].Velocity *= -1;
                PeepsData.Data[c].CountUp = 0;
            }

            if (GameData.EDITOR_MODE == 0)
            {
                Move = PeepsData.Data[c].Velocity;

                // The block is drawn 96 wide and 64 high above its coordinates. The player stands
                // on it when the feet were on or above its top last frame and are at or below it
                // now. Standing feet are one pixel above the top, as on a map block.
                Top = PeepsData.Data[c].Coords.Y - 64;
                Standing = PlayerData.Velocity.Y >= 0 &
                    Math.Abs(PlayerData.Coords.X - PeepsData.Data[c].Coords.X) <= 48 &
                    PlayerData.Coords_Previous.Y <= Top &
                    PlayerData.Coords.Y >= Top - 1;

                PeepsData.Data[c].Coords += Move;

                if (Standing)
                {
                    PlayerData.Coords.Y = PeepsData.Data[c].Coords.Y - 64 - 1;
                    PlayerData.Velocity.Y = 0;
                    PlayerData.OnTheGround = true;

                    // The player is carried sideways unless a wall is in the way.
                    if (MapData.GetBlock_Fo(PlayerData.Coords + new Vector2(Move.X + 10 * Math.Sign(Move.X), -10)) == 0)
                    {
                        PlayerData.Coords.X += Move.X;
                    }
                }
            }

            // Weapons do not destroy it.
            PeepsData.Data[c].GettingHit = 0;
        }



        void Update_Character_FallingBlock1(int c)
        {
            float Top;
            bool Standing;
            long b;

            // Sprites.Draw takes the block sheet of the level's texture set from Image.
            PeepsData.Data[c].Image = GameData.Game_Texture_Set;

            // The block is drawn 128 by 128 above its coordinates, from 32 left of them to 96
            // right, so over its own cell and the one to the right. The player stands on it as on
            // the moving block.
            Top = PeepsData.Data[c].Coords.Y - 128;
            Standing = GameData.EDITOR_MODE == 0 &
                PlayerData.Velocity.Y >= 0 &
                Math.Abs(PlayerData.Coords.X - (PeepsData.Data[c].Coords.X + 32)) <= 64 &
                PlayerData.Coords_Previous.Y <= Top &
                PlayerData.Coords.Y >= Top - 1;

            if ((PeepsData.Data[c].CountUp >= 0 & PeepsData.Data[c].CountUp <= 1) | GameData.EDITOR_MODE != 0)
            {
                // Waiting, and always in the editor: CountUp is held at 0 and the cell's direction
                // (NaN for a cell with no SxSy) is not used. Being stood on starts 40 frames of
                // shaking, which Sprites.Draw does while CountUp is negative.
                PeepsData.Data[c].CountUp = 0;
                PeepsData.Data[c].Velocity = new Vector2(0, 0);
                if (Standing)
                {
                    PeepsData.Data[c].CountUp = -40;
                }
            }
            else if (PeepsData.Data[c].CountUp < 0)
            {
                // On the last shaking frame CountUp is set to 1, so it counts up from 2 and the
                // block never waits or shakes again.
                if (PeepsData.Data[c].CountUp == -1)
                {
                    PeepsData.Data[c].CountUp = 1;
                }
            }
            else
            {
                // Falling: gravity 0.5 a frame up to 8, less than a block, until the map is solid
                // under the middle of either of its two cells. It is then lifted onto that block's
                // surface, the higher one if both are solid, and falls again if the floor goes.
                PeepsData.Data[c].Velocity.Y += 0.5f;
                if (PeepsData.Data[c].Velocity.Y > 8) PeepsData.Data[c].Velocity.Y = 8;

                PeepsData.Data[c].Coords.Y += PeepsData.Data[c].Velocity.Y;

                for (int i = 0; i <= 64; i += 64)
                {
                    b = MapData.GetBlock_Fo(PeepsData.Data[c].Coords + new Vector2(i, 0));
                    if (b != 0)
                    {
                        PeepsData.Data[c].Coords.Y = (int)(PeepsData.Data[c].Coords.Y / 64) * 64 +
                            MapData.BlockData[b, (int)(PeepsData.Data[c].Coords.X + i) & 63];
                        PeepsData.Data[c].Velocity.Y = 0;
                    }
                }
            }

            if (Standing)
            {
                PlayerData.Coords.Y = PeepsData.Data[c].Coords.Y - 128 - 1;
                PlayerData.Velocity.Y = 0;
                PlayerData.OnTheGround = true;
            }

            // Weapons do not destroy it.
            PeepsData.Data[c].GettingHit = 0;
        }



        void Update_Character_Skull_LeftandRight(int c, bool b)
        {
            int Period = 120;

            // The throw period is the cell's CountUpMAX (SxSy length x 64 frames), or 120 frames
            // for a cell with no SxSy.
            if (PeepsData.Data[c].CountUpMAX > 0)
            {
                Period = PeepsData.Data[c].CountUpMAX;
            }

            // Sprites.Draw takes the block sheet of the level's texture set from Image. The skull
            // does not move; the cell's direction is not used.
            PeepsData.Data[c].Image = GameData.Game_Texture_Set;
            PeepsData.Data[c].Velocity = new Vector2(0, 0);

            // From 16 frames before a throw until it throws, it shows its throwing frame, which
            // Sprites.Draw picks while Velocity.Y is above 0.
            if (PeepsData.Data[c].CountUp >= Period - 16)
            {
                PeepsData.Data[c].Velocity.Y = 1;
            }

            if (PeepsData.Data[c].CountUp >= Period)
            {
                PeepsData.Data[c].CountUp = 0;

                if (GameData.EDITOR_MODE == 0)
                {
                    // Skull 241 throws a 401 stone to the left and 242 a 402 stone to the right,
                    // from the edge of its cell at 3 a frame for up to 200 frames. The stone
                    // flies level one pixel above the skull's floor, where a standing player's
                    // feet are, since it only hurts within 16 pixels of them.
                    Throw_Stone(PeepsData.Data[c].Coords + new Vector2(b ? -32 : 32, -1), b, 200);

                    Play_Enemies_Sound(c, "Spike Ball");
                }
            }

            if (PeepsData.Data[c].GettingHit != 0)
            {
                PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;
                if (PeepsData.Data[c].HitPoints <= 0)
                {
                    PeepsData.Data[c].IsActive = false;
                    MapData.Clear_Baddie_XYBlock(PeepsData.Data[c].Start_XB, PeepsData.Data[c].Start_YB);
                    // Type - 200 would pick the player's sheet for the pieces; 50 is the plain
                    // splash the bee boss uses.
                    Create_Shatter(PeepsData.Data[c].Coords, 50);
                    SoundBank_Enemies.PlayCue("Enemy Splat");
                    PlayerData.Score += 500;
                }
                PeepsData.Data[c].GettingHit = 0;
            }
        }



        /// <summary>
        /// A 401 stone to the left or a 402 to the right at 3 a frame, with its 405 flash. The
        /// flash is drawn centred half its size left of and its full size above its coordinates,
        /// so this centres it on the stone; its CountDown is its alpha.
        /// </summary>
        void Throw_Stone(Vector2 Stone, bool Left, int Life)
        {
            Particle.Add(Left ? 401 : 402, GameData.Game_Texture_Set, Stone, new Vector2(0, 0), new Vector2(Left ? -3 : 3, 0), 1.0f, 0, Life);
            Particle.Add(405, 0, Stone + new Vector2(32, 32), new Vector2(0, 0), new Vector2(0, 0), 1.0f, 0, 128);
        }



        void Update_Character_BOSS_ICE(int c)
        {
            Vector2 Coords = PeepsData.Data[c].Coords;
            Vector2 Home = new Vector2(PeepsData.Data[c].Start_XB * 64 + 32, PeepsData.Data[c].Start_YB * 64 + 64);
            Vector2 Stone;
            float Boss_Damage;

            // Coords are the middle of the boss (the 205 pixel sprite and the 256 pixel hit box
            // are centred on them). It glides toward the player at 1.25 a frame, stops at a wall
            // 110 to either side and stays within 8 blocks of its cell, and bobs 24 up and down
            // about its cell's foot every 120 ticks.
            if (PlayerData.Coords.X < Coords.X - 8 & MapData.GetBlock_Fo(Coords + new Vector2(-110, 0)) == 0)
            {
                Coords.X -= 1.25f;
            }
            if (PlayerData.Coords.X > Coords.X + 8 & MapData.GetBlock_Fo(Coords + new Vector2(110, 0)) == 0)
            {
                Coords.X += 1.25f;
            }
            if (Coords.X < Home.X - 512) Coords.X = Home.X - 512;
            if (Coords.X > Home.X + 512) Coords.X = Home.X + 512;

            Coords.Y = Home.Y + (float)Math.Sin(MathHelper.ToRadians(GLOBAL_COUNTER1 * 3)) * 24;

            // Every 150 frames, outside the editor and with the player on the ground within 640
            // across and 320 down or up, it sends a stone along the player's floor from under
            // itself toward the player, as the skulls throw them.
            if (PeepsData.Data[c].CountUp >= 150)
            {
                PeepsData.Data[c].CountUp = 0;

                Stone = new Vector2(Coords.X, PlayerData.Coords.Y);
                if (GameData.EDITOR_MODE == 0 & PlayerData.OnTheGround &
                    Math.Abs(PlayerData.Coords.X - Coords.X) < 640 &
                    Math.Abs(PlayerData.Coords.Y - Coords.Y) < 320)
                {
                    Throw_Stone(Stone, PlayerData.Coords.X < Coords.X, 250);
                }
            }

            PeepsData.Data[c].Coords = Coords;

            // Sprites.Draw cuts 190 x 165 frames 204 apart along the top of the sheet. Taken as
            // 1024 wide like the bee and pyramid boss sheets, it holds five, the last ending at
            // x 1006.
            PeepsData.Data[c].Image = (GLOBAL_COUNTER1 / 8) % 5;

            // The position is set above, not stepped by Velocity. A zero Velocity also keeps
            // Velocity.X from going below 0, which would pick another source rectangle.
            PeepsData.Data[c].Velocity = new Vector2(0, 0);

            if (PeepsData.Data[c].GettingHit != 0)
            {
                PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;

                if (PeepsData.Data[c].HitPoints <= 0)
                {
                    PeepsData.Data[c].IsActive = false;
                    MapData.Clear_Baddie_XYBlock(PeepsData.Data[c].Start_XB, PeepsData.Data[c].Start_YB);

                    Create_Shatter(PeepsData.Data[c].Coords, PeepsData.Data[c].Type - 200);
                    Create_Shatter(PeepsData.Data[c].Coords + new Vector2((GLOBAL_RANDOM.Next(120) - 60), (GLOBAL_RANDOM.Next(120) - 60)), PeepsData.Data[c].Type - 200);
                    Create_Shatter(PeepsData.Data[c].Coords + new Vector2((GLOBAL_RANDOM.Next(120) - 60), (GLOBAL_RANDOM.Next(120) - 60)), PeepsData.Data[c].Type - 200);

                    // As the other bosses, it opens the exit at the player's restore point.
                    MapData.SetBlock_Fo(PlayerData.Coords_RESTORE_POINT * 1, 89);

                    SoundBank_Enemies.PlayCue("Enemy Splat");

                    PlayerData.Score += 50000;
                }
                PeepsData.Data[c].GettingHit = 0;

                Particle.Add((short)Sprites.ID.BUBBLE, (byte)Sprites_Behaviour.FLY_AND_FADE,
                    PeepsData.Data[c].Coords, new Vector2(0, 0), new Vector2(0, -6), 0, 0, 10);
            }

            // Add to music: the bar shows the damage taken out of its 5000 hit points.
            Boss_Damage = (float)PeepsData.Data[c].HitPoints / 5000;

            if (Boss_Damage < 0)
                Boss_Damage = 0;

            if (Boss_Damage > 1)
                Boss_Damage = 1;

            Music_Track.SetVariable("Boss Damage", 1 - Boss_Damage);
        }
    }
}
