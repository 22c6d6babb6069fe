/*
 * Stores one level as a 200 x 200 grid of packed 64-bit cells and answers block queries for pixel
 * positions. Each cell packs a foreground byte (bits 0-7), a background byte (8-15) and another
 * byte at 16-23. The upper half holds a switch byte (32-39) and the two bytes read as Sy (40-47)
 * and Sx (48-55). The Get and Set methods divide a pixel position by 64, clamp the result to
 * 0..199, and mask or shift out the field they need. GetBlock_Fo also checks BlockData, a per-type
 * column profile that Init_Block_Types builds or Load_BlockData reads. Level and block tables are
 * read and written as raw little-endian binary under Content/LevelData.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;

namespace AoS
{
    class MapData
    {
        public const int GROUP_SIZE = 8; // 8 x 8 blocks in a group;
        public const int BLOCK_MAX_TYPE = 300; // number of total block types.
        /// <summary>
        /// GetBlock_Fo finds the pixel offset inside a block with &amp; (MAP_BLOCK_SIZE - 1), which
        /// only works while this stays a power of two.
        /// </summary>
        public const int MAP_BLOCK_SIZE = 64; // Size of each block; pixel height and width
        public const int MAP_BLOCK_MAX = 200; // Map size is 200 x 200 blocks
        /// <summary>
        /// Equals MAP_BLOCK_SIZE * MAP_BLOCK_MAX (64 * 200) but is written as a literal, so
        /// changing either of those constants does not update it.
        /// </summary>
        public const int MAP_PIXEL_MAX = 12800; // MAP_BLOCK_SIZE x 200 for absolute pixel size

        /// <summary>
        /// Map pixel position. Update keeps it within range and derives the matching block position
        /// from it.
        /// </summary>
        public int Map_X_Coord;
        public int Map_Y_Coord;
        public int Map_XBlock_Coord;
        public int Map_YBlock_Coord;

        public int Counter_Coins_Collected = 0;
        public int Counter_Coins_Totals = 0;
        /// <summary>
        /// Five slots, one per gem class 0 to 4 as computed in CoinGem_Counter.
        /// </summary>
        public int[] Counter_Gems_Collected = new int[5];
        public int[] Counter_Gems_Totals = new int[5];

        /// <summary>
        /// Indexed [x, y], column first, while BlockData is indexed [type, pixel column].
        /// </summary>
        public long[,] Item = new long[200, 200];
        /// <summary>
        /// One row per block type and 64 columns, one per pixel column of a block. Each value is
        /// the smallest in-block pixel row y at which GetBlock_Fo still reports the block's type
        /// for that column, so 0 covers the whole column.
        /// </summary>
        public int[,] BlockData = new int[300, 64];  // CONTENT_BLOCKS
        public int[,] GroupData = new int[300, 64];  // CONTENT_GROUPS

        public MapData()
        {

        }

        /// <summary>
        /// Zeros the collected and total counters, then scans blocks 0..198 on both axes and
        /// increments only the totals. The collected counters are left at 0, and the method always
        /// returns true.
        /// </summary>
        public bool CoinGem_Counter()
        {
            int x, y;
            int Block_Fo;

            Counter_Coins_Collected = 0;
            Counter_Gems_Collected[0] = 0;
            Counter_Gems_Collected[1] = 0;
            Counter_Gems_Collected[2] = 0;
            Counter_Gems_Collected[3] = 0;
            Counter_Gems_Collected[4] = 0;

            Counter_Coins_Totals = 0;
            Counter_Gems_Totals[0] = 0;
            Counter_Gems_Totals[1] = 0;
            Counter_Gems_Totals[2] = 0;
            Counter_Gems_Totals[3] = 0;
            Counter_Gems_Totals[4] = 0;

            for (y = 0; y < 199; y++)
            {
                for (x = 0; x < 199; x++)
                {
                    // Multiplying by 64 turns the block index back into a pixel position that
                    // GetBlock_Co divides again, landing on block (x, y). The value tested below
                    // is therefore the byte at bits 16-23 of that cell.
                    Block_Fo = (int)GetBlock_Co(new Vector2(
                        (x * MapData.MAP_BLOCK_SIZE),
                        (y * MapData.MAP_BLOCK_SIZE)));

                    // 1 coin
                    if (Block_Fo == 1)
                    {
                        Counter_Coins_Totals++;
                    }
                    // 48	.	Green Diamond
                    // 64	.	Red Diamond
                    // 80	.	Blue Diamond
                    // 96	.	Magenta Diamond
                    // 112	.	Rainbow Diamond
                    if ((Block_Fo >= 48) && (Block_Fo <= 112))
                    {
                        // Maps 48..112 onto gem index 0..4 in steps of 16: 64 gives (64 - 48) / 16
                        // = 1, and 112 gives 4. Values between the listed ones fall into the lower
                        // class; for example 70 gives 22 / 16 = 1.
                        Block_Fo -= 48;
                        Block_Fo /= 16;
                        Counter_Gems_Totals[Block_Fo]++;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes ClearValue into all 40,000 cells, including row and column 199, which the load
        /// and save methods never touch.
        /// </summary>
        public bool Clear_LevelData(long ClearValue)
        {
            int x, y;

            for (y = 0; y < MAP_BLOCK_MAX; y++)
            {
                for (x = 0; x < MAP_BLOCK_MAX; x++)
                {
                    Item[x, y] = ClearValue;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads 199 x 199 Int64 values from Content/LevelData/&lt;LevelName&gt;.map into Item, row
        /// by row with x varying fastest. Row and column 199 keep whatever they held before. A
        /// complete file is 199 * 199 * 8 = 316,808 bytes.
        /// </summary>
        public bool Load_LevelData(string LevelName)
        {
            string Map; int x, y; long ReadValue;
            FileStream _FileStream;
            BinaryReader _BinaryReader;
            try
            {
                Map = Path.Combine("Content", "LevelData", LevelName + ".map");
                _FileStream = File.Open(Map, FileMode.Open, FileAccess.Read);
                using (_BinaryReader = new BinaryReader(_FileStream))
                {
                    ReadValue = 0;
                    for (y = 0; y < MapData.MAP_BLOCK_MAX - 1; y++)
                    {
                        for (x = 0; x < MapData.MAP_BLOCK_MAX - 1; x++)
                        {
                            ReadValue = _BinaryReader.ReadInt64();
                            Item[x, y] = ReadValue;
                        }
                    }
                    _BinaryReader.Close();
                }
		_FileStream.Close();
            }
            catch (Exception _Exception)
            {
		// Any exception, such as a missing file or a file shorter than 316,808 bytes, makes the
		// method return false. Cells read before the failure are already overwritten, so Item can
		// end up part new level and part old.
		string Err = _Exception.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads 299 rows of 64 Int32 values, type by type, into BlockData; a complete file is 299
        /// * 64 * 4 = 76,544 bytes. On failure it returns false, and rows read before the error
        /// keep their new values.
        /// </summary>
        public bool Load_BlockData(string LevelName)
        {
            string Map; int x, y; int ReadValue;
            FileStream _FileStream;
            BinaryReader _BinaryReader;
            try
            {
                Map = Path.Combine("Content", "LevelData", LevelName + ".map");
                _FileStream = File.Open(Map, FileMode.Open, FileAccess.Read);
                using (_BinaryReader = new BinaryReader(_FileStream))
                {
                    ReadValue = 0;
                    // Same folder and extension as Load_LevelData, but callers pass "BlockData_N":
                    // its own file. Rows 0..298 are read and block type 299 is left unchanged.
                    for (y = 0; y < BLOCK_MAX_TYPE - 1; y++)
                    {
                        for (x = 0; x < MAP_BLOCK_SIZE; x++)
                        {
                            ReadValue = _BinaryReader.ReadInt32();
                            BlockData[y, x] = ReadValue;
                        }
                    }
                    _BinaryReader.Close();
                }
                _FileStream.Close();
            }
            catch (Exception _Exception)
            {
                string Err = _Exception.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the same 199 x 199 layout and order that Load_LevelData reads, so a saved level
        /// loads back cell for cell except for row and column 199. FileMode.Create replaces any
        /// existing file with the same name.
        /// </summary>
        public bool Save_LevelData(string LevelName)
        {
            string Map; int x, y; long WriteValue;
            FileStream _FileStream;
            BinaryWriter _BinaryWriter;
            try
            {
                Map = Path.Combine("Content", "LevelData", LevelName + ".map");
                _FileStream = new FileStream(Map, FileMode.Create);
                using (_BinaryWriter = new BinaryWriter(_FileStream))
                {
                    WriteValue = 0;
                    for (y = 0; y < 199; y++)
                    {
                        for (x = 0; x < 199; x++)
                        {
                            WriteValue = Item[x, y];
                            _BinaryWriter.Write(WriteValue);
                        }
                    }
                    _BinaryWriter.Close();
                }
                _FileStream.Close();
            }
            catch (Exception _Exception)
            {
                string Err = _Exception.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirrors Load_BlockData: 299 rows of 64 Int32 values, so type 299 is not written. Block
        /// files share the .map extension and folder with level files, so the name passed alone
        /// decides which kind of file gets overwritten.
        /// </summary>
        public bool Save_BlockData(string LevelName)
        {
            string Map; int x, y; int WriteValue;
            FileStream _FileStream;
            BinaryWriter _BinaryWriter;
            try
            {
                Map = Path.Combine("Content", "LevelData", LevelName + ".map");
                _FileStream = new FileStream(Map, FileMode.Create);
                using (_BinaryWriter = new BinaryWriter(_FileStream))
                {
                    WriteValue = 0;
                    for (y = 0; y < (BLOCK_MAX_TYPE - 1); y++)
                    {
                        for (x = 0; x < MAP_BLOCK_SIZE; x++)
                        {
                            WriteValue = BlockData[y,x];
                            _BinaryWriter.Write(WriteValue);
                        }
                    }
                    _BinaryWriter.Close();
                }
                _FileStream.Close();
            }
            catch (Exception _Exception)
            {
                string Err = _Exception.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a column profile for every block type from its low four bits (type &amp; 15).
        /// Types whose low nibble is 8 to 13 get a slope; every other type gets 0 in every column.
        /// Example: type 27 gives 27 &amp; 15 = 11, so column 10 gets 32 + 10 / 2 = 37.
        /// </summary>
        public void Init_Block_Types()
        {
		int y, x;
		int Block_Type;
		
		for (y = 0; y < BLOCK_MAX_TYPE; y++)
		{
			for (x = 0; x < MAP_BLOCK_SIZE; x++)
			{
			Block_Type = 0;
			// By low nibble: 8 rises 0..63 across the block, 9 falls 63..0, 10 runs 0..31, 11 runs
			// 32..63, 12 runs 63..32 and 13 runs 31..0. The last four use integer halving, x / 2.
			if ((y & 15) == 8)
			{
				Block_Type = x;
			}
			if ((y & 15) == 9)
			{
				Block_Type = (MAP_BLOCK_SIZE - 1) - x;
			}
			if ((y & 15) == 10)
			{
				Block_Type = x / 2;
			}
			if ((y & 15) == 11)
			{
				Block_Type = (MAP_BLOCK_SIZE / 2) + (int)(x / 2);
			}
			if ((y & 15) == 12)
			{
				Block_Type = (int)(MAP_BLOCK_SIZE - 1) - (int)(x / 2);
			}
			if ((y & 15) == 13)
			{
				Block_Type = (int)(MAP_BLOCK_SIZE - 1) - (int)((MAP_BLOCK_SIZE / 2) + (int)(x / 2));
			}
			BlockData[y,x] = (int) Block_Type;
			}
		}
        }

        /// <summary>
        /// Clamps a block index to 0..199. The Get and Set methods below repeat the same clamp
        /// inline on indices derived from pixels.
        /// </summary>
        public int Block_Limit(int Block_Coord)
        {
            if (Block_Coord < 0) Block_Coord = 0;
            if (Block_Coord > (MAP_BLOCK_MAX - 1)) Block_Coord = MAP_BLOCK_MAX - 1;
            return Block_Coord;
        }

        /// <summary>
        /// Returns the byte at bits 16-23 of the cell under the pixel position, the same result
        /// GetBlock_Collide gives.
        /// </summary>
        public long GetBlock_Co(Vector2 Coords)
        {
            long value = 0;
            // Integer division truncates toward zero, so pixels -63..-1 already give block 0, and
            // only -64 or lower reaches the negative clamp. Pixels 12800 and above clamp to block
            // 199.
            int Block_X = (int)Coords.X / MAP_BLOCK_SIZE;
            int Block_Y = (int)Coords.Y / MAP_BLOCK_SIZE;

            if (Block_X < 0) Block_X = 0;
            if (Block_Y < 0) Block_Y = 0;
            if (Block_X > 199) Block_X = 199;
            if (Block_Y > 199) Block_Y = 199;

            value = Item[Block_X, Block_Y] & 0X00FF0000;
            value = value >> 16;
            return value;
        }

        /// <summary>
        /// Returns the foreground type only when the pixel lies in the part of the block its
        /// BlockData profile covers, and 0 otherwise.
        /// </summary>
        public long GetBlock_Fo(Vector2 Coords)
        {
            long value = 0; int y, x;
            int Block_X = (int)Coords.X / MAP_BLOCK_SIZE;
            int Block_Y = (int)Coords.Y / MAP_BLOCK_SIZE;

            if (Block_X < 0) Block_X = 0;
            if (Block_Y < 0) Block_Y = 0;
            if (Block_X > 199) Block_X = 199;
            if (Block_Y > 199) Block_Y = 199;

            value = Item[Block_X, Block_Y] & 0X000000FF;

            // Type 0x21 (33) is reported as 0 whenever the cell's switch byte is 0, whatever the
            // pixel offset. GetBlock_Sw returns a masked byte, so <= 0 here means exactly 0.
            if (value == 0X00000021)
            {
                if (GetBlock_Sw(Coords) <= 0) return 0;
            }

            // The & 63 mask gives the pixel offset inside the block, 0..63. With two's complement
            // this holds for negative coordinates too.
            y = (int)Coords.Y & (MapData.MAP_BLOCK_SIZE - 1);
            x = (int)Coords.X & (MapData.MAP_BLOCK_SIZE - 1);

            // Example with the Init_Block_Types profiles: type 8 at pixel (650, 700) has x = 650 &
            // 63 = 10 and y = 700 & 63 = 60. BlockData[8, 10] is 10 and 60 >= 10, so 8 is
            // returned; with y = 5 the result would be 0.
            if (y >= BlockData[value, x])
            {
                return value;
            }

            value = 0;
            return value;
        }

        /// <summary>
        /// Unlike the other getters, an index outside 0..199 returns (0, 0) instead of being
        /// clamped. X comes from bits 48-55 and Y from bits 40-47. Vector2 is a struct passed by
        /// value, so reusing Coords as the result leaves the caller's vector unchanged.
        /// </summary>
        public Vector2 GetBlock_SxSy(Vector2 Coords)
        {
            long value = 0;
            int Block_X = (int)Coords.X / MAP_BLOCK_SIZE;
            int Block_Y = (int)Coords.Y / MAP_BLOCK_SIZE;

            if (Block_X < 0) return new Vector2(0, 0);
            if (Block_Y < 0) return new Vector2(0, 0);
            if (Block_X > 199) return new Vector2(0, 0);
            if (Block_Y > 199) return new Vector2(0, 0);

            value = Item[Block_X, Block_Y];
            value = value >> 32;

            Coords.X = (value & 0X00FF0000) >> 16;
            Coords.Y = (value & 0X0000FF00) >> 8;

            return Coords;
        }

        /// <summary>
        /// Returns bits 32-39 of the cell, a value from 0 to 255.
        /// </summary>
        public int GetBlock_Sw(Vector2 Coords)
        {
            int value = 0;
            long st = 0;
            int Block_X = (int)Coords.X / MAP_BLOCK_SIZE;
            int Block_Y = (int)Coords.Y / MAP_BLOCK_SIZE;

            if (Block_X < 0) Block_X = 0;
            if (Block_Y < 0) Block_Y = 0;
            if (Block_X > 199) Block_X = 199;
            if (Block_Y > 199) Block_Y = 199;

            st = Item[Block_X, Block_Y];
            st = st >> 32;
            value = (int)(st & 0X000000FF);

            return value;
        }

        /// <summary>
        /// Replaces bits 32-39 with Set_Sw after clamping negatives to 0. The cell is split into
        /// two 32-bit halves so the low half passes through untouched. The new value is added
        /// rather than masked, so a value above 255 carries into the Sy byte; for example 256 adds
        /// 1 to Sy and leaves the switch byte 0.
        /// </summary>
        public void SetBlock_Sw(Vector2 Coords, int Set_Sw)
        {
            if (Set_Sw < 0) Set_Sw = 0;
            long value = 0;
            int Block_X = (int)Coords.X / MAP_BLOCK_SIZE;
            int Block_Y = (int)Coords.Y / MAP_BLOCK_SIZE;
            uint lower, upper;

            if (Block_X < 0) Block_X = 0;
            if (Block_Y < 0) Block_Y = 0;
            if (Block_X > 199) Block_X = 199;
            if (Block_Y > 199) Block_Y = 199;

            value = Item[Block_X, Block_Y];
            lower = (uint)value;
            upper = (uint)(value >> 32);

            upper &= 0XFFFFFF00;
            upper += (uint)Set_Sw;

            // Rebuilding the cell as (upper << 32) + lower keeps every bit, because lower is
            // unsigned and adds 0..0xFFFFFFFF without sign extension.
            value = (long)upper;
            value = value << 32;
            value = value + (long)lower;

            Item[Block_X, Block_Y] = value;
        }

        /// <summary>
        /// Writes SxSy.X into bits 48-55 and SxSy.Y into bits 40-47, the fields GetBlock_SxSy
        /// reads. Example: (3, 5) sets bits 8-23 of the upper half to 0x0305, keeping its top and
        /// switch bytes.
        /// </summary>
        public void SetBlock_SxSy(Vector2 Coords, Vector2 SxSy)
        {
            long value = 0;
            int Block_X = (int)Coords.X / MAP_BLOCK_SIZE;
            int Block_Y = (int)Coords.Y / MAP_BLOCK_SIZE;
            uint lower, upper;

            if (Block_X < 0) Block_X = 0;
            if (Block_Y < 0) Block_Y = 0;
            if (Block_X > 199) Block_X = 199;
            if (Block_Y > 199) Block_Y = 199;

            value = Item[Block_X, Block_Y];
            lower = (uint)value;
            upper = (uint)(value >> 32);

            // Clears bits 8-23 (Sx and Sy) before adding the new ones; the switch byte is kept.
            upper &= 0XFF0000FF;
            upper += (uint)SxSy.X << 16;
            upper += (uint)SxSy.Y << 8;

            value = (long)upper;
            value = value << 32;
            value = value + (long)lower;

            Item[Block_X, Block_Y] = value;
        }

        /// <summary>
        /// Returns the raw foreground byte, without the switch test for type 33 or the BlockData
        /// profile check that GetBlock_Fo applies.
        /// </summary>
        public long GetBlock_Actual(Vector2 Coords)
        {
            long value = 0;
            int Block_X = (int)Coords.X / MAP_BLOCK_SIZE;
            int Block_Y = (int)Coords.Y / MAP_BLOCK_SIZE;

            if (Block_X < 0) Block_X = 0;
            if (Block_Y < 0) Block_Y = 0;
            if (Block_X > 199) Block_X = 199;
            if (Block_Y > 199) Block_Y = 199;

            value = Item[Block_X, Block_Y] & 0X000000FF;
            return value;
        }

        /// <summary>
        /// Returns bits 8-15, the background byte.
        /// </summary>
        public long GetBlock_Ba(Vector2 Coords)
        {
            long value = 0;
            int Block_X = (int)Coords.X / MAP_BLOCK_SIZE;
            int Block_Y = (int)Coords.Y / MAP_BLOCK_SIZE;

            if (Block_X < 0) Block_X = 0;
            if (Block_Y < 0) Block_Y = 0;
            if (Block_X > 199) Block_X = 199;
            if (Block_Y > 199) Block_Y = 199;

            value = Item[Block_X, Block_Y] & 0X0000FF00;
            return value >> 8;
        }

        /// <summary>
        /// Replaces the low byte by subtracting the old value and adding New_Value. Values 0..255
        /// stay inside the byte; larger ones carry upward, so 256 leaves the foreground 0 and adds
        /// 1 to the background byte.
        /// </summary>
        public void SetBlock_Fo(Vector2 Coords, int New_Value)
        {
            long value = 0;
            long TempValue = 0;
            int Block_X = (int)Coords.X / MAP_BLOCK_SIZE;
            int Block_Y = (int)Coords.Y / MAP_BLOCK_SIZE;

            if (Block_X < 0) Block_X = 0;
            if (Block_Y < 0) Block_Y = 0;
            if (Block_X > 199) Block_X = 199;
            if (Block_Y > 199) Block_Y = 199;

            TempValue = Item[Block_X, Block_Y] & 0X000000FF;
            value = Item[Block_X, Block_Y] - TempValue + (long)New_Value;
            Item[Block_X, Block_Y] = value;
        }

        /// <summary>
        /// Takes block indices, not pixels. Keeps only bits 0-15 (foreground and background), so
        /// the byte at 16-23 and the whole upper half, including the switch and Sx/Sy, become 0.
        /// </summary>
        public void Clear_Baddie_XYBlock(int Block_X, int Block_Y)
        {
            long value = 0;

            if (Block_X < 0) Block_X = 0;
            if (Block_Y < 0) Block_Y = 0;
            if (Block_X > 199) Block_X = 199;
            if (Block_Y > 199) Block_Y = 199;

            value = Item[Block_X, Block_Y] & 0X0000FFFF;
            Item[Block_X, Block_Y] = value;
        }

        /// <summary>
        /// Reads the same byte, bits 16-23, as GetBlock_Co.
        /// </summary>
        public long GetBlock_Collide(Vector2 Coords)
        {
            long value = 0;
            int Block_X = (int)Coords.X / MAP_BLOCK_SIZE;
            int Block_Y = (int)Coords.Y / MAP_BLOCK_SIZE;

            if (Block_X < 0) Block_X = 0;
            if (Block_Y < 0) Block_Y = 0;
            if (Block_X > 199) Block_X = 199;
            if (Block_Y > 199) Block_Y = 199;

            value = Item[Block_X, Block_Y] & 0X00FF0000;
            value = value >> 16;

            return value;
        }

        /// <summary>
        /// Sets the byte at bits 16-23 to 0, keeps every other bit, and returns the whole updated
        /// cell.
        /// </summary>
        public long SetBlock_Collide(Vector2 Coords, int Value)
        {
            long value = 0;
            long TempValue = 0;
            int Block_X = (int)Coords.X / MAP_BLOCK_SIZE;
            int Block_Y = (int)Coords.Y / MAP_BLOCK_SIZE;

            if (Block_X < 0) Block_X = 0;
            if (Block_Y < 0) Block_Y = 0;
            if (Block_X > 199) Block_X = 199;
            if (Block_Y > 199) Block_Y = 199;

            TempValue = Item[Block_X, Block_Y] & 0X00FF0000;
            value = Item[Block_X, Block_Y] - TempValue;

            Item[Block_X, Block_Y] = value;

            return value;
        }

        /// <summary>
        /// Clamps the map pixel position to 0..MAP_PIXEL_MAX, then divides by 64 to get the block
        /// position; for example, 700 gives block 10.
        /// </summary>
        public void Update()
        {
            if (Map_X_Coord < 0) Map_X_Coord = 0;
            if (Map_Y_Coord < 0) Map_Y_Coord = 0;
            if (Map_X_Coord > MAP_PIXEL_MAX) Map_X_Coord = MAP_PIXEL_MAX;
            if (Map_Y_Coord > MAP_PIXEL_MAX) Map_Y_Coord = MAP_PIXEL_MAX;

            Map_XBlock_Coord = Map_X_Coord / MAP_BLOCK_SIZE;
            Map_YBlock_Coord = Map_Y_Coord / MAP_BLOCK_SIZE;
        }



    }
}
