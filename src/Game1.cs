/*
 * Per-tick update routines for the enemy characters stored in PeepsData.Data (index c): two
 * bosses, a jellyfish, two kinds of fish and two bees, plus helpers that play positional sounds.
 * Each update copies Coords into Find and probes map blocks near it. It then moves, holds or backs
 * Find off, writes it back to Coords and sets the animation Image. Finally it applies any damage
 * left in GettingHit: it subtracts it from HitPoints and, when HitPoints reaches zero or below,
 * deactivates the character, clears its map block and adds score. Sounds go through Create_Volume
 * for distance attenuation, then FindFreeCue, which picks a slot in the shared Free_Sound_Cues
 * pool for a fresh cue. All of them share GLOBAL_RANDOM, GLOBAL_COUNTER1, PlayerData and MapData.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AoS
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        // Boss SPIDER
        void Update_Character_BOSS_SPIDER (int c)
        {

        // Find is the working position for this tick and is copied back into Coords once the
        // movement rules have run.
        Vector2         Find;
        Vector2         RestoreTo = new Vector2();
        long            Check_Down;
        long            CR;
        long            FloorCheck = 0;

            Find = PeepsData.Data[c].Coords;
            RestoreTo = Find;

     
            // The move uses the velocity left from the previous tick, so any velocity set further
            // down takes effect one tick later.
            Find = Find + PeepsData.Data[c].Velocity;
            // A nonzero foreground block 105 units along Y from the moved position counts as floor
            // contact in the falling phase.
            FloorCheck = MapData.GetBlock_Fo(Find + new Vector2(0, 105));

            Check_Down = MapData.GetBlock_Fo(Find + new Vector2(-300, 40));
            CR         = MapData.GetBlock_Fo(Find + new Vector2(+300, 40));

            // Under recieving damage
            if (PeepsData.Data[c].CountUp < 100)
            {
                // CountUp below 100 is the descent phase: values 91 to 99 drop back to 90, Y
                // velocity is 5, and X velocity is zero while CountUp is above 60. Otherwise X
                // velocity jitters: Next(20) gives 0..19, minus 10 gives -10..9, and halving gives
                // -5..4.5.
                if (PeepsData.Data[c].CountUp > 90) PeepsData.Data[c].CountUp = 90;
                PeepsData.Data[c].Velocity.Y = 5;
                if (PeepsData.Data[c].CountUp > 60) PeepsData.Data[c].Velocity.X = 0;
                else
                PeepsData.Data[c].Velocity.X = (GLOBAL_RANDOM.Next(20)-10)/2f;
                // Touching the floor ends the descent early by jumping CountUp to 100.
                if (FloorCheck != 0)
                {
                    // Hit the floor while under attack - shorten
                    PeepsData.Data[c].CountUp = 100;
                }
            }

            // Under recieving damage - hit floor
            if (PeepsData.Data[c].CountUp >= 100 && PeepsData.Data[c].CountUp < 300)
            {
                // From 100 up to 299 the boss stands still. This method never advances CountUp
                // itself, so leaving this phase depends on changes made outside it. From 300 to
                // 899 nothing here touches the velocity, so the last one is kept.
                PeepsData.Data[c].Velocity = new Vector2(0, 0);
            }

            // Under recieving damage - Over hit floor
            if ( PeepsData.Data[c].CountUp >= 900 )
            {
                // At 900 or more CountUp is pinned at 900 and the boss climbs by 1 unit per tick
                // until the restart check below fires.
                PeepsData.Data[c].CountUp = 900;
                PeepsData.Data[c].Velocity = new Vector2(0, -1);

                // There is a 7 in 1000 chance per tick of firing a web while climbing.
                if ( GLOBAL_RANDOM.Next (1000) < 7 )
                 {
                 // The aim point lies 230 units along Y from the boss with a random X spread of
                 // -100..99. Normalising (aim point - player) and scaling by -40 gives a vector of
                 // length 40 pointing from the aim point toward the player.
                 Vector2 V = Vector2.Normalize((Find +
                                                new Vector2(GLOBAL_RANDOM.Next (200)-100, 230))
                                               - PlayerData.Coords) * -40;

                 // The web is spawned as a new character 100 units along Y from the boss, with a
                 // random 0..49 argument, straight-flight behaviour and 250 as its last argument.
                 PeepsData.Add ( (short) ((int) Sprites.ID.THE_SPIDER_BOSS_WEB), 
                                 PeepsData.Data[c].Coords + new Vector2 (0, 100), V, GLOBAL_RANDOM.Next (50),
                                 (byte) Sprites_Behaviour.FLY_IN_STRAIGHT,
                                 250);   

                    if ( GLOBAL_RANDOM.Next (1000) > 1000 ) SoundBank_Enemies.PlayCue ("Boss Spider Web");
                }


                     // Restart
                     if ( Find.Y / 64 <= (PeepsData.Data[c].Start_YB-3) )
                     {
                     // Find.Y / 64 converts the position to a block row. Example: with Start_YB =
                     // 20 the restart fires once Y is at or above 17 * 64 = 1088 in that
                     // direction, and CountUp goes back to 0 to begin a new descent.
                     PeepsData.Data[c].CountUp = 0;
                     // In 75% of restarts the boss moves to one of four columns: Start_XB * 64
                     // plus 0, 300, 600 or 900 units.
                     if ( GLOBAL_RANDOM.Next(1000) < 750 )
                       {
                            Find.X      = (PeepsData.Data[c].Start_XB * 64);
                            Find.X      = Find.X + GLOBAL_RANDOM.Next(4) * 300;

                            if ( GLOBAL_RANDOM.Next (1000) < 1500 ) SoundBank_Enemies.PlayCue ("Boss Spider Descent");
                        }
                     }

            }

            // Writing Find here also stores any column change made by the restart.
            PeepsData.Data[c].Coords = Find;

        //=============================================
        // Gets Hit



        float Boss_Music_Factor = PeepsData.Data[c].HitPoints / 5000f;

          // The music variable follows the remaining health, set every tick whether or not the
          // boss is hit. HitPoints / 5000 is clamped to 0..1 and inverted, so 3750 HP gives 0.75
          // and a "Boss Damage" value of 0.25.
          if (Boss_Music_Factor < 0f) Boss_Music_Factor = 0f;
          if (Boss_Music_Factor > 1f) Boss_Music_Factor = 1f;
        Music_Track.SetVariable("Boss Damage", 1f - Boss_Music_Factor);

           // GettingHit holds the damage left for this tick; it is applied once and reset to zero
           // at the end of this block.
           if ( PeepsData.Data[c].GettingHit != 0 )
           {

             // There is about a one in three chance of a hiss on each tick that the boss takes
             // damage.
             if ( GLOBAL_RANDOM.Next (1000) < (333) ) SoundBank_Enemies.PlayCue ("Boss Spider Hiss");


               // Two blood sprays with different offsets, spreads, accelerations, slowdowns and
               // lifetimes are emitted near the boss.
               Particle.Add ((short) Sprites.ID.BLOOD, (byte) Sprites_Behaviour.FALL_AND_FADE,
               Find + new Vector2 (-120, 100+5) + new Vector2 (GLOBAL_RANDOM.Next(60)-30,GLOBAL_RANDOM.Next(40)-20),
               new Vector2 (0, 0), // Vel
               new Vector2 (0, -5.92f), // Accel
               0.975f, // slowdown
               0, // size up
               50 //time ?
               );

               Particle.Add ((short) Sprites.ID.BLOOD, (byte) Sprites_Behaviour.FALL_AND_FADE,
               Find + new Vector2 (-100, 115) + new Vector2 (GLOBAL_RANDOM.Next(40)-20,GLOBAL_RANDOM.Next(20)-10),
               new Vector2 (0, 0), // Vel
               new Vector2 (0, -2.62f), // Accel
               0.995f, // slowdown
               0, // size up
               40 //time ?
               );

                 PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;

                 if (PeepsData.Data[c].HitPoints <= 0)
                 {
                    // On death the boss is deactivated and its start block is cleared in the map.
                    PeepsData.Data[c].IsActive = false;
                    MapData.Clear_Baddie_XYBlock (PeepsData.Data [c].Start_XB, PeepsData.Data [c].Start_YB);
                    // Block value 89 is written into the foreground at the player's restore point.
                    MapData.SetBlock_Fo ((PlayerData.Coords_RESTORE_POINT*1), 89); // REPLACE
                    SoundBank_Enemies.PlayCue ("Enemy Splat");
                    PlayerData.Score += 50000;
                 }

                 // These run after Coords has been written, so the X reversal and the 4-unit Y
                 // nudge carry into the next tick.
                 PeepsData.Data[c].GettingHit       = 0;
                 PeepsData.Data[c].Velocity.X *= -1;
                 PeepsData.Data[c].Coords.Y  -= 4;
            }

        }

        //------------------------------------------------------------------
        // Boss SEAMONSTER 

        void Update_Character_BOSS_SEASNAKE (int c)
        {

        Vector2         Find;
        Vector2         RestoreTo = new Vector2();

        Vector2         V;

        //===========================================================================================
        // FISH

            Find      = PeepsData.Data[c].Coords;
            RestoreTo = Find;

            // The vertical bob is cos(GLOBAL_COUNTER1 * 4 degrees) * 0.25, so it swings within
            // ±0.25 and repeats every 90 counter ticks.
            PeepsData.Data[c].Velocity.Y = (float) (Math.Cos (MathHelper.ToRadians (GLOBAL_COUNTER1*4)) * 0.25f);


            // Under recieving damage
            if (PeepsData.Data[c].CountUp < 200)
            {
                PeepsData.Data[c].Velocity.X = -0.25f;
            } else 
            {
                PeepsData.Data[c].Velocity.X =  1;    
                PeepsData.Data[c].Velocity.Y = (float) (Math.Cos (MathHelper.ToRadians (GLOBAL_COUNTER1*4)) * 0.25f);
            }

            if (PeepsData.Data[c].CountUp >= 250)
            {
                 // AHEAD TO START
                 PeepsData.Data[c].CountUp = 0;

            }


            PeepsData.Data[c].Velocity.X *= 11;



            // Velocity.X is used as a horizontal offset from the spawn point, not as a speed.
            // sin(counter degrees) * 500 spans -500..500 and repeats every 360 ticks.
            PeepsData.Data[c].Velocity.X = (float) Math.Sin (MathHelper.ToRadians (GLOBAL_COUNTER1*1)) * 500;

            // Negative offsets are mirrored, so the offset stays in 0..500 and the snake sweeps
            // out and back twice per 360 ticks. Bubbles can only be spat during the mirrored half,
            // with a 2% chance per tick and only while the offset is under 100. Example: at
            // counter 190, sin(190°) ≈ -0.174 gives -86.8, which mirrors to 86.8 and qualifies.
            if ( PeepsData.Data[c].Velocity.X < 0 ) 
            {
                PeepsData.Data[c].Velocity.X *= -1;

                if (GLOBAL_RANDOM.Next (1000) < (20) && PeepsData.Data[c].Velocity.X < 100) 
                {
                 // Like the spider's web, this gives a length-40 vector from a point below the
                 // snake toward the player.
                 V = Vector2.Normalize((Find +
                                        new Vector2(GLOBAL_RANDOM.Next (200)-100, 230))
                                       - PlayerData.Coords) * -40;

                 PeepsData.Add ( (short) ((int) Sprites.ID.EEL_BUBBLES),
                                 PeepsData.Data[c].Coords + new Vector2 (0, 10), V, GLOBAL_RANDOM.Next (10),
                                 (byte) Sprites_Behaviour.FLY_IN_STRAIGHT,
                                 250);  
                  // Unlike the other enemy sounds in this file, the cue plays directly from the
                  // sound bank, with no distance volume and no pool slot.
                  SoundBank_Enemies.PlayCue ("Eel Bubbles");
                }
            }


            // The position is rebuilt each tick from the spawn block rather than accumulated.
            // Example: Start_XB = 10 and an offset of 250 give 640 + 250 - 480 = 410. The ±0.25
            // bob is added to Start_YB * 64 + 70.
            Find.X      = (PeepsData.Data[c].Start_XB * 64) + PeepsData.Data[c].Velocity.X - 480;
            Find.Y      = (PeepsData.Data[c].Start_YB * 64) + PeepsData.Data[c].Velocity.Y + 70;

            // Zeroing the velocity is harmless because Find is computed absolutely, and it leaves
            // nothing over for the next tick.
            PeepsData.Data[c].Velocity = new Vector2(0, 0);

            PeepsData.Data[c].Coords = Find;

        //------------------------
        // Gets Hit


        float Boss_Music_Factor = PeepsData.Data[c].HitPoints / 2000f;

          if (Boss_Music_Factor < 0f) Boss_Music_Factor = 0f;
          if (Boss_Music_Factor > 1f) Boss_Music_Factor = 1f;
        Music_Track.SetVariable("Boss Damage", 1f - Boss_Music_Factor);

           if ( PeepsData.Data[c].GettingHit != 0 )
           {
                 PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;

                 if (PeepsData.Data[c].HitPoints <= 0)
                 {
                    PeepsData.Data[c].IsActive = false;
                    MapData.Clear_Baddie_XYBlock (PeepsData.Data [c].Start_XB, PeepsData.Data [c].Start_YB);

                    // The kill counter lives on PeepsData. Only the kill that brings it to 3 or
                    // more writes block 89 at the restore point; earlier kills skip that write.
                    PeepsData.Current_Number_Of_BossesKILLED ++;


                    if (PeepsData.Current_Number_Of_BossesKILLED >= 3)
                    {
                        MapData.SetBlock_Fo ((PlayerData.Coords_RESTORE_POINT*1), 89); // REPLACE
                    }
                    SoundBank_Enemies.PlayCue ("Enemy Splat");
                    PlayerData.Score += 15000;
                 }

                 PeepsData.Data[c].GettingHit       = 0;
            }

        }


        /// <summary>
        /// The jellyfish drifts only where the background block above it holds the value 50 and the
        /// foreground there is empty. Otherwise it steps back and picks a new random drift.
        /// </summary>
        void Update_Character_JellyFish (int c)
        {

          // The jellyfish drift draws from GLOBAL_RANDOM, so jellyfish that hit a wall in the
          // same tick each get their own.
          Random    rnd = GLOBAL_RANDOM;

        Vector2         Find;
        Vector2         RestoreTo = new Vector2();
        long            Check_Down;
        long            FloorCheck = 0;

        //===========================================================================================
        // FISH

            Find = PeepsData.Data[c].Coords;
            RestoreTo = Find;

            // Both probes sample the same point, 32 units along -Y from the jellyfish: Check_Down
            // reads the background layer and FloorCheck reads the foreground.
            Check_Down = MapData.GetBlock_Ba(Find + new Vector2(0, -32));
            FloorCheck = MapData.GetBlock_Fo(Find + new Vector2(0, -32));

            if ( (Check_Down == 50) && (FloorCheck == 0) ) // water
            {
                // A constant 0.05 pull along -Y is added on top of the velocity each tick spent in
                // water.
                Find.Y -= 0.05f;
                Find = Find + PeepsData.Data[c].Velocity/1;
            }
            else
            {
            // When blocked, the jellyfish restarts from the saved position and backs off by one
            // velocity step. Each new velocity component is (0..1999 - 1000) / 1000 * 0.75, which
            // lies in [-0.75, 0.75).
            Find = RestoreTo;
            Find = Find - PeepsData.Data[c].Velocity/1;
            PeepsData.Data[c].Velocity = new Vector2 ((((float) rnd.Next(2000)-1000)/1000), (((float) rnd.Next(2000)-1000)/1000)) * 0.75f;
            }

            PeepsData.Data[c].Coords = Find;

            // ANIMATE
            int ani         = GLOBAL_COUNTER1 / 10;
            // The animation shows each of 8 frames for 10 counter ticks, so a full cycle takes 80
            // ticks.
            ani = ani %8;

            PeepsData.Data[c].Image     = ani;

            // The roll happens on every tick of frame 0, so each 80-tick cycle gets ten 30%
            // chances at the sound.
            if ( ani == 0 && GLOBAL_RANDOM.Next (1000) < 300 )
             {
                Play_Enemies_Sound (c, "Jellyfish");
             }


           if ( PeepsData.Data[c].GettingHit != 0 )
           {
                 PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;

                 if (PeepsData.Data[c].HitPoints <= 0)
                 {
                    PeepsData.Data[c].IsActive = false;
                    MapData.Clear_Baddie_XYBlock (PeepsData.Data [c].Start_XB, PeepsData.Data [c].Start_YB);
                    Create_Shatter (PeepsData.Data[c].Coords, PeepsData.Data[c].Type - 200);
                    SoundBank_Enemies.PlayCue ("Enemy Splat");


                    PlayerData.Score += 2500;

                 }

                 PeepsData.Data[c].GettingHit       = 0;
                 // Reversing X and shifting Y by 1 move the jellyfish slightly after the hit, and
                 // a single bubble particle marks it.
                 PeepsData.Data[c].Velocity.X *= -1;
                 PeepsData.Data[c].Coords.Y  -= 1;

                 Particle.Add ((short) Sprites.ID.BUBBLE, (byte) Sprites_Behaviour.FLY_AND_FADE,
                 PeepsData.Data[c].Coords - new Vector2 (0,0),
                 new Vector2 (0, 0), // Vel
                 new Vector2 (0, -6), // Accel
                 0, // slowdown
                 0, // size up
                 10 // time ?
                 );
            }

        }




        /// <summary>
        /// The piranha chases the player through water, checking the blocks on each side so that it
        /// slides along walls.
        /// </summary>
        void Update_Character_Pirana_Fish (int c)
        {

        Vector2         Find;
        Vector2         RestoreTo = new Vector2();
        long            Check_Down;
        long            FloorCheck = 0;

        long            CheckL;
        long            CheckR;

        long            CheckU;
        long            CheckD;

        //===========================================================================================
        // FISH

            Find = PeepsData.Data[c].Coords;
            RestoreTo = Find;

            // Check_Down and FloorCheck sample the centre point at -32. CheckL and CheckR look 16
            // units to either side of it, and CheckU and CheckD look 16 units above and below it
            // (-48 and -16).
            Check_Down = MapData.GetBlock_Ba(Find + new Vector2(0, -32));
            FloorCheck = MapData.GetBlock_Fo(Find + new Vector2(0, -32));

            CheckL = MapData.GetBlock_Fo(Find + new Vector2(-16, -32));
            CheckR = MapData.GetBlock_Fo(Find  + new Vector2(+16, -32));

            CheckU = MapData.GetBlock_Fo(Find + new Vector2(0, -48));
            CheckD = MapData.GetBlock_Fo(Find  + new Vector2(0, -16));

            // There is a 1% chance per tick of treating the spot as dry. The piranha then holds
            // still that tick, and its velocity is not recomputed.
            if ( GLOBAL_RANDOM.Next (10000) < 100 ) Check_Down = 0;

            if ( (Check_Down == 50) && (FloorCheck == 0) ) // water
            {
                // Each axis moves only if the foreground block on that side is empty, so a blocked
                // axis stops while the other keeps going.
                if (CheckL == 0  &&  PeepsData.Data[c].Velocity.X < 0)
                {
                     Find.X += ((1f) * PeepsData.Data[c].Velocity.X) / 1;
                }

                if (CheckR == 0  &&  PeepsData.Data[c].Velocity.X > 0)
                {
                     Find.X += ((1f) * PeepsData.Data[c].Velocity.X) / 1;
                }

                if ( (CheckU == 0 && PeepsData.Data[c].Velocity.Y < 0) )
                {
                     Find.Y += ((1f) * PeepsData.Data[c].Velocity.Y) / 1;
                }

                if ( (CheckD == 0 && PeepsData.Data[c].Velocity.Y > 0) )
                {
                     Find.Y += ((1f) * PeepsData.Data[c].Velocity.Y) / 1;
                }
                
                // The chase velocity is computed from the position before this tick's move,
                // pointing toward the player at speed 1.5, and is applied on the next tick.
                PeepsData.Data[c].Velocity = Vector2.Normalize (PeepsData.Data[c].Coords - PlayerData.Coords) * -1.5f;
            }
            else
            {
                // Outside water the piranha stays where it was and keeps its old velocity.
                Find = RestoreTo;
            }
            PeepsData.Data[c].Coords = Find;

            // ANIMATE
            int ani = 4*36; 

            // The image is fixed at 4 * 36 = 144, so there is no frame animation.
            PeepsData.Data[c].Image     = ani;


            // There is a 1.5% chance per tick of a sound, attenuated by distance from the player.
            if ( GLOBAL_RANDOM.Next (1000) < 15 )
             {
                Play_Enemies_Sound (c, "Pirahna");
             }


        //------------------------
        // Gets Hit


           if ( PeepsData.Data[c].GettingHit != 0 )
           {
                 PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;

                 if (PeepsData.Data[c].HitPoints <= 0)
                 {
                    PeepsData.Data[c].IsActive = false;
                    MapData.Clear_Baddie_XYBlock (PeepsData.Data [c].Start_XB, PeepsData.Data [c].Start_YB);
                    Create_Shatter (PeepsData.Data[c].Coords, PeepsData.Data[c].Type - 200);
                    SoundBank_Enemies.PlayCue ("Enemy Splat");
                    PlayerData.Score += 750;
                 }

                 PeepsData.Data[c].GettingHit       = 0;
                 // The X reversal lasts only until the next in-water tick, which recomputes the
                 // chase velocity.
                 PeepsData.Data[c].Velocity.X *= -1;

                 Particle.Add ((short) Sprites.ID.BUBBLE, (byte) Sprites_Behaviour.FLY_AND_FADE,
                 PeepsData.Data[c].Coords - new Vector2 (0,0),
                 new Vector2 (0, 0), // Vel
                 new Vector2 (0, -6), // Accel
                 0, // slowdown
                 0, // size up
                 10 // time ?
                 );
            }

        }



        /// <summary>
        /// The nice fish wanders in water at a fixed speed and bounces off anything that is not
        /// open water. It never steers toward the player.
        /// </summary>
        void Update_Character_Nice_Fish (int c)
        {

        Vector2         Find;
        Vector2         RestoreTo = new Vector2();
        long            Check_Down;
        long            FloorCheck = 0;

        //===========================================================================================
        // FISH

            Find = PeepsData.Data[c].Coords;
            RestoreTo = Find;

            Check_Down = MapData.GetBlock_Ba(Find + new Vector2(0, -32));
            FloorCheck = MapData.GetBlock_Fo(Find + new Vector2(0, -32));

            // As with the piranha, a 1% chance per tick treats the spot as dry and triggers a
            // bounce.
            if ( GLOBAL_RANDOM.Next (10000) < 100 ) Check_Down = 0;

            if ( (Check_Down == 50) && (FloorCheck == 0) ) // water
            {
                Find.Y -= 0.05f;
                Find = Find + PeepsData.Data[c].Velocity/1;
                // The velocity is renormalised to 1.75 after the move. A bounce velocity of at
                // most about 0.75 * √2 ≈ 1.06 therefore becomes full speed from the next tick on.
                PeepsData.Data[c].Velocity = Vector2.Normalize (PeepsData.Data[c].Velocity) * 1.75f;
            }
            else
            {
            Find = RestoreTo;
            // Blocked: the fish returns to the saved spot, backs off one step and takes a random
            // velocity in [-0.75, 0.75) per axis.
            Find = Find - PeepsData.Data[c].Velocity/1;
            PeepsData.Data[c].Velocity = new Vector2 ((((float) GLOBAL_RANDOM.Next(2000)-1000)/1000), (((float) GLOBAL_RANDOM.Next(2000)-1000)/1000)) * 0.75f;
            }
            PeepsData.Data[c].Coords = Find;

            // ANIMATE
            int ani = 4*36;

            PeepsData.Data[c].Image     = ani;


        //------------------------
        // Gets Hit


           if ( PeepsData.Data[c].GettingHit != 0 )
           {
                 PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;

                 if (PeepsData.Data[c].HitPoints <= 0)
                 {
                    PeepsData.Data[c].IsActive = false;
                    MapData.Clear_Baddie_XYBlock (PeepsData.Data [c].Start_XB, PeepsData.Data [c].Start_YB);
                    Create_Shatter (PeepsData.Data[c].Coords, PeepsData.Data[c].Type - 200);
                    SoundBank_Enemies.PlayCue ("Enemy Splat");
                    // The nice fish awards the lowest score of the enemies here.
                    PlayerData.Score += 250;
                 }

                 PeepsData.Data[c].GettingHit       = 0;
                 PeepsData.Data[c].Velocity.X *= -1;

                 Particle.Add ((short) Sprites.ID.BUBBLE, (byte) Sprites_Behaviour.FLY_AND_FADE,
                 PeepsData.Data[c].Coords - new Vector2 (0,0),
                 new Vector2 (0, 0), // Vel
                 new Vector2 (0, -6), // Accel
                 0, // slowdown
                 0, // size up
                 10 // time ?
                 );
            }

        }








        /// <summary>
        /// The small bee flies only outside water: the background must not be 50 and the foreground
        /// must be empty, the reverse of the fish test.
        /// </summary>
        void Update_Character_Bee_Small (int c)
        {

        Vector2         Find;
        Vector2         RestoreTo = new Vector2();
        long            Check_Down;
        long            FloorCheck = 0;

            Find = PeepsData.Data[c].Coords;
            RestoreTo = Find;


            Check_Down = MapData.GetBlock_Ba(Find + new Vector2(0, -20));
            FloorCheck = MapData.GetBlock_Fo(Find + new Vector2(0, -20));


            if ( (Check_Down != 50) && (FloorCheck == 0) ) // out of water
            {
                Find = Find + PeepsData.Data[c].Velocity/1;
                // Each axis reverses at random, 0.8% per tick for X and 1% for Y.
                if ( GLOBAL_RANDOM.Next(1000) < 8 ) PeepsData.Data[c].Velocity.X *= -1;
                if ( GLOBAL_RANDOM.Next(1000) < 10 ) PeepsData.Data[c].Velocity.Y *= -1;

                // In 30% of ticks the speed is scaled by (0..999 + 500) / 1000, a factor of 0.5 up
                // to 1.499.
                if ( GLOBAL_RANDOM.Next(1000) < 300 ) PeepsData.Data[c].Velocity *= (((float) GLOBAL_RANDOM.Next(1000)+500)/1000);

                // Half the time, if the player is within 600 units, the bee gains 0.045 of
                // velocity toward the player.
                if ( GLOBAL_RANDOM.Next(1000) < 500 ) 
                { 
                    Vector2 V = PlayerData.Coords - PeepsData.Data[c].Coords;
                    if ( V.Length() < 600 )
                    {
                    Vector2 Dir = Vector2.Normalize (V);
                    PeepsData.Data[c].Velocity += Dir * 0.045f;
                    }
                }

                // Speed is clamped to 1.25..8. The lower bound lifts a slow bounce velocity back
                // to a minimum flying speed.
                if ( PeepsData.Data[c].Velocity.Length() > 8 ) 
                    PeepsData.Data[c].Velocity = Vector2.Normalize (PeepsData.Data[c].Velocity) * 8;
                if ( PeepsData.Data[c].Velocity.Length() < 1.25f ) 
                    PeepsData.Data[c].Velocity = Vector2.Normalize (PeepsData.Data[c].Velocity) * 1.25f;
            }
            else
            {
            Find = RestoreTo;
            Find = Find - PeepsData.Data[c].Velocity/1;
            PeepsData.Data[c].Velocity = new Vector2 ((((float) GLOBAL_RANDOM.Next(2000)-1000)/1000), (((float) GLOBAL_RANDOM.Next(2000)-1000)/1000)) * 0.75f;
            }
            PeepsData.Data[c].Coords = Find;

            // ANIMATE
            int ani = (GLOBAL_COUNTER1*3)%16;

            // The frame advances by 3 each tick, mod 16. Because 3 and 16 share no factor, all 16
            // frames are visited every 16 ticks.
            PeepsData.Data[c].Image     = ani;

            // Fly SOUND

            if ( PeepsData.Data[c].IsActive == true   &&   ani == 10   &&   GLOBAL_RANDOM.Next (1000) < 23 )
             {
                // ani equals 10 on one tick in every 16, and that tick has a 2.3% chance of the
                // buzz.
                Play_Enemies_Sound (c, "Small Bee");
             }


        //------------------------
        // Gets Hit


           if ( PeepsData.Data[c].GettingHit != 0 )
           {
                 PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;

                 if (PeepsData.Data[c].HitPoints <= 0)
                 {
                    PeepsData.Data[c].IsActive = false;
                    MapData.Clear_Baddie_XYBlock (PeepsData.Data [c].Start_XB, PeepsData.Data [c].Start_YB);
                    Create_Shatter (PeepsData.Data[c].Coords, PeepsData.Data[c].Type - 200);
                    SoundBank_Enemies.PlayCue ("Enemy Splat");
                    PlayerData.Score += 1500;
                 }

                 PeepsData.Data[c].GettingHit       = 0;
                 // Reversing X and adding a bubble particle give hit feedback. The small bee has
                 // no Y nudge.
                 PeepsData.Data[c].Velocity.X *= -1;

                 Particle.Add ((short) Sprites.ID.BUBBLE, (byte) Sprites_Behaviour.FLY_AND_FADE,
                 PeepsData.Data[c].Coords - new Vector2 (0,0),
                 new Vector2 (0, 0), // Vel
                 new Vector2 (0, -6), // Accel
                 0, // slowdown
                 0, // size up
                 10 // time ?
                 );
            }

        }


    /// <summary>
    /// Scans the 50-slot cue pool for the first slot whose cue is disposed or stopped, stops it
    /// immediately (a disposed cue cannot be stopped) and returns its index. When every slot is
    /// busy it returns 0, so the cue in slot 0 is replaced by the caller.
    /// </summary>
    int         FindFreeCue()
    {

    int Active_Cue = 0;

    // Only slots 0..49 are scanned, so Free_Sound_Cues must hold at least 50 entries.
    for (int i=0; i<50; i++)
    {
        if (Free_Sound_Cues[i].IsDisposed || Free_Sound_Cues[i].IsStopped)
        {
             Active_Cue = i;
             if (!Free_Sound_Cues[Active_Cue].IsDisposed)
                             Free_Sound_Cues[Active_Cue].Stop (Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
             return Active_Cue;
        }
    }

    // When every slot is busy, slot 0's reference is overwritten by the caller without being
    // stopped here.
    return 0;
    }


        /// <summary>
        /// Plays an environment cue at a world position and skips it when it would be too quiet.
        /// </summary>
        void     Play_Environment_Sound ( Vector2 SoundPos, string CueName)
        {

        float Vol1 = 1;


            //--------------------------------
            // VOLUME
            Vol1 = Create_Volume (SoundPos);
            // With Create_Volume's linear falloff over 600 units, volumes under 0.2 mean the sound
            // is more than 480 units from the player.
            if (Vol1 < 0.2f) return;

            //--------------------------------
            // FIND EMPTY CUE!
            
            int      Active_Cue = FindFreeCue();

            // The slot gets a fresh cue from the environment bank, and "Distance" is set before
            // Play so the cue starts at the attenuated level.
            Free_Sound_Cues [Active_Cue] = SoundBank_Environment.GetCue (CueName);
            Free_Sound_Cues [Active_Cue].SetVariable ("Distance", Vol1);               
                       Free_Sound_Cues [Active_Cue].Play();

        }


        /// <summary>
        /// Baddy_Ref picks the character whose position sets the volume. A negative value skips
        /// attenuation and plays at full volume 1.
        /// </summary>
        void     Play_Enemies_Sound (int Baddy_Ref, string CueName)
        {

        float Vol1 = 1;

            //--------------------------------
            // VOLUME
            if (Baddy_Ref >= 0) Vol1 = Create_Volume (PeepsData.Data[Baddy_Ref].Coords);
            if (Vol1 < 0.2f) return;


            //--------------------------------
            // FIND EMPTY CUE!
            
            int      Active_Cue = FindFreeCue();

         // Enemy cues share the same 50-slot pool as environment and weapon sounds.
         Free_Sound_Cues [Active_Cue] = SoundBank_Enemies.GetCue (CueName);
                       Free_Sound_Cues [Active_Cue].SetVariable ("Distance", Vol1);               
                       Free_Sound_Cues [Active_Cue].Play();
        }



        void     Play_Weapons_Sound (int Baddy_Ref, string CueName)
        {

        float Vol1 = 1;

            //--------------------------------
            // VOLUME
            if (Vol1 < 0.2f) return;


            //--------------------------------
            // FIND EMPTY CUE!
            
            int      Active_Cue = FindFreeCue();

         // Vol1 keeps its starting value of 1, so weapon cues always get a "Distance" of 1 and
         // play through the shared pool.
         Free_Sound_Cues [Active_Cue] = SoundBank_Weapons.GetCue (CueName);
                       Free_Sound_Cues [Active_Cue].SetVariable ("Distance", Vol1);               
                       Free_Sound_Cues [Active_Cue].Play();
        }



        /// <summary>
        /// Returns 1 - min(distance / 600, 1), which is never negative. Example: 300 units gives
        /// 0.5, and 600 or more gives 0.
        /// </summary>
        float Create_Volume (Vector2 RelPos)
        {
          float Vol = 0;

            // SIDD DIST
            RelPos = RelPos - PlayerData.Coords;
            float VolD = RelPos.Length();

            VolD = VolD / 600;

            if (VolD > 1) VolD = 1;

            Vol  = 1-VolD;
             return Vol;
        }

        /// <summary>
        /// Same flight model as the small bee, but it chases from up to 1000 units, 57.5% of the
        /// time, with 0.075 of acceleration, and its speed is clamped to 1.5..5.
        /// </summary>
        void Update_Character_Bee_Big (int c)
        {

        Vector2         Find;
        Vector2         RestoreTo = new Vector2();
        long            Check_Down;
        long            FloorCheck = 0;

            Find = PeepsData.Data[c].Coords;
            RestoreTo = Find;


            Check_Down = MapData.GetBlock_Ba(Find + new Vector2(0, -20));
            FloorCheck = MapData.GetBlock_Fo(Find + new Vector2(0, -20));


            if ( (Check_Down != 50) && (FloorCheck == 0) ) // out of water
            {
                Find = Find + PeepsData.Data[c].Velocity/1;
                if ( GLOBAL_RANDOM.Next(1000) < 8 ) PeepsData.Data[c].Velocity.X *= -1;
                if ( GLOBAL_RANDOM.Next(1000) < 10 ) PeepsData.Data[c].Velocity.Y *= -1;

                if ( GLOBAL_RANDOM.Next(1000) < 300 ) PeepsData.Data[c].Velocity *= (((float) GLOBAL_RANDOM.Next(1000)+500)/1000);

                if ( GLOBAL_RANDOM.Next(1000) < 575 ) 
                { 
                    Vector2 V = PlayerData.Coords - PeepsData.Data[c].Coords;
                    if ( V.Length() < 1000 )
                    {
                    Vector2 Dir = Vector2.Normalize (V);
                    PeepsData.Data[c].Velocity += Dir * 0.075f;
                    }
                }

                // The lower maximum of 5 (against the small bee's 8) keeps the big bee slower
                // despite its stronger pull toward the player.
                if ( PeepsData.Data[c].Velocity.Length() > 5 )
                    PeepsData.Data[c].Velocity = Vector2.Normalize (PeepsData.Data[c].Velocity) * 5;
                if ( PeepsData.Data[c].Velocity.Length() < 1.5f )
                    PeepsData.Data[c].Velocity = Vector2.Normalize (PeepsData.Data[c].Velocity) * 1.5f;

            }
            else
            {
            Find = RestoreTo;
            Find = Find - PeepsData.Data[c].Velocity/1;
            PeepsData.Data[c].Velocity = new Vector2 ((((float) GLOBAL_RANDOM.Next(2000)-1000)/1000), (((float) GLOBAL_RANDOM.Next(2000)-1000)/1000)) * 0.75f;
            }
            PeepsData.Data[c].Coords = Find;

            // ANIMATE
            int ani = (GLOBAL_COUNTER1*3)%16;

            PeepsData.Data[c].Image     = ani;

            // Frame 0 also comes round once every 16 ticks, with a 20% chance of the big bee's
            // sound.
            if ( ani == 0 && GLOBAL_RANDOM.Next (1000) < 200 )
             {
                Play_Enemies_Sound (c, "Big Bee");
             }


        //------------------------
        // Gets Hit


           if ( PeepsData.Data[c].GettingHit != 0 )
           {
                 PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;

                 if (PeepsData.Data[c].HitPoints <= 0)
                 {
                    PeepsData.Data[c].IsActive = false;
                    MapData.Clear_Baddie_XYBlock (PeepsData.Data [c].Start_XB, PeepsData.Data [c].Start_YB);
                    Create_Shatter (PeepsData.Data[c].Coords, PeepsData.Data[c].Type - 200);

                     SoundBank_Enemies.PlayCue ("Enemy Splat");
                    PlayerData.Score += 7500;
                 }

                 PeepsData.Data[c].GettingHit       = 0;
                 PeepsData.Data[c].Velocity.X *= -1;
                 // The 2-unit Y shift after a hit is applied to Coords directly, so it lasts into
                 // the next tick.
                 PeepsData.Data[c].Coords.Y  -= 2;

                 Particle.Add ((short) Sprites.ID.BUBBLE, (byte) Sprites_Behaviour.FLY_AND_FADE,
                 PeepsData.Data[c].Coords - new Vector2 (0,0),
                 new Vector2 (0, 0), // Vel
                 new Vector2 (0, -6), // Accel
                 0, // slowdown
                 0, // size up
                 10 // time ?
                 );
            }

        }
    }
}
