/*
 * Holds one sprite's mutable state: activity flag, type, image index, position, acceleration,
 * velocity, inertia factor, two counters and a start position. The constructor routes through Init
 * to give an inactive, zeroed sprite, and callers reuse the same object by calling Init or
 * Init_Baddie again.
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
    class A_Sprite
    {
        public bool IsActive;
        public int Type;
        public int Image;
        public Vector2 Coords;
        public Vector2 Acceleration;
        public Vector2 Velocity;
        public float InertiaFactor;
        public int CountUp;
        public int CountDown;
        /// <summary>
        /// Only Init_Baddie assigns these two fields, so a sprite reset through Init keeps the
        /// values from its last Init_Baddie call.
        /// </summary>
        public int Start_XB;
        public int Start_YB;

        public A_Sprite()
        {
            // Passing zeros through Init keeps the constructor and later resets on one code path.
            Init(false, 0, 0, new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), 0.0f, 0, 0);
        }

        public void Init(bool set_IsActive, int set_Type, int set_Image, Vector2 set_Coords, Vector2 set_Acceleration, Vector2 set_Velocity, float set_InertiaFactor, int set_CountUp, int set_CountDown)
        {
            IsActive = set_IsActive;
            Type = set_Type;
            Image = set_Image;
            Coords = set_Coords;
            Acceleration = set_Acceleration;
            Velocity = set_Velocity;
            InertiaFactor = set_InertiaFactor;
            CountUp = set_CountUp;
            CountDown = set_CountDown;
        }

        /// <summary>
        /// Always marks the sprite active and restarts CountUp at 0, while Init takes both from the
        /// caller.
        /// </summary>
        public void Init_Baddie(int set_Type, int set_Image, Vector2 set_Coords, Vector2 set_Acceleration, Vector2 set_Velocity, float set_InertiaFactor, int set_CountDown, int Set_Start_XB, int Set_Start_YB)
        {
            IsActive = true;
            Type = set_Type;
            Image = set_Image;
            Coords = set_Coords;
            Acceleration = set_Acceleration;
            Velocity = set_Velocity;
            InertiaFactor = set_InertiaFactor;
            CountUp = 0;
            CountDown = set_CountDown;
            Start_XB = Set_Start_XB;
            Start_YB = Set_Start_YB;
        }
    }
}
