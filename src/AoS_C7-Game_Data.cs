/*
 * Holds plain data records for enemies, high scores and the player. Peeps keeps a fixed array of
 * reusable A_Peep slots: Reset fills every slot with a fresh object, and Add claims the lowest
 * inactive slot, setting hit points and damage from the enemy type. HighScoresTable starts with
 * nine preset entries sorted high to low, and inserts a new score by shifting lower entries down.
 * Player holds position, movement, weapon and ammo state; its Update clamps the position to
 * MapData's pixel range and then records it as the previous position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;


namespace AoS
{
    class GameData
    {

        public GameData()
        {

        }

    }


    class Peeps
    {

        /// <summary>
        /// Declared separately from GC.MAX_PEEPS, which has the same value, so changing one of them
        /// does not change the other.
        /// </summary>
        public const int MAX_AMOUNT = 50;
        public int Current_Number_Of_Peeps = 0;
        public int Current_Number_Of_Bosses = 0;
        public int Current_Number_Of_BossesKILLED = 0;
        public int Current_Weakest_Boss_NRG = 0;
        public Vector2 Boss_Opens_Portal_XY_BLOCK = new Vector2(0, 0);
        /// <summary>
        /// Reset fills this array from the constructor, so every slot is non-null from the start
        /// and Add can read IsActive without a null check.
        /// </summary>
        public A_Peep[] Data = new A_Peep[MAX_AMOUNT];

        public Peeps()
        {
            Reset();
        }

        public void Reset()
        {
            for (int Index = 0; Index < MAX_AMOUNT; Index++)
            {
                // Each call replaces every slot with a new default object rather than clearing
                // flags, so a reference held elsewhere to an old A_Peep no longer points into the
                // pool.
                Data[Index] = new A_Peep();
            }
        }

        /// <summary>
        /// One enemy slot. Start_XB and Start_YB stay -1 until Add sets them to the spawn block,
        /// and Add compares them to refuse a second enemy from the same block.
        /// </summary>
        public class A_Peep
        {
            public bool IsActive = false;
            public int Type = 0;
            public int Image = 0;
            public Vector2 Coords = new Vector2(0, 0);
            public Vector2 Velocity = new Vector2(0, 0);
            public int Start_XB = -1;
            public int Start_YB = -1;
            public int HitPoints = 100;
            public float HitDamage = 0;
            public int GettingHit = 0;
            public int CountUp = 0;
            public int CountUpMAX = 0;
        }

        /// <summary>
        /// Spawns an enemy in the first free slot unless an active one already has the same start
        /// block. If the pool is full or such a duplicate exists, nothing changes and no error is
        /// reported.
        /// </summary>
        public void Add(int Type, Vector2 New_Coords, Vector2 New_Velocity, int New_Start_XB, int New_Start_YB, int CountUpMAX)
        {
            bool FoundDouble = false;
            int FoundEmpty = -1;
            int Index;

            // One pass both remembers the lowest inactive index and checks every active entry for
            // a matching start block. Inactive entries are skipped before the match test, so a
            // deactivated enemy does not block a new spawn from its old block.
            for (Index = 0; Index < MAX_AMOUNT; Index++)
            {
                if (!Data[Index].IsActive)
                {
                    if (FoundEmpty == -1)
                    {
                        FoundEmpty = Index;
                    }
                    continue;
                }

                if (Data[Index].Start_YB == New_Start_YB)
                {
                    if (Data[Index].Start_XB == New_Start_XB)
                    {
                        FoundDouble = true;
                        return;
                    }
                }
            }
            if (!FoundDouble && (FoundEmpty != -1))
            {
                int Peep_HitPoints = 100;
                float Peep_HitDamage = 0;

                // Type selects hit points and damage per hit. Any type without a case, such as 7,
                // gets 100 hit points and 0 damage.
                switch (Type)
                {
                    case 1:
                        Peep_HitPoints = 400;
                        Peep_HitDamage = 1.05f;
                        break;

                    case 2:
                        Peep_HitPoints = 500;
                        Peep_HitDamage = 1.5f;
                        break;

                    case 3:
                        Peep_HitPoints = 150;
                        Peep_HitDamage = .75f;
                        break;

                    case 4:
                        Peep_HitPoints = 200;
                        Peep_HitDamage = .45f;
                        break;

                    case 5: // spider
                        Peep_HitPoints = 400;
                        Peep_HitDamage = 1.5f;
                        break;

                    case 6: // orb
                        Peep_HitPoints = 200;
                        Peep_HitDamage = 1.5f;
                        break;

                    case 8: // orb
                        Peep_HitPoints = 200;
                        Peep_HitDamage = 1.5f;
                        break;

                    case 9:
                        Peep_HitPoints = 500;
                        Peep_HitDamage = 2.5f;
                        break;

                    case 12:
                        Peep_HitPoints = 2500;
                        Peep_HitDamage = 3f;
                        break;

                    case 13:
                        Peep_HitPoints = 300;
                        Peep_HitDamage = 1.05f;
                        break;

                    case 14:
                        Peep_HitPoints = 500;
                        Peep_HitDamage = 1.5f;
                        break;

                    case 18:
                        Peep_HitPoints = 3000;
                        Peep_HitDamage = 3.5f;
                        break;

                    case 19:
                        Peep_HitPoints = 80;
                        Peep_HitDamage = .2f;
                        break;

                    case 20:
                        Peep_HitPoints = 800;
                        Peep_HitDamage = 2f;
                        break;

                    case 24:
                        Peep_HitPoints = 500;
                        Peep_HitDamage = 1.25f;
                        break;

                    case 50:
                        Peep_HitPoints = 3500;
                        Peep_HitDamage = 1f;
                        break;

                    case 51:
                        Peep_HitPoints = 5000;
                        Peep_HitDamage = 3f;
                        break;

                    case 52:
                        Peep_HitPoints = 5000;
                        Peep_HitDamage = 5f;
                        break;

                    case 53:
                        Peep_HitPoints = 2000;
                        Peep_HitDamage = 2f;
                        break;

                    default:
                        Peep_HitPoints = 100;
                        Peep_HitDamage = 0;
                        break;
                }

                Index = FoundEmpty;

                // The stored Type is offset by 200, so Add(5, ...) leaves 205 in the slot while
                // the switch above used 5.
                Data[Index].Type = 200 + Type;
                Data[Index].IsActive = true;
                Data[Index].Coords = New_Coords;
                Data[Index].Velocity = New_Velocity;
                Data[Index].Start_XB = New_Start_XB;
                Data[Index].Start_YB = New_Start_YB;
               
                Data[Index].HitPoints = Peep_HitPoints;
                Data[Index].HitDamage = Peep_HitDamage;
                // CountUp restarts at 0 and CountUpMAX comes from the caller. Image and GettingHit
                // keep whatever the slot held from its earlier use.
                Data[Index].CountUp = 0;
                Data[Index].CountUpMAX = CountUpMAX;
            }
        }

    }


    /// <summary>
    /// Serializable and public with public array fields, so the table can be written and read as a
    /// whole. The arrays are MAX_LIST_SIZE + 5 = 14 long, and the constructor fills only indices 0
    /// to 8, leaving the rest null and 0.
    /// </summary>
    [Serializable]
    public class HighScoresTable
    {
        public const int MAX_LIST_SIZE = 9;

        public int MostRecentlyAddedPlace = -1;

        public string[] Name = new string[MAX_LIST_SIZE + 5];
        public int[] Score = new int[MAX_LIST_SIZE + 5];

        /// <summary>
        /// Seeds nine entries in falling order, from 50000 at index 0 to 3000 at index 8.
        /// Update_Place depends on that descending order to find where a new score belongs.
        /// </summary>
        public HighScoresTable()
        {
            Name[0] = "Ava"; Score[0] = 50000;
            Name[1] = "Bianca"; Score[1] = 30000;
            Name[2] = "Carl"; Score[2] = 20000;
            Name[3] = "Dirk"; Score[3] = 10000;
            Name[4] = "Emil"; Score[4] = 8000;
            Name[5] = "PixelWorks"; Score[5] = 6000;
            Name[6] = "ArcadeCrew"; Score[6] = 5000;
            Name[7] = "Arcade Two P1"; Score[7] = 4000;
            Name[8] = "Arcade Two P2"; Score[8] = 3000;
        }

        /// <summary>
        /// Compares the new score against places 0 to 4 only (MAX_LIST_SIZE - 5 = 4) and inserts it
        /// at the first place it ties or beats. Example with the defaults: 25000 fails against
        /// 50000 and 30000 and beats 20000 at index 2, so MoveDownTheList(2) runs and 25000 is
        /// written at index 2. A score below the entry at index 4 is not entered.
        /// </summary>
        public void Update_Place(string New_Name, int New_Score)
        {
            for (int Index = 0; Index <= (MAX_LIST_SIZE - 5); Index++)
            {
                // Using >= means a tie is placed above the existing equal score.
                if (New_Score >= Score[Index])
                {
                    MoveDownTheList(Index);

                    Score[Index] = New_Score;
                    Name[Index] = New_Name;

                    return;
                }
            }
        }

        /// <summary>
        /// Copies entries StartPlace..3 one place down, working from the bottom up so each entry is
        /// copied before it is overwritten. The old entry at index 4 is dropped and indices 5
        /// onward are untouched. For StartPlace 4 the loop does not run at all.
        /// </summary>
        public void MoveDownTheList(int StartPlace)
        {
            for (int Index = (MAX_LIST_SIZE - 6); Index >= StartPlace; Index--)
            {
                Score[Index + 1] = Score[Index];
                Name[Index + 1] = Name[Index];
            }
        }
    }

    /// <summary>
    /// Per-player state. The two GamePadState fields are excluded with XmlIgnore, so a deserialized
    /// Player starts with default pad states.
    /// </summary>
    [Serializable]
    public class Player
    {
        public PlayerIndex PlayerIndex;
        // The pad's state is not game data; MonoGame's GamePadState cannot go through XmlSerializer.
        [XmlIgnore] public GamePadState GamePad_Current;
        [XmlIgnore] public GamePadState GamePad_Previous;

        public const int MAX_JUMP_COUNTER = 20;

        public int DeathSequenceCountDown = 0;
        public int InvincibleCountDown = 0;

        public string Gamer_Tag = "";
        public bool OnTheGround = false;
        public bool Just_Entered_Water = false;
        public bool Is_Under_Water = false;

        public Vector2 Coords_RESTORE_POINT = new Vector2(0, 0);
        public Vector2 Coords = new Vector2(0, 0);
        public Vector2 Coords_Previous = new Vector2(0, 0);
        public Vector2 Velocity = new Vector2(0, 0);
        public int JumpCounter;
        public int JumpDoubleCounter;

        /// <summary>
        /// Weapon ids are spaced apart (0, 10, 15, 20, 30, 40), so they cannot serve directly as
        /// consecutive array indexes.
        /// </summary>
        public const int WEAPON_NONE = 0;
        public const int WEAPON_FLAMETHROWER = 10;
        public const int WEAPON_FLAME_GUN = 15;
        public const int WEAPON_TNT = 20;
        public const int WEAPON_GRENADE = 30;
        public const int WEAPON_CLUSTORBOMB = 40;

        public int Weapon_Current = WEAPON_NONE;

        public int Level = 1;
        public int Score = 0;
        public int Lives = 3;
        public float Lives_NRG = 100;
        public int Amount_TNT = 0;
        public int Amount_Grenades = 0;
        public int Amount_Cluster = 0;
        public float Amount_Fuel = 0;

        public Player()
        {
            Init();
        }


        /// <summary>
        /// Resets only the tag, weapon, jump counters, position (600, 200) and velocity. Level,
        /// Score, Lives, Lives_NRG, ammo, fuel and InvincibleCountDown keep their current values.
        /// </summary>
        public void Init()
        {
            DeathSequenceCountDown = 0;
            Gamer_Tag = "GuestPlayer";
            Weapon_Current = WEAPON_NONE;
            JumpCounter = 0;
            JumpDoubleCounter = 0;

            Coords = new Vector2(600, 200);
            Velocity = new Vector2(0, 0);
        }

        /// <summary>
        /// Clamps Coords to 0..MapData.MAP_PIXEL_MAX (12800) on each axis, then copies it into
        /// Coords_Previous. After this call both fields hold the same value, so comparing the
        /// current position with the previous one has to happen before Update.
        /// </summary>
        public void Update()
        {
            if (Coords.X < 0) Coords.X = 0;
            if (Coords.Y < 0) Coords.Y = 0;
            if (Coords.X > MapData.MAP_PIXEL_MAX) Coords.X = MapData.MAP_PIXEL_MAX;
            if (Coords.Y > MapData.MAP_PIXEL_MAX) Coords.Y = MapData.MAP_PIXEL_MAX;

            Coords_Previous = Coords;
        }
    }
}
