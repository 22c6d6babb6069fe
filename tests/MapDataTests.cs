/*
 * Checks level and block data files on disk and the block and peep rules that play rests on, using
 * MapData and Peeps directly without a window. The first test saves level and block grids, reloads
 * them into a fresh MapData and compares cells, then shows saves fail when no level folder exists.
 * The ramp and door test reads solidity through GetBlock_Fo after Init_Block_Types. The peep test
 * checks the spawn rule of Peeps.Add.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;

namespace AoS.Tests
{
    /// <summary>The level files and the block rules that play rests on; no window needed.</summary>
    public class MapDataTests
    {
        static MapDataTests()
        {
            // Save and load paths are relative to the current directory, so this points them at
            // the build output folder, where Content/LevelData exists.
            System.Environment.CurrentDirectory = System.AppContext.BaseDirectory;
        }

        [Fact]
        public void LevelAndBlockDataSaveThenLoadThroughTheLevelFolder()
        {
            MapData saved = new MapData();
            // Seven byte fields are packed into one long, at shifts 0 to 48; the byte at bit 32,
            // here 4, is the one GetBlock_Sw reads back below.
            saved.Item[5, 7] = 3L | 49L << 8 | 1L << 16 | 2L << 24 | 4L << 32 | 6L << 40 | 2L << 48;
            saved.SetBlock_SxSy(new Vector2(5 * 64, 7 * 64), new Vector2(11, 9));   // the editor placing again
            saved.Item[198, 198] = 89;
            saved.BlockData[34, 10] = 54;
            saved.BlockData[298, 63] = 64;
            Assert.True(saved.Save_LevelData("Level_SaveLoadTest"));
            Assert.True(saved.Save_BlockData("BlockData_SaveLoadTest"));
            try
            {
                // One 8-byte long per cell of a 199 by 199 grid gives 316,808 bytes, so
                // Item[198,198] is the last cell written.
                Assert.Equal(199 * 199 * 8, new FileInfo(Path.Combine("Content", "LevelData", "Level_SaveLoadTest.map")).Length);
                // Four bytes per cell of a 299 by 64 grid gives 76,544 bytes, and
                // BlockData[298,63] is the last cell.
                Assert.Equal(299 * 64 * 4, new FileInfo(Path.Combine("Content", "LevelData", "BlockData_SaveLoadTest.map")).Length);

                MapData loaded = new MapData();
                Assert.True(loaded.Load_LevelData("Level_SaveLoadTest"));
                loaded.Load_BlockData("BlockData_SaveLoadTest");
                Assert.Equal(saved.Item[5, 7], loaded.Item[5, 7]);
                Assert.Equal(89, loaded.Item[198, 198]);
                Assert.Equal(new Vector2(11, 9), loaded.GetBlock_SxSy(new Vector2(5 * 64, 7 * 64)));
                Assert.Equal(4, loaded.GetBlock_Sw(new Vector2(5 * 64, 7 * 64)));
                Assert.Equal(54, loaded.BlockData[34, 10]);
                Assert.Equal(64, loaded.BlockData[298, 63]);
                Assert.False(new MapData().Load_LevelData("Level_NoSuchLevel"));
            }
            finally
            {
                File.Delete(Path.Combine("Content", "LevelData", "Level_SaveLoadTest.map"));
                File.Delete(Path.Combine("Content", "LevelData", "BlockData_SaveLoadTest.map"));
            }

            // started where there is no level folder: the save says it failed
            string elsewhere = Directory.CreateTempSubdirectory().FullName;
            // CurrentDirectory is process-wide, and this fresh temporary folder has no
            // Content/LevelData inside it.
            System.Environment.CurrentDirectory = elsewhere;
            try
            {
                Assert.False(saved.Save_LevelData("Level_SaveLoadTest"));
                Assert.False(saved.Save_BlockData("BlockData_SaveLoadTest"));
            }
            finally
            {
                // Restored before the folder is deleted, since a directory that is current may not
                // be removable and later tests rely on relative paths.
                System.Environment.CurrentDirectory = System.AppContext.BaseDirectory;
                Directory.Delete(elsewhere);
            }
        }

        [Fact]
        public void GetBlockFoIsSolidOnlyBelowTheBlocksHeightProfile()
        {
            MapData map = new MapData();
            map.Init_Block_Types();
            map.Item[2, 3] = 8;   // a 45 degree ramp: column x is solid from x down
            Vector2 block = new Vector2(2 * 64, 3 * 64);
            // Inside the block, column 40 is solid only from row 40 down, so row 20 is empty and
            // gives 0.
            Assert.Equal(0, map.GetBlock_Fo(block + new Vector2(40, 20)));
            Assert.Equal(8, map.GetBlock_Fo(block + new Vector2(40, 40)));
            // Column 10 is solid from row 10, so row 20 is solid and returns the block type.
            Assert.Equal(8, map.GetBlock_Fo(block + new Vector2(10, 20)));

            map.Item[4, 3] = 33;  // a door is solid only while its switch is set
            Assert.Equal(0, map.GetBlock_Fo(new Vector2(4 * 64 + 5, 3 * 64 + 5)));
            map.SetBlock_Sw(new Vector2(4 * 64, 3 * 64), 1);
            Assert.Equal(33, map.GetBlock_Fo(new Vector2(4 * 64 + 5, 3 * 64 + 5)));
        }

        [Fact]
        public void PeepsAddSkipsASecondPeepFromTheSameStartBlock()
        {
            Peeps peeps = new Peeps();
            peeps.Add(51, new Vector2(100, 100), Vector2.Zero, 7, 9, 0);
            peeps.Add(1, new Vector2(300, 100), Vector2.Zero, 7, 9, 0);
            peeps.Add(1, new Vector2(300, 100), Vector2.Zero, 8, 9, 0);
            // Type 51 is stored as 251 and type 1 as 201, with 200 added in both cases.
            Assert.Equal(251, peeps.Data[0].Type);
            Assert.Equal(5000, peeps.Data[0].HitPoints);
            Assert.Equal(3f, peeps.Data[0].HitDamage);
            Assert.Equal(201, peeps.Data[1].Type);
            // The third Add uses the same position as the second, so no third slot is filled.
            Assert.False(peeps.Data[2].IsActive);

            peeps.Data[0].IsActive = false;  // once gone, its start block spawns again
            peeps.Add(1, new Vector2(100, 100), Vector2.Zero, 7, 9, 0);
            // The freed slot 0 is the one the new peep fills.
            Assert.Equal(201, peeps.Data[0].Type);
        }
    }
}
