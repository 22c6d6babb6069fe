/*
 * A fixed pool of sprite slots for short-lived effects, boss parts and particles. Add and
 * Add_Baddie fill the first inactive slot, Update counts each active slot down and moves it, and
 * Draw renders every active slot with a look chosen from its Type and Image codes. Draw does more
 * than read the slots: for several types it spawns follow-up sprites through Add, resets counters,
 * or rewrites position, velocity and acceleration. The constructor sizes the array and calls Reset
 * to fill every slot, and Add, Update and Draw index Data[a] without null checks, so that must
 * happen first. Draw expects a texture array indexed by the per-type MOVE_SPEED value and a map
 * offset that turns world coordinates into screen coordinates.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace AoS
{
    /// <summary>
    /// Behaviour codes the boss code passes as a sprite's image or a peep's travel time.
    /// </summary>
    enum Sprites_Behaviour { FLY_AND_FADE = 0, FALL_AND_FADE = 1, FLY_IN_STRAIGHT = 200 }

    /// <summary>
    /// Each slot is an A_Sprite whose IsActive, Type, Image, Coords, Velocity, Acceleration,
    /// InertiaFactor, CountUp and CountDown fields the methods below read and write. Slots are
    /// reused in place: Add re-initialises an existing object instead of allocating a new one.
    /// </summary>
    class Sprites
    {
        /// <summary>
        /// Sprite types the boss code spawns by name.
        /// </summary>
        public enum ID { EEL_BUBBLES = 3, BLOOD = 5, THE_SPIDER_BOSS_WEB = 6, BUBBLE = 7 }

        /// <summary>
        /// MAX_AMOUNT sets the length of Data and bounds every loop here. TotalActive is rebuilt by
        /// each Update call and counts only slots from that call's StartingPos upward.
        /// </summary>
        public int TotalActive = 0, MAX_AMOUNT = 1;

        public int Game_TextureSet = 10;

        /// <summary>
        /// The constructor replaces this 2000-slot array with one of MAX_AMOUNT slots, so its size
        /// here has no effect on a constructed pool.
        /// </summary>
        public A_Sprite[] Data = new A_Sprite[2000];

        /// <summary>
        /// MAX becomes both the array length and the loop bound, and Reset then fills every slot. A
        /// MAX of 0 gives an empty pool in which Add drops every request.
        /// </summary>
        public Sprites(int MAX) 
        { 
            MAX_AMOUNT = MAX;
            Data = new A_Sprite[MAX_AMOUNT];
            Reset();
        }
        /// <summary>
        /// Replaces every slot with a new A_Sprite object, which discards all running effects, and
        /// zeroes TotalActive. Any reference to an old slot held elsewhere is no longer seen by
        /// Update or Draw.
        /// </summary>
        public void Reset()
        {
            TotalActive = 0;
            for (int a = 0; a < MAX_AMOUNT; a++)
            {
                Data[a] = new A_Sprite();
            }
        }
        /// <summary>
        /// Scans from slot 0 for the first slot whose IsActive is false and initialises it, passing
        /// true as Init's first argument. When every slot is busy the loop ends without a match and
        /// the sprite is silently dropped. Draw calls this mid-loop, so a spawned sprite is drawn
        /// in the same pass only if it lands in a slot after the one being drawn.
        /// </summary>
        public void Add(int set_Type, int set_Image, Vector2 set_Coords, Vector2 set_Acceleration, Vector2 set_Velocity, float set_InertiaFactor, int set_CountUp, int set_CountDown)
        {
            int a = 0;
            while (a < MAX_AMOUNT)
            {
                if (Data[a].IsActive == false)
                {
                    Data[a].Init(true, set_Type, set_Image, set_Coords, set_Acceleration, set_Velocity, set_InertiaFactor, set_CountUp, set_CountDown);
                    break;
                }
                a++;
            }
        }
        /// <summary>
        /// Uses the same first-free-slot search as Add but hands off to Init_Baddie, which takes
        /// start values XB and YB and no CountUp argument. A full pool drops the request.
        /// </summary>
        public void Add_Baddie(int set_Type, int set_Image, Vector2 set_Coords, Vector2 set_Acceleration, Vector2 set_Velocity, float set_InertiaFactor, int set_CountDown, int Set_Start_XB, int Set_Start_YB)
        {
            int a = 0;
            while (a < MAX_AMOUNT)
            {
                if (Data[a].IsActive == false)
                {
                    Data[a].Init_Baddie(set_Type, set_Image, set_Coords, set_Acceleration, set_Velocity, set_InertiaFactor, set_CountDown, Set_Start_XB, Set_Start_YB);
                    break;
                }
                a++;
            }
        }

        /// <summary>
        /// Call once per game tick. Slots below StartingPos neither age nor move here, and they are
        /// left out of TotalActive.
        /// </summary>
        public void Update( int StartingPos )
        {
            TotalActive = 0;
            for (int a = StartingPos; a < MAX_AMOUNT; a++)
            {
                if (Data[a].IsActive == true)
                {
                    // CountDown only decreases while it is positive. A sprite added with CountDown
                    // 20 moves on 19 updates and is retired on the 20th. One added with 0 is
                    // retired on its first update, and a negative CountDown never reaches zero, so
                    // that sprite lives until Reset.
                    if (Data[a].CountDown > 0) { Data[a].CountDown -= 1; }
                    if (Data[a].CountDown == 0)
                    {
                        Data[a].IsActive = false;
                    }
                    else
                    {
                        TotalActive += 1;
                        Data[a].CountUp += 1;
                        // The step adds acceleration, then moves, then damps. With Acceleration
                        // (0, 0.1), Velocity (0, -3) and InertiaFactor 1, Velocity becomes (0,
                        // -2.9) and Coords move up 2.9. An InertiaFactor of 0.99 would then trim
                        // the stored velocity to about -2.871 for the next tick, because damping
                        // runs after the move.
                        Data[a].Velocity += Data[a].Acceleration;
                        Data[a].Coords += Data[a].Velocity;
                        Data[a].Velocity *= Data[a].InertiaFactor;
                    }
                }
            }
        }
        /// <summary>
        /// Renders every active slot in index order inside one Begin/End pair. For each slot a
        /// chain of Type tests sets the texture index (held in MOVE_SPEED), the source rectangle,
        /// the size, the tint, the rotation in degrees, the pivot and the flip. Later tests
        /// override earlier ones, so the order of the branches matters.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Texture2D[] Textures, Vector2 MapCoords, SpriteBlendMode BlendMode)
        {
            // A single generator per Draw call supplies the random scatter for the Type 10 spawns
            // below.
            Random RND = new Random();
            Rectangle SourceRect = new Rectangle();
            Rectangle DestRect = new Rectangle();
            int Image = 5;
            int ImgOff = 0, NAMEID = 0, Type = 0, MOVE_SPEED=0;
            int SIZE_X = 64, SIZE_Y = 64;
            Color Col = Color.White;
            float Rot = 0;
            Vector2 Center = new Vector2(0, 0);
            Vector2 StartCoord = new Vector2(0,0);
            bool NOROT = true;
            bool FACE_LEFT = false;
            bool DOUBLE_SCALE = false;

            // Immediate sort mode sends each sprite in slot order, so later slots paint over
            // earlier ones. SaveState makes the batch restore the device state at End.
            spriteBatch.Begin(BlendMode, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            for (int a = 0; a < MAX_AMOUNT; a++)
            {
                if (Data[a].IsActive == true)
                {
                    //DefaultSet
                    SIZE_X = 64; SIZE_Y = SIZE_X;
                    // These defaults are restored for every slot so that values chosen for the
                    // previous sprite do not carry over. A Type with no matching branch is drawn
                    // from texture 10 as a white 64-pixel frame picked by its raw Image.
                    Col = Color.White;
                    NOROT = true;
                    FACE_LEFT = false;
                    DOUBLE_SCALE = false;
                    Rot = 0f;
                    Center = new Vector2(0, 0);
                    StartCoord = new Vector2(0, 0);
                    MOVE_SPEED = 10;

                    // Type selects the look and Image the frame or variant. Image is a local copy,
                    // so the offsets added to it below never change the slot itself.
                    Type = Data[a].Type;
                    Image = Data[a].Image;


                    if (Type == 1)//Card
                    {
                        // Image 0 is an empty card: this sprite is skipped, later slots still draw.
                        if (Image == 0) { continue; }
                        // Card frames sit one below the Image code, so code 51 maps to frame 50,
                        // the only card frame drawn at half alpha.
                        Image -= 1;
                        if (Image == 50) { Col = new Color(Col.R, Col.G, Col.B, (byte)128); }
                    }
                    if (Type == 2)//Coin
                    {
                        // Coins use texture 1, and the hundreds of the Image code carry a tint.
                        // Codes of 400 and up subtract 400 and draw green, and codes 200 to 399
                        // subtract 200 and draw blue; for example, 213 draws frame 13 in blue.
                        MOVE_SPEED = 1;
                        Col = Color.White;

                        if (Image >= 400) { Image -= 400; Col = new Color((byte)125, (byte)255, (byte)125, (byte)255); }
                        else if (Image >= 200) { Image -= 200; Col = new Color((byte)125, (byte)125, (byte)255, (byte)255); }
                    }
                    if (Type == 103)//SHIELD
                    {
                        // The shield uses texture 1, drawn in solid red at 85 pixels from a
                        // 64-pixel cell.
                        MOVE_SPEED = 1;
                        Col = new Color((byte)255, (byte)0, (byte)0, (byte)255);
                        SIZE_X = 85;
                        SIZE_Y = SIZE_X;
                    }
                    
                    // Types 201 to 227 pick a texture through MOVE_SPEED and shift Image by
                    // multiples of 16, each of which is one full row of the 16-column sheet. For
                    // example, 203 with Image 5 draws frame 37 (row 2, column 5) of texture 5 at
                    // about two-thirds alpha, and 205 draws its 64-pixel frame scaled up to 128.
                    if (Type == 201)
                    {
                        MOVE_SPEED = 5;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = 64;
                        SIZE_Y = SIZE_X;
                    }
                    if (Type == 203)
                    {
                        Image += 32;
                        MOVE_SPEED = 5;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)(255-85));
                        SIZE_X = 64;
                        SIZE_Y = SIZE_X;
                    }
                    if (Type == 204)
                    {
                        Image += 48;
                        MOVE_SPEED = 5;
                        Col = new Color((byte)255, (byte)255, (byte)200, (byte)(255 - 35));
                        SIZE_X = 64;
                        SIZE_Y = SIZE_X;
                    }
                    if (Type == 205)
                    {
                        Image += 64;
                        MOVE_SPEED = 5;
                        Col = new Color((byte)255, (byte)255, (byte)200, (byte)255);
                        SIZE_X = 128;
                        SIZE_Y = SIZE_X;
                    }
                    if (Type == 206)
                    {
                        Image = Image + 80;
                        MOVE_SPEED = 5;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = (48);
                        SIZE_Y = SIZE_X;
                        
                        // While moving upward the frame is tilted by -35 degrees, mirrored to +35
                        // when moving left. The pivot (32,32) is the cell centre, and StartCoord
                        // shifts the corner by half the 48-pixel size so that the pivot sits at
                        // the sprite's middle.
                        if (Data[a].Velocity.Y < 0)
                        {
                            Rot = -35f;
                            if (Data[a].Velocity.X < 0) { Rot *= -1; }
                            Center = new Vector2(32, 32);
                            StartCoord = new Vector2(SIZE_X/2, SIZE_Y/2);

                        }
                    }
                    // Types 208, 209 and 212 use texture 6 with row offsets 0, 16 and 80. Types
                    // 213, 214 and 218 repeat that pattern on texture 7, and 219 and 220 on
                    // texture 8.
                    if (Type == 208)
                    {
                        Image = Image;
                        MOVE_SPEED = 6;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = 64;
                        SIZE_Y = SIZE_X;
                    }
                    if (Type == 209)
                    {
                        Image = Image + 16;
                        MOVE_SPEED = 6;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = 64;
                        SIZE_Y = SIZE_X;
                    }
                    if (Type == 212)
                    {
                        Image = Image + 80;
                        MOVE_SPEED = 6;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = 64;
                        SIZE_Y = SIZE_X;
                    }
                    if (Type == 213)
                    {
                        Image = Image;
                        MOVE_SPEED = 7;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = 64;
                        SIZE_Y = SIZE_X;
                    }
                    if (Type == 214)
                    {
                        Image = Image + 16;
                        MOVE_SPEED = 7;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = 64;
                        SIZE_Y = SIZE_X;
                    }
                    if (Type == 218)
                    {
                        Image = Image + 80;
                        MOVE_SPEED = 7;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = 64;
                        SIZE_Y = SIZE_X;
                    }
                    if (Type == 219)
                    {
                        Image = Image;
                        MOVE_SPEED = 8;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = 64;
                        SIZE_Y = SIZE_X;
                    }
                    if (Type == 220)
                    {
                        Image = Image + 16;
                        MOVE_SPEED = 8;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = 64;
                        SIZE_Y = SIZE_X;
                    }
                    if (Type == 227)//Card Dispenser
                    {
                        // The offset of 160 is ten rows down the sheet. The card dispenser uses
                        // texture 8 with a green tint at alpha 170.
                        Image = Image + 80 + 80;
                        MOVE_SPEED = 8;
                        Col = new Color((byte)205, (byte)255, (byte)205, (byte)(128+42));
                        SIZE_X = 64;
                        SIZE_Y = SIZE_X;
                    }
                    if (Type >= 245 && Type <= 248)
                    {
                        // Frames 240 to 243 of texture 1 are narrowed by the cosine of 4 times
                        // CountUp degrees, which gives a turning effect with a period of 90
                        // updates. CountUp 15 gives 32 pixels, CountUp 45 gives -64 (made positive
                        // on the next line), and CountUp 22 or 23 gives about 2 pixels. Centring
                        // by SIZE_X/2 keeps the sprite centred while it narrows.
                        Image = 240 + (Type - 245);
                        MOVE_SPEED = 1;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)(128+42));

                        SIZE_X = (int)(64*Math.Cos(MathHelper.ToRadians(Data[a].CountUp * 4)));
                        if (SIZE_X < 0) { SIZE_X *= -1; }
                        SIZE_Y = 64;
                    }
                    if (Type == 224)//FLIP Flip SPIKES
                    {
                        // CountUp/7%2 toggles every 7 updates. CountUp 0 to 6 draws frame 128 at
                        // 64 pixels, 7 to 13 draws frame 129 at 67 pixels, and the cycle repeats
                        // every 14 updates.
                        Image = 128 + (Data[a].CountUp/7%2);
                        NOROT = true;
                        MOVE_SPEED = 8;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)(128 + 128-36));
                        SIZE_X = 64+ (Data[a].CountUp / 7 % 2)*3;
                        SIZE_Y = SIZE_X;
                    }
                    if (Type == 225 || Type == 226)//Up&Down SPIKES
                    {
                        // Type 225 draws frame 144 and type 226 draws frame 147, both always
                        // mirrored through FACE_LEFT.
                        Image = 128 + 16 + (Type - 225) * 3;
                        FACE_LEFT = true;
                        MOVE_SPEED = 8;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)(200));
                        SIZE_X = 64;
                        SIZE_Y = SIZE_X;
                    }
                    if (Type == 231)//Ice World Earth Boss - Earth Summon Attack - HoldLeftRight
                    {
                        // With NOROT off these sprites never mirror with their direction. They
                        // draw the fixed frame 124 (or 119 for Type 232) from texture 10,
                        // stretched to 96 by 64.
                        NOROT = false;
                        FACE_LEFT = false;

                        Image = 124;
                        MOVE_SPEED = 10;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = (96);
                        SIZE_Y = (64);

                    }
                    if (Type == 232)//Ice World Earth Boss - Earth Summon Attack - Miss
                    {
                        NOROT = false;
                        FACE_LEFT = false;

                        Image = 119;
                        MOVE_SPEED = 10;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = (96);
                        SIZE_Y = (64);

                    }
                    // This is the shared frame lookup for a sheet of 64-pixel cells, 16 to a row.
                    // Image 35 gives column 35 & 15 = 3 and row 35 / 16 = 2, so the source is
                    // (192, 128, 64, 64). Branches below that use another layout overwrite this
                    // rectangle.
                    SourceRect = new Rectangle((Image & 15) * 64, Image / 16 * 64, 64, 64);
                    // The fish comes after the shared lookup, so it builds its own rectangle from
                    // Image + 16. That rectangle drops the top 2 pixel rows of the cell (62 rows
                    // high), and the fish is drawn at 80 pixels from texture 5.
                    if (Type == 202)//Fish
                    {
                        Image = Image + 16;
                        MOVE_SPEED = 5;
                        Col = new Color((byte)255, (byte)255, (byte)255);
                        SIZE_X = (80);
                        SIZE_Y = SIZE_X;
                        SourceRect = new Rectangle((Image & 15) * 64, Image / 16 * 64+2, 64, (62));
                    }

                    if (Type == 240)//Ice World Skeleton
                    {
                        // For the skeleton types the Image code is really a texture index, raised
                        // to at least 10, and the frame is fixed. Type 240 takes a 128-pixel
                        // square starting at frame 115 (column 3, row 7), which covers a 2 by 2
                        // block of cells, and StartCoord moves it 32 pixels right.
                        if (Image < 10) { Image = 10; }
                        MOVE_SPEED = Image;
                        NOROT = false;
                        FACE_LEFT = false;
                        Image = 115;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = (128);
                        SIZE_Y = (128);

                        SourceRect = new Rectangle((Image & 15) * 64, Image / 16 * 64, SIZE_X, SIZE_Y);

                        Rot = 0;
                        Center = new Vector2(0, 0);
                        StartCoord = new Vector2(128 / 4, 0);

                        // A negative CountUp shakes the skeleton by writing Coords.X directly, so
                        // each Draw call adds to the offset rather than replacing it. CountUp/2 is
                        // integer division: at -1 the term is 0, and at -10 it is sin(-1330°) ×
                        // -5, about -4.7 pixels.
                        if (Data[a].CountUp < 0)
                        {
                            Data[a].Coords.X += (float)(Math.Sin(MathHelper.ToRadians(Data[a].CountUp *  133)) * (Data[a].CountUp/2));
                            
                        }
                    }
                    if (Type == 241)//Ice World Skeleton BoneMove
                    {
                        if (Image < 10) { Image = 10; }
                        MOVE_SPEED = Image;
                        NOROT = false;
                        FACE_LEFT = false;
                        Image = 127;
                        // The bone switches from frame 127 to 143, the cell directly below it,
                        // while falling (positive Velocity.Y). Type 241 never mirrors, while 242
                        // below forces the mirror through FACE_LEFT whatever its direction.
                        if (Data[a].Velocity.Y > 0) { Image += 16; }
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = (64);
                        SIZE_Y = SIZE_X;

                        SourceRect = new Rectangle((Image & 15) * SIZE_X, Image / 16 * 64, SIZE_X, SIZE_Y);
                    }
                    if (Type == 401)//Ice World Skeleton Throwing Stone
                    {
                        if (Image < 10) { Image = 10; }
                        MOVE_SPEED = Image;
                        NOROT = false;
                        FACE_LEFT = false;
                        // The thrown stone draws frame 126 from the texture named by its Image
                        // code and is never mirrored. Type 402 below is the always-mirrored twin.
                        Image = 126;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = (64);
                        SIZE_Y = SIZE_X;

                        SourceRect = new Rectangle((Image & 15) * SIZE_X, Image / 16 * 64, SIZE_X, SIZE_Y);
                    }
                    if (Type == 242)//Ice World Skeleton BoneMove FlipX
                    {
                        FACE_LEFT = true;
                        if (Image < 10) { Image = 10; }
                        MOVE_SPEED = Image;
                        NOROT = true;

                        Image = 127;
                        if (Data[a].Velocity.Y > 0) { Image += 16; }
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = (64);
                        SIZE_Y = SIZE_X;

                        SourceRect = new Rectangle((Image & 15) * SIZE_X, Image / 16 * 64, SIZE_X, SIZE_Y);
                    }
                    if (Type == 402)//Ice World Skeleton Throwing Stone FlipX
                    {
                        FACE_LEFT = true;
                        if (Image < 10) { Image = 10; }
                        MOVE_SPEED = Image;
                        NOROT = true;

                        Image = 126;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = (64);
                        SIZE_Y = SIZE_X;

                        SourceRect = new Rectangle((Image & 15) * SIZE_X, Image / 16 * 64, SIZE_X, SIZE_Y);
                    }
                    
                    if (Type == 405)//Ice World Skeleton Throw Flash
                    {
                        if (Image < 10) { Image = 10; }
                        MOVE_SPEED = 42;
                        NOROT = false;
                        FACE_LEFT = false;
                        // Alpha is CountDown cast to byte, so the flash fades as CountDown falls,
                        // and values above 255 wrap (300 gives 44). The source is the 62-pixel
                        // block at (962, 962), which ends at the bottom-right corner of the 16 by
                        // 16 cell grid. The flash grows 1 pixel and turns 1 degree every 2 updates
                        // around its centre (31,31).
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)Data[a].CountDown);
                        SIZE_X = (64) + Data[a].CountUp / 2;
                        SIZE_Y = SIZE_X;

                        SourceRect = new Rectangle(16 * 64 - 62, 16 * 64 - 62, 64 - 2, 64 - 2);
                        Rot = Data[a].CountUp / 2;
                        Center = new Vector2(31, 31);
                        StartCoord = new Vector2(0, 0);
                    }
                    if (Type == 250)//Ice World Earth Boss
                    {
                        // The earth boss uses texture 40 with 128-pixel frames, 8 to a row, so
                        // Image 9 gives (128, 128). It is drawn at 256 pixels, and StartCoord
                        // centres it vertically on Coords. Outside the flip it mirrors when moving
                        // left, like other NOROT sprites.
                        MOVE_SPEED = 40;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = (128 * 2);
                        SIZE_Y = SIZE_X;
                        StartCoord = new Vector2(0, SIZE_Y/2);
                        // A negative CountUp plays a flip: from -600 to -575 it rotates 0 to 180
                        // degrees, it holds at 180, then from -25 it rotates back toward 0.
                        // CountUp of exactly -25 falls in the last range, at 180.
                        if (Data[a].CountUp < 0)
                        {
                            NOROT = false;
                            FACE_LEFT = false;
                            // The pivot is the centre of the 128-pixel frame, and StartCoord adds
                            // (128, 256) to the corner, which puts that pivot exactly at Coords.
                            // The boss therefore turns about the same centre it has when
                            // unrotated.
                            Center = new Vector2(64, 64);
                            StartCoord = new Vector2(SIZE_X/2, SIZE_Y);
                            if (Data[a].CountUp < -575)
                            {
                                // For example, CountUp -590 gives (600 - 590) / 25 × 180 = 72
                                // degrees.
                                Rot = (float)((600 + Data[a].CountUp) / 25f*180);
                            }
                            if (Data[a].CountUp >= -575 && Data[a].CountUp < -25)
                            {
                                Rot = 180;
                            }
                            if (Data[a].CountUp >= -25 && Data[a].CountUp < 0)
                            {
                                // For example, CountUp -10 gives 180 - 15 / 25 × 180 = 72 degrees,
                                // and CountUp -1 gives 7.2.
                                Rot = 180-(25+Data[a].CountUp) / 25f * 180;
                            }
                        }
                        // This overrides the shared lookup with the 8-across, 128-pixel layout of
                        // the boss sheet.
                        SourceRect = new Rectangle((Image & 7) * 128, Image / 8 * 128, 128, 128);

                    }
                    if (Type == 251)//Ice World Earth Boss
                    {
                        // Type 251 uses texture 41, whose frames sit 204 pixels apart along the
                        // top row, each 190 by 165. It is always mirrored through FACE_LEFT.
                        Rot = 0;
                        NOROT = true;
                        FACE_LEFT = true;
                        MOVE_SPEED = 41;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = (205);
                        SIZE_Y = SIZE_X;
                        StartCoord = new Vector2(0, SIZE_Y / 2);

                        SourceRect = new Rectangle((204) * (Image), 0, 190, 165);

                        // When moving left, the frame choice is replaced by the 350 by 128 strip
                        // at y 128.
                        if (Data[a].Velocity.X < 0)
                        {
                            SourceRect = new Rectangle(0, 128, 350, 128);
                        }

                    }
                    if (Type == 252)//Ice World Ice Spire
                    {
                        // The ice spire draws the whole 550 by 982 image of texture 42 at native
                        // size, shifted 300 pixels down by StartCoord. With NOROT off it is never
                        // mirrored.
                        NOROT = false;

                        MOVE_SPEED = 42;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = (550);
                        SIZE_Y = (982);
                        StartCoord = new Vector2(0, 300);

                        Image = 0;

                        SourceRect = new Rectangle(0, 0, 550, 982);
                    }
                    if (Type == 254)//Ice World Cloud
                    {
                        NOROT = true;
                        FACE_LEFT = false;

                        MOVE_SPEED = 43;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = (800);
                        SIZE_Y = (128);
                        StartCoord = new Vector2(0, SIZE_Y / 2);

                        Image = 0;

                        // This stretches a 10-pixel-wide column of texture 43, at x 335, across
                        // 800 pixels to form a cloud band.
                        SourceRect = new Rectangle(335, 0, 10, 128);
                    }
                    if (Type == 253)//Ice World Cloud
                    {
                        NOROT = true;
                        FACE_LEFT = true;

                        MOVE_SPEED = 43;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                        SIZE_X = (350);
                        SIZE_Y = (128);
                        StartCoord = new Vector2(0, SIZE_Y / 2);

                        Image = 0;

                        // Type 253 uses the top 350 by 128 strip of texture 43, or the strip at y
                        // 128 when moving left, and FACE_LEFT mirrors it in both cases.
                        SourceRect = new Rectangle(0, 0, 350, 128);

                        if (Data[a].Velocity.X < 0)
                        {
                            SourceRect = new Rectangle(0, 128, 350, 128);
                        }
                    }
                    if (Type >= 2000 && Type <= 3000)//BLOOD PARTICLZ
                    {
                        FACE_LEFT = false;
                        MOVE_SPEED = 1;
                        NAMEID = 0;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)200);
                        // Blood particles grow 4 pixels every 15 updates, so CountUp 30 gives 18
                        // pixels. The Type range picks the texture through MOVE_SPEED and a band
                        // through NAMEID. Type 2000 and types 2028 to 2049 keep texture 1 and band
                        // 0.
                        SIZE_X = 10 + Data[a].CountUp / 15 * 4;

                        if (Type >= 2001 && Type <= 2007)
                        {
                            MOVE_SPEED = 5;
                            NAMEID = Type - 2001;
                        }
                        if (Type >= 2008 && Type <= 2012)
                        {
                            MOVE_SPEED = 6;
                            NAMEID = Type - 2008;
                        }
                        if (Type >= 2013 && Type <= 2018)
                        {
                            MOVE_SPEED = 7;
                            NAMEID = Type - 2013;
                        }
                        if (Type >= 2019 && Type <= 2027)
                        {
                            MOVE_SPEED = 8;
                            NAMEID = Type - 2019;
                            // Inside the 2019 to 2027 range, Type 2024 is sent to band 8 instead
                            // of 5, and 2025 and 2026 go to band 9 instead of 6 and 7.
                            if (Type == 2024)
                            {
                                NAMEID = 8;
                            }
                            if (Type == 2025 || Type == 2026)
                            {
                                NAMEID = 9;
                            }
                        }
                        SIZE_Y = SIZE_X;

                        // Each band is 64 pixels tall and holds 4-pixel cells, 16 to a row. Image
                        // 37 in band 2 gives (20, 8 + 128, 4, 4).
                        SourceRect = new Rectangle((Image & 15) * 4, (Image / 16 * 4) + (NAMEID*64), 4, 4);
                        
                        // Types 2050 to 3000 are redrawn as a big splash from texture 3, band 1,
                        // shifted 512 pixels right, at double size.
                        if (Type >= 2050)//BIG SPLASH
                        {
                            MOVE_SPEED = 3;
                            NAMEID = 1;
                            SIZE_X *= 2;
                            SIZE_Y = SIZE_X;
                            SourceRect = new Rectangle((Image & 15) * 4 + 512, (Image / 16 * 4) + (NAMEID * 64), 4, 4);
                        }
                        // The pivot (2,2) is the centre of the 4-pixel cell, and StartCoord moves
                        // the corner by half the size, so the particle spins around its middle at
                        // 2 degrees per update.
                        Center = new Vector2(2, 2);
                        StartCoord = new Vector2(SIZE_X / 2, SIZE_Y / 2);

                        Rot = (float)(Data[a].CountUp * 2f);
                    }

                    #region   WIND

                    if (Type == 1000)
                    {
                        NOROT = false;
                        FACE_LEFT = false;

                        MOVE_SPEED = 3;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)(255 - 5));
                        // The slot's own index picks between two looks, so neighbouring wind
                        // sprites differ. Even slots draw column 6 at 80 pixels and odd slots draw
                        // column 7 at 42. Rotation is CountUp / 50 degrees, one degree every 50
                        // updates.
                        SIZE_X = (42 + (1 - (a % 2)) * 38);
                        SIZE_Y = SIZE_X;

                        SourceRect = new Rectangle((6 + (a % 2)) * 64, 64, 64, 64);
                        Center = new Vector2(32, 32);
                        StartCoord = new Vector2(SIZE_X / 2, SIZE_Y / 2);

                        Rot = (float)(Data[a].CountUp / 50f);

                        // Image 10 sizes itself by vertical speed, so Velocity.Y 5 gives 65
                        // pixels. It tilts one degree against each 10 units of horizontal speed.
                        if (Image == 10)
                        {
                            Col = new Color((byte)235, (byte)235, (byte)255, (byte)(255 - 5));
                            SIZE_X = (55 + (int)(Data[a].Velocity.Y * 2f));
                            SIZE_Y = SIZE_X;

                            SourceRect = new Rectangle(320, 64, 64, 64);
                            Center = new Vector2(32, 32);
                            StartCoord = new Vector2(SIZE_X / 2, SIZE_Y / 2);

                            Rot = -(Data[a].Velocity.X / 10f);
                        }
                        // Image 20 is a 4-pixel speck cut from column 0, turning one degree every
                        // 30 updates.
                        if (Image == 20)
                        {
                            Col = new Color((byte)255, (byte)255, (byte)255, (byte)(255 - 0));
                            SIZE_X = (4);
                            SIZE_Y = SIZE_X;

                            SourceRect = new Rectangle(0, 64, 64, 64);
                            Center = new Vector2(32, 32);
                            StartCoord = new Vector2(SIZE_X / 2, SIZE_Y / 2);

                            Rot = (float)(Data[a].CountUp / 30f);
                        }
                        // Image 30 is a 215-pixel orange wash at alpha 40 that tilts with
                        // horizontal speed.
                        if (Image == 30)
                        {
                            Col = new Color((byte)255, (byte)(255 - 60), (byte)(255 - 150), (byte)(255 - 215));
                            SIZE_X = (215);
                            SIZE_Y = SIZE_X;

                            SourceRect = new Rectangle(0, 0, 64, 64);
                            Center = new Vector2(32, 32);
                            StartCoord = new Vector2(SIZE_X / 2, SIZE_Y / 2);
                            Rot = -(Data[a].Velocity.X / 10f);
                        }
                    }

                    #endregion

                    if (Type == 4)//BOSS PARTICLz
                    {
                        // Alpha is CountDown × 12, so 20 gives 240 and the particle fades to
                        // clear. Its size, 54 - 2 × CountDown, grows from 14 at CountDown 20 to 52
                        // at CountDown 1.
                        MOVE_SPEED = 3;
                        Col = new Color((byte)255, (byte)180, (byte)150, (byte)(Data[a].CountDown * 12));
                        SIZE_X = 54 - (Data[a].CountDown * 2);
                        SIZE_Y = SIZE_X;
                        ImgOff = 2;
                        SourceRect = new Rectangle((ImgOff & 15) * 64, ImgOff / 16 * 64, 64, 64);
                        // Each Draw call made while CountDown is 2 adds one Type 5 smoke lasting
                        // 20 updates. The smoke rises at 3 plus a sixth of this particle's
                        // velocity.
                        if (Data[a].CountDown == 2)
                        {
                            Add(5, 0, Data[a].Coords + new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, -3) + Data[a].Velocity / 6, 1f, 0, 20);
                        }
                        // Image 10 swaps the fade for a solid white dot that grows 1 pixel every
                        // 10 updates.
                        if (Image == 10)
                        {
                            MOVE_SPEED = 3;
                            Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                            SIZE_X = 16 + (Data[a].CountUp / 10);
                            SIZE_Y = SIZE_X;
                            ImgOff = 2;
                            SourceRect = new Rectangle((ImgOff & 15) * 64, ImgOff / 16 * 64, 64, 64);
                        }
                    }
                    if (Type == 5)//BOSS PARTICLE Smoke
                    {
                        MOVE_SPEED = 3;
                        // The smoke is dark grey with alpha CountDown × 5 and size 54 + 2 ×
                        // CountDown, so it shrinks as it fades.
                        Col = new Color((byte)55, (byte)55, (byte)55, (byte)(Data[a].CountDown * 5));
                        ImgOff = 0;
                        SIZE_X = 54 + (Data[a].CountDown * 2);
                        SIZE_Y = SIZE_X;

                        // Image 1 uses texture 1 and is white, with a size that ends at 20 +
                        // CountDown / 2. It spins 20 degrees per update about the cell centre
                        // (32,32).
                        if (Image == 1)
                        {
                            MOVE_SPEED = 1;
                            ImgOff = 2;
                            Col = new Color((byte)255, (byte)255, (byte)255, (byte)(Data[a].CountDown * 4));
                            SIZE_X = 35 + (Data[a].CountDown * 2);
                            SIZE_X = 20 + (Data[a].CountDown / 2);
                            SIZE_Y = SIZE_X;
                            Rot = Data[a].CountUp * 20;
                            Center = new Vector2(SIZE_X / 2, SIZE_Y / 2);
                            Center = new Vector2(32, 32);
                        }

                        SourceRect = new Rectangle((ImgOff & 15) * 64, ImgOff / 16 * 64, 64, 64);
                    }
                    if (Type == 6)//BOSS PARTICLz DROP Eye
                    {
                        MOVE_SPEED = 3;
                        Col = new Color((byte)255, (byte)180, (byte)150, (byte)(Data[a].CountDown * 12));
                        SIZE_X = 16;
                        SIZE_Y = SIZE_X;
                        ImgOff = 2;
                        SourceRect = new Rectangle((ImgOff & 15) * 64, ImgOff / 16 * 64, 64, 64);
                        // Each time CountUp reaches 4, Draw resets it to 0 and emits two Type 7
                        // drops 4 pixels above. One drop goes straight up with CountDown 10 and
                        // the other goes up-right with 17, so the eye sheds a pair roughly every 4
                        // updates.
                        if (Data[a].CountUp >= 4)
                        {
                            Data[a].CountUp = 0;
                            Add(7, 0, Data[a].Coords + new Vector2(0, -4), new Vector2(0, 0), new Vector2(0, -2), 1f, 0, 10);
                            Add(7, 0, Data[a].Coords + new Vector2(0, -4), new Vector2(0, 0), new Vector2(2, -3), 1f, 0, 17);
                        }
                    }
                    if (Type == 7)//BOSS PARTICLz DROP
                    {
                        MOVE_SPEED = 3;
                        Col = new Color((byte)255, (byte)180, (byte)150, (byte)(Data[a].CountDown * 12));
                        // The drop's size, 94 - 3 × CountDown, grows as it ages. At CountDown 2 it
                        // leaves a Type 5 smoke lasting 35 updates that drifts slightly right.
                        SIZE_X = 94 - (Data[a].CountDown * 3);
                        SIZE_Y = SIZE_X;
                        ImgOff = 2;
                        SourceRect = new Rectangle((ImgOff & 15) * 64, ImgOff / 16 * 64, 64, 64);
                        if (Data[a].CountDown == 2)
                        {
                            Add(5, 0, Data[a].Coords + new Vector2(0, 0), new Vector2(0, 0), new Vector2(0.75f, -3) + Data[a].Velocity / 6, 1f, 0, 35);
                        }
                    }
                    if (Type == 10)//BOSS CORE Red
                    {
                        MOVE_SPEED = 2;
                        // The red core uses texture 2, frame 17 (column 1, row 1).
                        SourceRect = new Rectangle((17 & 15) * 64, 17 / 16 * 64, 64, 64);
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)(255));
                        SIZE_X = 64;
                        SIZE_Y = SIZE_X;
                        
                        // Image 98 emits four Type 11 splashes on every Draw call. Their X speed
                        // is RND.Next(4) - 2, from -2 to 1, and their Y speed is between -5 and
                        // -1.
                        if (Image == 98)
                        {
                            Add(11, 0, Data[a].Coords + new Vector2(0, -17), new Vector2(0, 0), new Vector2((float)RND.Next(4) - 2, -( RND.Next(4) + 2)), 1f, 0, 10);
                            Add(11, 0, Data[a].Coords + new Vector2(0, -18), new Vector2(0, 0), new Vector2((float)RND.Next(4) - 2, -( RND.Next(4) + 1)), 1f, 0, 15);
                            Add(11, 0, Data[a].Coords + new Vector2(0, -19), new Vector2(0, 0), new Vector2((float)RND.Next(4) - 2, -( RND.Next(4) + 2)), 1f, 0, 10);
                            Add(11, 0, Data[a].Coords + new Vector2(0, -20), new Vector2(0, 0), new Vector2((float)RND.Next(4) - 2, -( RND.Next(4) + 1)), 1f, 0, 15);
                        }
                        // Once an Image 132 core has lived over 140 updates and its CountDown is
                        // 2, it bursts into five Type 10 Image 131 shards. Each shard has X speed
                        // from -3 to 3 and Y speed from -10 to -16, is damped by 0.99, and lasts
                        // 80 to 129 updates.
                        if (Image == 132 && Data[a].CountDown == 2 && Data[a].CountUp > 140)
                        {
                            int SPR = 7;
                            for (int b = 0; b < 5; b++)
                            {
                                Add(10, 131, Data[a].Coords + new Vector2(0, -10), new Vector2(0, 0), new Vector2((float)RND.Next(SPR) - (SPR / 2), -RND.Next(SPR)-10), .99f, 0, 80 + RND.Next(50));
                            }
                        }
                        // Both shard codes draw frame 18, spinning CountUp / 3 degrees and
                        // reversed when moving left. StartCoord (32,56) puts the pivot at Coords.X
                        // and 8 pixels above Coords.Y.
                        if (Image == 131 || Image == 132)
                        {
                            MOVE_SPEED = 2;
                            Image = 18;
                            SourceRect = new Rectangle((Image & 15) * 64, Image / 16 * 64, 64, 64);
                            Center = new Vector2(32, 32);
                            StartCoord = new Vector2(32, 56);
                            Rot = (float)(Data[a].CountUp / 3f);
                            if (Data[a].Velocity.X < 0) { Rot *= -1; }
                        }
                        
                    }
                    if (Type == 11)//BOSS CORE SPLASH
                    {
                        MOVE_SPEED = 3;
                        // Alpha CountDown × 13 and size 32 + 2 × CountDown shrink together as the
                        // splash ends.
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)(Data[a].CountDown * 13));
                        SIZE_X = 32+ Data[a].CountDown * 2;
                        SIZE_Y = SIZE_X;
                        ImgOff = 2;
                        SourceRect = new Rectangle((ImgOff & 15) * 64, ImgOff / 16 * 64, 64, 64);
                        if (Image == 1)
                        {
                            Col = new Color((byte)255, (byte)255, (byte)255, (byte)(Data[a].CountDown * 13));
                            SIZE_X = 71 + Data[a].CountDown * 2;
                            SIZE_Y = SIZE_X;
                            // This runs on every Draw call, so the slot's downward acceleration
                            // keeps building the longer it lives. From CountUp 15 on, it leaves a
                            // smoke every 8 updates.
                            Data[a].Acceleration.Y += 0.05f;
                            if (Data[a].CountUp >= 15)
                            {
                                if (Data[a].CountUp % 8 == 0)
                                {
                                    Add(5, 0, Data[a].Coords + new Vector2(0, 0), new Vector2(0, 0), new Vector2(0,-1) + Data[a].Velocity / 10, 0.99f, 0, 35);
                                }
                            }
                        }
                        // Ball codes pack a texture and a tile. After removing 100, every 256 adds
                        // one to texture 10, and the remainder picks one of 64 8-pixel tiles in
                        // cells 13 to 16. For example, 400 becomes 300, which gives texture 11 and
                        // remainder 44: cell 13, tile column 4, row 5, source (864, 40). Cell 16
                        // wraps to column 0 of row 1 through &15 and /16.
                        if (Image >= 100)//Ball
                        {
                            Image -= 100;
                            MOVE_SPEED = 10 + (Image /256);
                            Image = Image % 256;
                            int ImgX = 13 + (Image / 64);
                            int ImgY = Image % 64;
                            Col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                            
                            // The ball grows as CountDown falls: CountDown 100 gives 16 pixels and
                            // CountDown 40 gives 36.
                            SIZE_X = 16+((100-Data[a].CountDown)/3);
                            SIZE_Y = SIZE_X;
                            
                            SourceRect = new Rectangle((ImgX&15) * 64+ (ImgY&7)*8, ImgX / 16 * 64+ImgY/8 * 8, 8, 8);
                            Center = new Vector2(4, 4);
                            StartCoord = new Vector2(SIZE_X / 2, SIZE_Y / 2);
                            Rot = (float)(Data[a].CountUp/20f);
                            if (Data[a].Velocity.X < 0) { Rot *= -1; }

                        }
                    }
                    if (Type == 50)//PARTICLz
                    {
                        // These generic particles mostly use texture 3. Image 1 is a 22-pixel
                        // frame-16 spark turning 44 degrees per update.
                        if (Image == 1)
                        {
                            MOVE_SPEED = 3;
                            Col = new Color((byte)255, (byte)255, (byte)255, (byte)(170));
                            SIZE_X = 22;
                            SIZE_Y = SIZE_X;
                            ImgOff = (16);
                            SourceRect = new Rectangle((ImgOff & 15) * 64, ImgOff / 16 * 64, 64, 64);
                            Rot = Data[a].CountUp*44;
                            Center = new Vector2(32, 32);
                        }
                        if (Image == 2)
                        {
                            MOVE_SPEED = 3;
                            Col = new Color((byte)155, (byte)255, (byte)185, (byte)(Data[a].CountDown * 5 + 24));
                            SIZE_X = 82 + Data[a].CountUp / 2;
                            SIZE_Y = SIZE_X;
                            ImgOff = 0;
                            SourceRect = new Rectangle((ImgOff & 15) * 64, ImgOff / 16 * 64, 64, 64);
                        }
                        if (Image == 3)
                        {
                            MOVE_SPEED = 3;
                            Col = new Color((byte)255, (byte)255, (byte)255, (byte)(Data[a].CountDown * 5));
                            SIZE_X = 32 + Data[a].CountUp * 2;
                            SIZE_Y = SIZE_X;
                            ImgOff = 0;
                            SourceRect = new Rectangle((ImgOff & 15) * 64, ImgOff / 16 * 64, 64, 64);
                        }
                        if (Image == 4)
                        {
                            MOVE_SPEED = 3;
                            Col = new Color((byte)255, (byte)255, (byte)255, (byte)(Data[a].CountDown * 10));
                            SIZE_X = 32 + Data[a].CountUp * 3;
                            SIZE_Y = SIZE_X;
                            ImgOff = 2;
                            SourceRect = new Rectangle((ImgOff & 15) * 64, ImgOff / 16 * 64, 64, 64);
                        }
                        // Image 5 crops a 5-pixel border off frame 0 and draws it at 158 pixels in
                        // blue, turning 4 degrees per update.
                        if (Image == 5)
                        {
                            MOVE_SPEED = 3;
                            Col = new Color((byte)100, (byte)100, (byte)255, (byte)(155-5));
                            SIZE_X = 158 ;
                            SIZE_Y = SIZE_X;
                            ImgOff = 0;
                            SourceRect = new Rectangle((ImgOff & 15) * 64+5, ImgOff / 16 * 64+5, 64 -10, 64 -10);
                            Rot = Data[a].CountUp * 4;
                        }
                        if (Image == 6)
                        {
                            MOVE_SPEED = 3;
                            Col = new Color((byte)255, (byte)255, (byte)255, (byte)(Data[a].CountDown * 5));
                            SIZE_X = (96) + Data[a].CountUp * 2;
                            SIZE_Y = SIZE_X;
                            ImgOff = 0;
                            SourceRect = new Rectangle((ImgOff & 15) * 64, ImgOff / 16 * 64, 64, 64);
                        }
                        // Images 100 to 199 draw frame Image - 100, growing 1 pixel per update
                        // while alpha falls with CountDown.
                        if (Image >= 100 && Image < 200)
                        {
                            MOVE_SPEED = 3;
                            Col = new Color((byte)255, (byte)255, (byte)255, (byte)(55+ Data[a].CountDown * 10));
                            SIZE_X = 12 + Data[a].CountUp ;
                            SIZE_Y = SIZE_X;
                            ImgOff = Image - 100;
                            SourceRect = new Rectangle((ImgOff & 15) * 64, ImgOff / 16 * 64, 64, 64);
                        }
                        // Images 200 to 399 use texture 2 and frame Image - 200, which can reach
                        // row 12. They spin 6 degrees per update about the cell centre and shrink
                        // with CountDown.
                        if (Image >= 200 && Image < 400)
                        {
                            MOVE_SPEED = 2;
                            Col = new Color((byte)255, (byte)255, (byte)255, (byte)(55 + Data[a].CountDown * 5));
                            SIZE_X = 20 + Data[a].CountDown * 2;
                            SIZE_Y = SIZE_X;
                            ImgOff = Image - 200;
                            SourceRect = new Rectangle((ImgOff & 15) * 64, ImgOff / 16 * 64, 64, 64);
                            Rot = Data[a].CountUp * 6;
                            Center = new Vector2(32, 32);
                            StartCoord = new Vector2(SIZE_X / 2, SIZE_Y / 2);
                        }
                        if (Image == 10)
                        {
                            MOVE_SPEED = 3;
                            Col = new Color((byte)255, (byte)255, (byte)255, (byte)(Data[a].CountDown * 7 + 40));
                            SIZE_X = 62 + Data[a].CountUp/ 2;
                            SIZE_Y = SIZE_X;
                            ImgOff = 6;
                            SourceRect = new Rectangle((ImgOff & 15) * 64, ImgOff / 16 * 64, 64, 64);
                        }
                    }
                    if (Type == 400)//Snowball
                    {
                        // Image 0 counts as 1, so the frame is 18 + Image. The snowball grows 1
                        // pixel every 5 updates, up to 50.
                        if (Image == 0) { Image = 1; }
                        NOROT = false;
                        MOVE_SPEED = 3;
                        Col = new Color((byte)255, (byte)255, (byte)255, (byte)(210));
                        SIZE_X = 26 + Data[a].CountUp /5;
                        if (SIZE_X > 50) { SIZE_X = 50; }
                        SIZE_Y = SIZE_X;
                        ImgOff = 18+Image;
                        SourceRect = new Rectangle((ImgOff & 15) * 64, ImgOff / 16 * 64, 64, 64);
                        Center = new Vector2(32, 32);
                        StartCoord = new Vector2(32, 32);
                        // Every Draw call overwrites Velocity.X with sin(2 × Y degrees) × 1.5, so
                        // the sideways sway follows height: Y 45 gives 1.5 and Y 135 gives -1.5.
                        // Acceleration is reset to a slight upward pull, which replaces whatever
                        // Add set.
                        Data[a].Velocity.X = (float)Math.Sin(MathHelper.ToRadians(Data[a].Coords.Y*2)) * 1.5f;
                        Data[a].Acceleration = new Vector2(0, -0.0115f);
                    }

                    // The rectangle is centred horizontally and bottom-aligned on Coords, then
                    // shifted by the map scroll and by StartCoord. For example, Coords (500,300),
                    // MapCoords (100,0), size 64 and StartCoord 0 give (368, 236, 64, 64). When a
                    // branch sets Center, XNA places that source point at the rectangle's corner,
                    // so StartCoord moves the corner to where the pivot belongs.
                    DestRect = new Rectangle((int)(Data[a].Coords.X - (SIZE_X / 2) - MapCoords.X+StartCoord.X), (int)(Data[a].Coords.Y - SIZE_Y - MapCoords.Y+StartCoord.Y), SIZE_X, SIZE_Y);

                    SpriteEffects EFX = new SpriteEffects();
                    EFX = SpriteEffects.None;
                    // A sprite mirrors when its type forces it, or when it is a NOROT sprite
                    // moving left. With NOROT false, direction never causes a mirror.
                    if (FACE_LEFT == true || (NOROT == true && Data[a].Velocity.X<0))
                    {
                        EFX = SpriteEffects.FlipHorizontally;
                    }
                    if (DOUBLE_SCALE == true)
                    {
                        EFX |= SpriteEffects.FlipVertically;
                    }

                    // MOVE_SPEED is the texture index and must lie within Textures. Rotation is
                    // kept in degrees above and converted here, and layer depth is 0.
                    spriteBatch.Draw(Textures[MOVE_SPEED], DestRect, SourceRect, Col, MathHelper.ToRadians(Rot), Center, EFX, 0);
                    
                }
            }
            

            // This closes the batch opened before the loop and, because of SaveState, restores the
            // device state that Begin saved.
            spriteBatch.End();
            
        }






    }
}
