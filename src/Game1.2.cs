/*
 * Per-tick update routines for six enemy kinds, each taking an index into PeepsData.Data and
 * reading and writing that entry in place. The walkers copy the stored position, shift it down and
 * across, snap it onto sloped block tops through MapData.BlockData, then reverse at walls and
 * ledges before writing it back. The flying boss instead moves one axis at a time and undoes any
 * axis whose elliptical probe touches a block. Every routine then sets the animation frame from
 * GLOBAL_COUNTER1 and applies pending GettingHit damage, removing the enemy at zero hit points.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace AoS
{
    public partial class Game1 : Game
    {
		/// <summary>
		/// Moves the flying boss: random steering and a pull toward the player, a dive phase while
		/// CountUp is negative, speed clamped to 1.5..5, per-axis block collision, spawning, and
		/// hit handling that feeds the music variable.
		/// </summary>
		void Update_Character_Bee_Big_BOSS(int c)
		{

			Vector2 Coords = PeepsData.Data[c].Coords;

			Vector2 OldCoords = new Vector2(0f, 0f);

			long Check_block = 0;


			// Random acts //

			if (GLOBAL_RANDOM.Next(1000) < 8)
			{
			}


			// 3 in 1000 ticks the vertical direction flips.
			if (GLOBAL_RANDOM.Next(1000) < 3)
			{
				PeepsData.Data[c].Velocity.Y *= -1;
			}

			// 200 in 1000 ticks the speed is scaled by (Next(1000)+500)/1000, a factor from 0.5 to
			// 1.499; for example, a draw of 250 gives 0.75.
			if (GLOBAL_RANDOM.Next(1000) < 200)
			{
				PeepsData.Data[c].Velocity *= ((float)((GLOBAL_RANDOM.Next(1000) + 500) / 1000f));
			}

			// About half of all ticks add a 0.55 push toward a point 150 pixels below the player's
			// coordinates, but only when that point is closer than 10000.
			if (GLOBAL_RANDOM.Next(1000) < 505)
			{
				Vector2 MyV = (PlayerData.Coords - PeepsData.Data[c].Coords) + new Vector2(0, 150);
				if (MyV.Length() < 10000)
				{
					Vector2 MyV2 = Vector2.Normalize(MyV);

					PeepsData.Data[c].Velocity += MyV2 * 0.55f;
				}
			}

			// While CountUp is negative the boss dives: upward motion is replaced by 2, gravity of
			// 0.25 is added and horizontal motion stops. CountUp is not advanced here; it is only
			// set, to -600, after a hit.
			if (PeepsData.Data[c].CountUp < 0)
			{

				if (PeepsData.Data[c].Velocity.Y < 0)
					PeepsData.Data[c].Velocity.Y = 2;

				PeepsData.Data[c].Velocity += new Vector2(0f, 0.25f);

				PeepsData.Data[c].Velocity.X = 0f;



			}


			// The two clamps keep the speed between 1.5 and 5 without changing direction.
			if (PeepsData.Data[c].Velocity.Length() > 5f)
			{
				PeepsData.Data[c].Velocity = Vector2.Normalize(PeepsData.Data[c].Velocity) * 5;

			}

			if (PeepsData.Data[c].Velocity.Length() < 1.5f)
			{
				PeepsData.Data[c].Velocity = Vector2.Normalize(PeepsData.Data[c].Velocity) * 1.5f;

			}


			// X
			bool Block_Hit = false;

			OldCoords.X = Coords.X;



			Coords.X += PeepsData.Data[c].Velocity.X;
			Vector2 bob = new Vector2(0f, 0f);


			// Probes 90 points on an ellipse 175 wide and 43.75 tall around the new position; a
			// nonzero block at any of them undoes the X move.
			for (int Angle = 0; Angle < 360; Angle += 4)
			{
				bob.X = ((float)Math.Sin((double)MathHelper.ToRadians((float)Angle)));
				bob.Y = ((float)Math.Cos((double)MathHelper.ToRadians((float)Angle))) / 4f;
				Check_block = MapData.GetBlock_Fo(Coords + (bob * 175));

				if (Check_block != 0)
					Block_Hit = true;
			}



			// Only the blocked axis is undone and the velocity keeps its value, so the boss stays
			// pressed against the wall until steering changes it.
			if (Block_Hit == true)
			{
				Coords.X = OldCoords.X;

				if (GLOBAL_RANDOM.Next(1000) < 80)
				{

				}

				if (GLOBAL_RANDOM.Next(1000) < 80)
				{

				}


			}

			//Y

			Block_Hit = false;

			OldCoords.Y = Coords.Y;

			Coords.Y += PeepsData.Data[c].Velocity.Y;
			bob = new Vector2(0f, 0f);

			// The Y probe uses the same ellipse turned upright: 43.75 across and 175 tall.
			for (int Angle = 0; Angle < 360; Angle += 4)
			{
				bob.X = ((float)Math.Sin((double)MathHelper.ToRadians((float)Angle))) / 4f;
				bob.Y = ((float)Math.Cos((double)MathHelper.ToRadians((float)Angle)));

				Check_block = MapData.GetBlock_Fo(Coords + (bob * 175));

				if (Check_block != 0)
					Block_Hit = true;
			}



			if (Block_Hit == true)
			{
				Coords.Y = OldCoords.Y;

				if (GLOBAL_RANDOM.Next(1000) < 80)
				{
				}

				if (GLOBAL_RANDOM.Next(1000) < 80)
				{
				}
			}





			// Only while CountUp is below -400, about 7 in 1000 ticks add a new PeepsData entry of
			// type 4, 120 pixels above the boss with zero velocity. The `&` evaluates both sides,
			// so a random number is drawn every tick.
			if (PeepsData.Data[c].CountUp < -400 & GLOBAL_RANDOM.Next(1000) <= 6)
			{
				PeepsData.Add(4, Coords + new Vector2(0, -120), new Vector2(0f, 0f), GLOBAL_RANDOM.Next(200), GLOBAL_RANDOM.Next(200), 0);
			}

			// Horizontal damping is applied after the move, so it takes effect from the next tick.
			PeepsData.Data[c].Velocity.X *= 0.95f;


			// RESYNC //

			PeepsData.Data[c].Coords = Coords;

			int Real_Timer1;
			// The frame index steps through the 14-frame strip, one frame every 4 ticks.
			Real_Timer1 = (GLOBAL_COUNTER1 / 4) % 14;

			PeepsData.Data[c].Image = Real_Timer1;



			// Add to music //

			float Boss_Damage = ((float)PeepsData.Data[c].HitPoints / 3500);

			// HitPoints / 3500 is clamped to 0..1 and inverted; for example, 1750 hit points send
			// 0.5, and 0 or fewer send 1.
			if (Boss_Damage < 0)
				Boss_Damage = 0;

			if (Boss_Damage > 1)
				Boss_Damage = 1;

			Music_Track.SetVariable("Boss Damage", 1 - Boss_Damage);




			// Baddie getting hit ?

			if (PeepsData.Data[c].GettingHit != 0)
			{
				// Damage is applied even if the boss dies this tick; GettingHit is then cleared so
				// each hit counts once.
				PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;

				if (PeepsData.Data[c].HitPoints <= 0)
				{
					PeepsData.Data[c].IsActive = false;
					MapData.Clear_Baddie_XYBlock(PeepsData.Data[c].Start_XB, PeepsData.Data[c].Start_YB);

					// Three shatter bursts at the boss centre, the second and third offset by
					// -60..59 pixels on each axis.
					Create_Shatter(PeepsData.Data[c].Coords, 50);
					Create_Shatter(PeepsData.Data[c].Coords + new Vector2((GLOBAL_RANDOM.Next(120) - 60), (GLOBAL_RANDOM.Next(120) - 60)), 50);
					Create_Shatter(PeepsData.Data[c].Coords + new Vector2((GLOBAL_RANDOM.Next(120) - 60), (GLOBAL_RANDOM.Next(120) - 60)), 50);


					// On the boss's death, writes block 89 into the map at the player's restore
					// point.
					MapData.SetBlock_Fo(PlayerData.Coords_RESTORE_POINT * 1, 89);

					SoundBank_Enemies.PlayCue("Enemy Splat");
					SoundBank_Enemies.PlayCue("Enemy Splat");

					PlayerData.Score += 25000;
				}
				PeepsData.Data[c].GettingHit = 0;

				// Each hit reverses horizontal direction.
				PeepsData.Data[c].Velocity.X *= -1;

				// Integer division makes this true across a band of 50 hit points out of every
				// 250: 3260/50 = 65 and 65 % 5 = 0, but 3300 gives 66 and misses. It only fires
				// once CountUp exceeds 50, and it starts a new dive lasting from -600.
				if (((PeepsData.Data[c].HitPoints / 50) % 5) == 0 & PeepsData.Data[c].CountUp > 50)
				{
					PeepsData.Data[c].CountUp = -600;
					PeepsData.Data[c].CountUpMAX = 0;
				}
			}

		}


		/// <summary>
		/// Walks the snail along the ground at its stored speed, snapping to slopes and turning at
		/// walls and ledges, then sets its frame, plays a random sound and applies hits.
		/// </summary>
		void Update_Character_Snail(int c)
		{

			Vector2 Coords = PeepsData.Data[c].Coords;

			Vector2 OldCoords = new Vector2(0f, 0f);

			long Check_block = 0;

			int Block_top;
			int Block_Offset_x;
			int Block_Offset_y;

			// Holds 3 during collision, so block id 3 never stops or turns a walker; it is
			// reassigned afterwards but not read again.
			int Video_Monitor = 3;



			// X1 //
			Coords = PeepsData.Data[c].Coords;
			OldCoords = Coords;
			// Shifting down 8 acts as gravity: with no block at the new point the shift stays, so
			// an unsupported walker drops 8 pixels per tick.
			Coords.Y += 8;
			Coords.X += PeepsData.Data[c].Velocity.X;

			// When the probe point is inside a block, the & 63 masks give the offset within a
			// 64-pixel cell, and BlockData gives that column's surface height. For example, Y =
			// 200 gives offset 8, and a top of 5 moves Y to 196. The second pass re-checks in case
			// the snap landed in another block.
			for (int Check = 1; Check <= 2; Check++)
			{

				Check_block = MapData.GetBlock_Fo(Coords + new Vector2(0, 0));

				if (Check_block != 0)
				{

					// Get Block Top //
					Block_Offset_y = (int)Coords.Y & 63;
					Block_Offset_x = (int)Coords.X & 63;

					Block_top = MapData.BlockData[Check_block, Block_Offset_x];

					if (Block_Offset_y >= Block_top)
					{
						Coords.Y -= Block_Offset_y;
						Coords.Y += Block_top - 1;
					}
					else
					{
					}
				}
			}




			// X //
			Check_block = MapData.GetBlock_Fo(Coords + new Vector2(0, 2));
			// The first probe sits just below the feet; the other two sit 10 pixels to each side
			// at head height.
			long Check_block2 = MapData.GetBlock_Fo(Coords + new Vector2(-10, -10));
			long Check_block3 = MapData.GetBlock_Fo(Coords + new Vector2(10, -10));

			if (PeepsData.Data[c].Velocity.X > 0)
			{
				// When standing on ground with nothing ahead at head height, a probe 20 pixels
				// below and ahead stands in. An empty probe is marked as 1, so the walker turns
				// back at a ledge rather than walking off it. Airborne walkers skip this and only
				// turn at walls.
				if ((Check_block != 0) & (Check_block3 == 0))
				{
					Check_block3 = MapData.GetBlock_Fo(Coords + new Vector2(10, 20));
					if (Check_block3 == 0)
					{
						Check_block3 = 1;
					}
					else
					{
						Check_block3 = 0;
					}

				}
				// On a turn, only X is restored; the Y after gravity and snapping is kept.
				if (Check_block3 != 0)
				{

					if (Check_block3 != Video_Monitor)
					{
						Coords.X = OldCoords.X;
						PeepsData.Data[c].Velocity.X *= -1;
					}
				}
			}
			else
			{
				if (PeepsData.Data[c].Velocity.X < 0)
				{
					if ((Check_block != 0) & (Check_block2 == 0))
					{
						Check_block2 = MapData.GetBlock_Fo(Coords + new Vector2(-10, 20));
						if (Check_block2 == 0)
						{
							Check_block2 = 1;
						}
						else
						{
							Check_block2 = 0;
						}
					}


					if (Check_block2 != 0)
					{

						if (Check_block2 != Video_Monitor)
						{
							Coords.X = OldCoords.X;
							PeepsData.Data[c].Velocity.X *= -1;
						}
					}
				}
			}




			// Outside editor mode the new position is stored; in editor mode velocity can still
			// flip, but the walker stays put.
			if (GameData.EDITOR_MODE == 0)
			{


				// RESYNC //

				PeepsData.Data[c].Coords = Coords;
			}


			Video_Monitor = PeepsData.Data[c].Type;
			int Real_Timer1 = 0;

			// Speeds of 0.29 or less leave the frame at 0 instead of cycling the 9-frame strip
			// every 4 ticks.
			if ((PeepsData.Data[c].Velocity.X < -0.29f) | (PeepsData.Data[c].Velocity.X > 0.29f))
			{

				Real_Timer1 = (GLOBAL_COUNTER1 / 4) % 9;

			}
			else
			{

			}

			PeepsData.Data[c].Image = Real_Timer1;


			// Frames 0, 4 and 8 each give a 19% chance per tick of the snail sound; a stopped
			// snail stays on frame 0 and keeps rolling.
			if (((Real_Timer1 % 4) == 0) & (GLOBAL_RANDOM.Next(1000) < 190))
			{
				Play_Enemies_Sound(c, "Snail");
			}




			// Baddie getting hit ?
			if (PeepsData.Data[c].GettingHit != 0)
			{
				Video_Monitor = 103;
				// As with the boss, damage is applied and GettingHit cleared in the same tick, so
				// one hit is not counted twice.
				PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;

				if (PeepsData.Data[c].HitPoints <= 0)
				{
					PeepsData.Data[c].IsActive = false;
					MapData.Clear_Baddie_XYBlock(PeepsData.Data[c].Start_XB, PeepsData.Data[c].Start_YB);

					// The shatter receives the enemy's Type minus 200.
					Create_Shatter(PeepsData.Data[c].Coords, PeepsData.Data[c].Type - 200);

					SoundBank_Enemies.PlayCue("Enemy Splat");

					PlayerData.Score += 5000;
				}
				PeepsData.Data[c].GettingHit = 0;

				PeepsData.Data[c].Velocity.X *= -1;

				// Written straight to the stored coordinates after the resync, so the 4-pixel lift
				// applies even in editor mode.
				PeepsData.Data[c].Coords.Y -= 4;
			}

		}


		/// <summary>
		/// Same ground walk and turning as the snail, with a 4-frame strip, a bear sound, and 3000
		/// points on death.
		/// </summary>
		void Update_Character_TeddyBear(int c)
		{

			Vector2 Coords = PeepsData.Data[c].Coords;

			Vector2 OldCoords = new Vector2(0f, 0f);

			long Check_block = 0;

			int Block_top;
			int Block_Offset_x;
			int Block_Offset_y;

			int Video_Monitor = 3;



			// X1 //
			Coords = PeepsData.Data[c].Coords;
			OldCoords = Coords;
			Coords.Y += 8;
			Coords.X += PeepsData.Data[c].Velocity.X;

			for (int Check = 1; Check <= 2; Check++)
			{

				Check_block = MapData.GetBlock_Fo(Coords + new Vector2(0, 0));

				if (Check_block != 0)
				{

					// Get Block Top //
					Block_Offset_y = (int)Coords.Y & 63;
					Block_Offset_x = (int)Coords.X & 63;

					Block_top = MapData.BlockData[Check_block, Block_Offset_x];

					if (Block_Offset_y >= Block_top)
					{
						Coords.Y -= Block_Offset_y;
						Coords.Y += Block_top - 1;
					}
					else
					{
					}
				}
			}




			// X //
			Check_block = MapData.GetBlock_Fo(Coords + new Vector2(0, 2));
			long Check_block2 = MapData.GetBlock_Fo(Coords + new Vector2(-10, -10));
			long Check_block3 = MapData.GetBlock_Fo(Coords + new Vector2(10, -10));

			if (PeepsData.Data[c].Velocity.X > 0)
			{
				if ((Check_block != 0) & (Check_block3 == 0))
				{
					Check_block3 = MapData.GetBlock_Fo(Coords + new Vector2(10, 20));
					if (Check_block3 == 0)
					{
						Check_block3 = 1;
					}
					else
					{
						Check_block3 = 0;
					}

				}
				if (Check_block3 != 0)
				{

					if (Check_block3 != Video_Monitor)
					{
						Coords.X = OldCoords.X;
						PeepsData.Data[c].Velocity.X *= -1;
					}
				}
			}
			else
			{
				if (PeepsData.Data[c].Velocity.X < 0)
				{
					if ((Check_block != 0) & (Check_block2 == 0))
					{
						Check_block2 = MapData.GetBlock_Fo(Coords + new Vector2(-10, 20));
						if (Check_block2 == 0)
						{
							Check_block2 = 1;
						}
						else
						{
							Check_block2 = 0;
						}
					}


					if (Check_block2 != 0)
					{

						if (Check_block2 != Video_Monitor)
						{
							Coords.X = OldCoords.X;
							PeepsData.Data[c].Velocity.X *= -1;
						}
					}
				}
			}




			if (GameData.EDITOR_MODE == 0)

			{


				// RESYNC //

				PeepsData.Data[c].Coords = Coords;
			}


			Video_Monitor = PeepsData.Data[c].Type;
			int Real_Timer1 = 0;

			if ((PeepsData.Data[c].Velocity.X < -0.29f) | (PeepsData.Data[c].Velocity.X > 0.29f))
			{

				Real_Timer1 = (GLOBAL_COUNTER1 / 4) % 4;

			}
			else
			{

			}

			PeepsData.Data[c].Image = Real_Timer1;







			// Frame 0 lasts 4 ticks, and each of them has a 20% chance of the sound.
			if ((Real_Timer1 == 0) & (GLOBAL_RANDOM.Next(1000) < 200))
			{
				Play_Enemies_Sound(c, "Bear");
			}


			// Baddie getting hit ?
			if (PeepsData.Data[c].GettingHit != 0)
			{
				Video_Monitor = 103;
				PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;

				if (PeepsData.Data[c].HitPoints <= 0)
				{
					PeepsData.Data[c].IsActive = false;
					MapData.Clear_Baddie_XYBlock(PeepsData.Data[c].Start_XB, PeepsData.Data[c].Start_YB);

					Create_Shatter(PeepsData.Data[c].Coords, PeepsData.Data[c].Type - 200);

					SoundBank_Enemies.PlayCue("Enemy Splat");

					PlayerData.Score += 3000;
				}
				PeepsData.Data[c].GettingHit = 0;

				PeepsData.Data[c].Velocity.X *= -1;

				PeepsData.Data[c].Coords.Y -= 4;
			}

		}



		/// <summary>
		/// Same ground walk as the snail, but the horizontal speed is forced to exactly 1 each
		/// tick.
		/// </summary>
		void Update_Character_IceEagle(int c)
		{

			Vector2 Coords = PeepsData.Data[c].Coords;

			Vector2 OldCoords = new Vector2(0f, 0f);

			long Check_block = 0;

			int Block_top;
			int Block_Offset_x;
			int Block_Offset_y;

			int Video_Monitor = 3;


			Coords = PeepsData.Data[c].Coords;
			OldCoords = Coords;

			// A zero speed becomes +1, so the eagle never stands still and always animates.
			if (PeepsData.Data[c].Velocity.X < 0)
				PeepsData.Data[c].Velocity.X = -1;
			else
				PeepsData.Data[c].Velocity.X = 1;
					
				// X1 //
			
			Coords.Y += 8;
			Coords.X += PeepsData.Data[c].Velocity.X;

			for (int Check = 1; Check <= 2; Check++)
			{

				Check_block = MapData.GetBlock_Fo(Coords + new Vector2(0, 0));

				if (Check_block != 0)
				{

					// Get Block Top //
					Block_Offset_y = (int)Coords.Y & 63;
					Block_Offset_x = (int)Coords.X & 63;

					Block_top = MapData.BlockData[Check_block, Block_Offset_x];

					if (Block_Offset_y >= Block_top)
					{
						Coords.Y -= Block_Offset_y;
						Coords.Y += Block_top - 1;
					}
					else
					{
					}
				}
			}




			// X //
			Check_block = MapData.GetBlock_Fo(Coords + new Vector2(0, 2));
			long Check_block2 = MapData.GetBlock_Fo(Coords + new Vector2(-10, -10));
			long Check_block3 = MapData.GetBlock_Fo(Coords + new Vector2(10, -10));

			if (PeepsData.Data[c].Velocity.X > 0)
			{
				if ((Check_block != 0) & (Check_block3 == 0))
				{
					Check_block3 = MapData.GetBlock_Fo(Coords + new Vector2(10, 20));
					if (Check_block3 == 0)
					{
						Check_block3 = 1;
					}
					else
					{
						Check_block3 = 0;
					}

				}
				if (Check_block3 != 0)
				{

					if (Check_block3 != Video_Monitor)
					{
						Coords.X = OldCoords.X;
						PeepsData.Data[c].Velocity.X *= -1;
					}
				}
			}
			else
			{
				if (PeepsData.Data[c].Velocity.X < 0)
				{
					if ((Check_block != 0) & (Check_block2 == 0))
					{
						Check_block2 = MapData.GetBlock_Fo(Coords + new Vector2(-10, 20));
						if (Check_block2 == 0)
						{
							Check_block2 = 1;
						}
						else
						{
							Check_block2 = 0;
						}
					}


					if (Check_block2 != 0)
					{

						if (Check_block2 != Video_Monitor)
						{
							Coords.X = OldCoords.X;
							PeepsData.Data[c].Velocity.X *= -1;
						}
					}
				}
			}




			if (GameData.EDITOR_MODE == 0)
			{


				// RESYNC //

				PeepsData.Data[c].Coords = Coords;

			}


			Video_Monitor = PeepsData.Data[c].Type;
			int Real_Timer1 = 0;

			if ((PeepsData.Data[c].Velocity.X < -0.29f) | (PeepsData.Data[c].Velocity.X > 0.29f))
			{

				Real_Timer1 = (GLOBAL_COUNTER1 / 4) % 4;

			}
			else
			{

			}

			PeepsData.Data[c].Image = Real_Timer1;






			// A 10% chance per tick while on frame 0.
			if ((Real_Timer1 == 0) & (GLOBAL_RANDOM.Next(1000) < 100))
			{
				Play_Enemies_Sound(c, "Bird");
			}


			// Baddie getting hit ?
			if (PeepsData.Data[c].GettingHit != 0)
			{
				Video_Monitor = 103;
				PeepsData.Data[c].HitPoints -= PeepsData.Data[c].GettingHit;

				if (PeepsData.Data[c].HitPoints <= 0)
				{
					PeepsData.Data[c].IsActive = false;
					MapData.Clear_Baddie_XYBlock(PeepsData.Data[c].Start_XB, PeepsData.Data[c].Start_YB);

					Create_Shatter(PeepsData.Data[c].Coords, PeepsData.Data[c].Type - 200);

					SoundBank_Enemies.PlayCue("Enemy Splat");

					PlayerData.Score += 3000;
				}
				PeepsData.Data[c].GettingHit = 0;

				PeepsData.Data[c].Velocity.X *= -1;

				PeepsData.Data[c].Coords.Y -= 4;
			}

		}


		/// <summary>
		/// Same ground walk as the snail at a fixed 0.75 pixels per tick, with 500 points on death.
		/// </summary>
		void Update_Character_Caterpillar(int c)
		{

			Vector2 Coords = PeepsData.Data[c].Coords;

			Vector2 OldCoords = new Vector2(0f, 0f);

			long Check_block = 0;

			int Block_top;
			int Block_Offset_x;
			int Block_Offset_y;

			int Video_Monitor = 3;


			// Only the sign of the stored X velocity survives; turns multiply it by -1, so
			// direction carries over between ticks.
			if (PeepsData.Data[c].Velocity.X < 0)
				PeepsData.Data[c].Velocity.X = -0.75f;
			else
				PeepsData.Data[c].Velocity.X = 0.75f;

			Coords = PeepsData.Data[c].Coords;
			OldCoords = Coords;
					// X1 //

			Coords.Y += 8;
			Coords.X += PeepsData.Data[c].Velocity.X;

			for (int Check = 1; Check <= 2; Check++)
			{

				Check_block = MapData.GetBlock_Fo(Coords + new Vector2(0, 0));

				if (Check_block != 0)
				{

					// Get Block Top //
					Block_Offset_y = (int)Coords.Y & 63;
					Block_Offset_x = (int)Coords.X & 63;

					Block_top = MapData.BlockData[Check_block, Block_Offset_x];

					if (Block_Offset_y >= Block_top)
					{
						Coords.Y -= Block_Offset_y;
						Coords.Y += Block_top - 1;
					}
					else
					{
					}
				}
			}




			// X //
			Check_block = MapData.GetBlock_Fo(Coords + new Vector2(0, 2));
			long Check_block2 = MapData.GetBlock_Fo(Coords + new Vector2(-10, -10));
			long Check_block3 = MapData.GetBlock_Fo(Coords + new Vector2(10, -10));

			if (PeepsData.Data[c].Velocity.X > 0)
			{
				if ((Check_block != 0) & (Check_block3 == 0))
				{
					Check_block3 = MapData.GetBlock_Fo(Coords + new Vector2(10, 20));
					if (Check_block3 == 0)
					{
						Check_block3 = 1;
					}
					else
					{
						Check_block3 = 0;
					}

				}
				if (Check_block3 != 0)
				{

					if (Check_block3 != Video_Monitor)
					{
						Coords.X = OldCoords.X;
						PeepsData.Data[c].Velocity.X *= -1;
					}
				}
			}
			else
			{
				if (PeepsData.Data[c].Velocity.X < 0)
				{
					if ((Check_block != 0) & (Check_block2 == 0))
					{
						Check_block2 = MapData.GetBlock_Fo(Coords + new Vector2(-10, 20));
						if (Check_block2 == 0)
						{
							Check_block2 = 1;
						}
						else
						{
							Check_block2 = 0;
						}
					}


					if (Check_block2 != 0)
					{

						if (Check_block2 != Video_Monitor)
						{
							Coords.X = OldCoords.X;
							PeepsData.Data[c].Velocity.X *= -1;
						}
					}
				}
			}




			if (GameData.EDITOR_MODE == 0)
			{


				// RESYNC //

				PeepsData.Data[c].Coords = Coords;
			}


			Video_Monitor = PeepsData.Data[c].Type;
			int Real_Timer1 = 0;

			if ((PeepsData.Data[c].Velocity.X < -0.29f) | (PeepsData.Data[c].Velocity.X > 0.29f))
			{

				// The frame advances every 6 ticks through 8 frames.
				Real_Timer1 = (GLOBAL_COUNTER1 / 6) % 8;

			}
			else
			{

			}

			PeepsData.Data[c].Image = Real_Timer1;


			// Frame 3 spans 6 ticks at 50% each, so the sound almost always plays once per cycle,
			// and often more than once.
			if ((Real_Timer1 == 3) & (GLOBAL_RANDOM.Next(1000) < 500))
			{
				Play_Enemies_Sound(c, "Caterpillar");
			}


			// Baddie getting hit ?
			if (PeepsData.Data[c].GettingHit != 0)
			{
				Video_Monitor = 103;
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


		/// <summary>
		/// Small spider: walks at 1.75, jumps toward a nearby player, falls under its own gravity,
		/// and otherwise uses the walker snap and turn logic.
		/// </summary>
		void Update_Character_Spider_Small(int c)
		{

			Vector2 Coords = PeepsData.Data[c].Coords;

			Vector2 OldCoords = new Vector2(0f, 0f);

			long Check_block = 0;

			int Block_top;
			int Block_Offset_x;
			int Block_Offset_y;

			int Video_Monitor = 3;
			Vector2 MyV2;
			long Check_block4;


			// Vector from the spider to the player, used for the facing and range tests of the
			// jump.
			MyV2 = PlayerData.Coords - PeepsData.Data[c].Coords;


			// Jump //

			Check_block4 = MapData.GetBlock_Fo(PeepsData.Data[c].Coords + new Vector2(0, 4));

			// The jump fires only when there is a block 4 pixels below, the player is on the side
			// the spider is moving toward (product of X signs positive), the player is within 150,
			// and Y velocity is at least 2. That last condition holds once gravity has built up at
			// the cap while grounded.
			if ((Check_block4 != 0) & ((MyV2.X * PeepsData.Data[c].Velocity.X) > 0) & (MyV2.Length() < 150) & (PeepsData.Data[c].Velocity.Y >= 2))
			{
				PeepsData.Data[c].Velocity.Y = -10;

				SoundBank_Enemies.PlayCue("Spider");
			}

			if (PeepsData.Data[c].Velocity.X < 0)
				PeepsData.Data[c].Velocity.X = -1.75f;
			else
				PeepsData.Data[c].Velocity.X = 1.75f;


			// After a jump the Y velocity runs -10, -9.5, ..., -7 over seven ticks, and each of
			// those ticks moves at 1.75 × 2.2 = 3.85. The speed is reset every tick, so the boost
			// never compounds.
			if (PeepsData.Data[c].Velocity.Y < -6.5f)
			{
				PeepsData.Data[c].Velocity.X *= 2.2f;
			}

			// A block 32 pixels overhead turns any rise into a fall at 4.
			Check_block = MapData.GetBlock_Fo(PeepsData.Data[c].Coords + new Vector2(0, -32));

			if (!(Check_block == 0))
			{
				PeepsData.Data[c].Velocity.Y = 4;
			}

			Coords = PeepsData.Data[c].Coords;
			OldCoords = Coords;
			// Gravity of 0.5 per tick, with the fall speed capped at 4.
			PeepsData.Data[c].Velocity.Y += 0.5f;

			if (PeepsData.Data[c].Velocity.Y > 4) PeepsData.Data[c].Velocity.Y = 4;


			Coords.Y += PeepsData.Data[c].Velocity.Y;
			Coords.X += PeepsData.Data[c].Velocity.X;


			// The snap uses the spider's real Y velocity instead of the fixed 8-pixel shift the
			// other walkers use.
			for (int Check = 1; Check <= 2; Check++)
			{

				Check_block = MapData.GetBlock_Fo(Coords + new Vector2(0, 0));

				if (Check_block != 0)
				{

					// Get Block Top //
					Block_Offset_y = (int)Coords.Y & 63;
					Block_Offset_x = (int)Coords.X & 63;

					Block_top = MapData.BlockData[Check_block, Block_Offset_x];

					if (Block_Offset_y >= Block_top)
					{
						Coords.Y -= Block_Offset_y;
						Coords.Y += Block_top - 1;
					}
					else
					{
					}
				}
			}




			// X //
			Check_block = MapData.GetBlock_Fo(Coords + new Vector2(0, 2));
			long Check_block2 = MapData.GetBlock_Fo(Coords + new Vector2(-10, -10));
			long Check_block3 = MapData.GetBlock_Fo(Coords + new Vector2(10, -10));

			if (PeepsData.Data[c].Velocity.X > 0)
			{
				if ((Check_block != 0) & (Check_block3 == 0))
				{
					Check_block3 = MapData.GetBlock_Fo(Coords + new Vector2(10, 20));
					if (Check_block3 == 0)
					{
						Check_block3 = 1;
					}
					else
					{
						Check_block3 = 0;
					}

				}
				if (Check_block3 != 0)
				{

					if (Check_block3 != Video_Monitor)
					{
						Coords.X = OldCoords.X;
						PeepsData.Data[c].Velocity.X *= -1;
					}
				}
			}
			else
			{
				if (PeepsData.Data[c].Velocity.X < 0)
				{
					if ((Check_block != 0) & (Check_block2 == 0))
					{
						Check_block2 = MapData.GetBlock_Fo(Coords + new Vector2(-10, 20));
						if (Check_block2 == 0)
						{
							Check_block2 = 1;
						}
						else
						{
							Check_block2 = 0;
						}
					}


					if (Check_block2 != 0)
					{

						if (Check_block2 != Video_Monitor)
						{
							Coords.X = OldCoords.X;
							PeepsData.Data[c].Velocity.X *= -1;
						}
					}
				}
			}




			if (GameData.EDITOR_MODE == 0)
			{


				// RESYNC //

				PeepsData.Data[c].Coords = Coords;
			}


			Video_Monitor = PeepsData.Data[c].Type;
			int Real_Timer1 = 0;

			if ((PeepsData.Data[c].Velocity.X < -0.29f) | (PeepsData.Data[c].Velocity.X > 0.29f))
			{

				// Frames advance every 3 ticks through a 13-frame strip.
				Real_Timer1 = (GLOBAL_COUNTER1 / 3) % 13;

			}
			else
			{

			}

			PeepsData.Data[c].Image = Real_Timer1;

			// A 30% chance per tick of the spider sound while on frame 0, in addition to the cue
			// played on a jump.
			if ((Real_Timer1 == 0) & (GLOBAL_RANDOM.Next(1000) < 300))
			{
				Play_Enemies_Sound(c, "Spider");
			}



			// Baddie getting hit ?
			if (PeepsData.Data[c].GettingHit != 0)
			{
				Video_Monitor = 103;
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

				// Unlike the snail, bear and eagle, the spider and caterpillar are not lifted 4
				// pixels when hit.
				PeepsData.Data[c].Velocity.X *= -1;
			}

		}


	}
}
