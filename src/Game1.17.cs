/*
 * Draws every screen of the game from one entry point, Draw_GameStateCheck, which reads
 * GameData.GameState_Current and picks a title picture, menu, frozen scene, editor view or live
 * level for it. Map cells come from the packed MapData.Item words: each byte is unpacked and drawn
 * as a layer of 64-pixel tiles from a 16-wide sheet, and the fourth byte is passed to PeepsData.
 * The text helpers each open and close their own SpriteBatch, so they are called between batches,
 * never inside one. During play the scene is drawn into the offscreen Bloom_Scene, and DrawBloom
 * combines it with a blurred bright pass on the back buffer using only blend states and sprite
 * copies. The pause, stat and game-over screens reuse that stored scene, dimmed, instead of
 * drawing the level again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AoS
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Block editor view: a 512-pixel enlargement of the current tile with 64 red height bars
        /// over it; holding the left mouse button over a bar sets that column's height in
        /// MapData.BlockData.
        /// </summary>
        private void Draw_Editor_Block()
        {
            int TSet = GameData.Game_Texture_Set;

            Draw_Grad();

            Rectangle DRect = new Rectangle();
            Rectangle DRect1 = new Rectangle();
            int TSize = 512;
            // Editor_Current_Block counts from 1; the sheet lookup uses it minus 1, while
            // BlockData is indexed with the 1-based value again at CurrentBlock + 1.
            int CurrentBlock = GameData.Editor_Current_Block - 1;
            // Centres the 512-pixel preview on the 1280x720 screen, so its top-left corner is at
            // (384, 104).
            DRect1 = new Rectangle((1280 - TSize) / 2, (720 - TSize) / 2, TSize, TSize);
            // Tile n sits at column n & 15 and row n / 16 of a 16-wide sheet of 64-pixel cells;
            // e.g. block 35 gives index 34, column 2, row 2, source (128, 128).
            DRect = new Rectangle((CurrentBlock & 15) * 64, CurrentBlock / 16 * 64, 64, 64);
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            spriteBatch.Draw(Textures[TSet], DRect1, DRect, Color.White);
            spriteBatch.End();

            // Additive blending, so the red bars brighten the tile underneath instead of hiding
            // it.
            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            int bH = 0;
            int bY = 0;
            int bX = 0;
            // One pass per column of the block's 64 heights: each pass draws that column's bar
            // and, while the left button is held with the mouse over it, rewrites that column's
            // height.
            for (bX = 0; bX <= 63; bX++)
            {
                // The red bar starts bH/64 of the way down the preview and runs to the bottom, so
                // 0 draws a full-height column and 64 draws none.
                bH = MapData.BlockData[CurrentBlock + 1, bX];
                // Each column is 512 / 64 = 8 pixels wide; e.g. bX 10 and bH 16 give a bar at x
                // 464, y 232, 8 wide and 384 high.
                DRect1 = new Rectangle((1280 - TSize) / 2 + bX * TSize / 64,
                    (720 - TSize) / 2 + bH * TSize / 64, TSize / 64,
                    TSize - bH * TSize / 64);
                // A 2x2 patch from the middle of texture 2, stretched and tinted red, is used as a
                // flat fill.
                DRect = new Rectangle(32, 32, 2, 2);
                spriteBatch.Draw(Textures[2], DRect1, DRect, Color.Red);
                if (Mouse_Current.LeftButton == ButtonState.Pressed)
                {
                    if (Mouse_Current.X >= DRect1.X && Mouse_Current.X < DRect1.X + DRect1.Width)
                    {
                        // The accepted band runs 40 pixels past the bottom of the preview so a
                        // column can be dragged down to zero height; there bH is held at 64.
                        if (Mouse_Current.Y >= (720 - TSize) / 2 &&
                            Mouse_Current.Y <= (720 - TSize) / 2 + TSize + 40)
                        {
                            // Turns the mouse height back into 0..64, one step per 8 pixels: y 200
                            // gives (200 - 104) * 64 / 512 = 12.
                            bH = (Mouse_Current.Y - (720 - TSize) / 2) * 64 / TSize;
                            if (bH > 64) bH = 64;
                            // The column under the mouse; it equals bX here because the X test
                            // above already matched this column.
                            bY = (Mouse_Current.X - (1280 - TSize) / 2) / (TSize / 64);
                            MapData.BlockData[CurrentBlock + 1, bY] = bH;
                        }
                    }
                }
            }
            spriteBatch.End();
            // The tile is drawn again at half alpha over the bars, so the heights can be compared
            // with the picture.
            CurrentBlock = GameData.Editor_Current_Block - 1;
            DRect1 = new Rectangle((1280 - TSize) / 2, (720 - TSize) / 2, TSize, TSize);
            DRect = new Rectangle((CurrentBlock & 15) * 64, CurrentBlock / 16 * 64, 64, 64);
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            spriteBatch.Draw(Textures[TSet], DRect1, DRect,
                new Color((byte) 255, (byte) 255, (byte) 255, (byte) 128));
            spriteBatch.End();

            // A 256x768 patch from the top-left of the tile sheet is added in a blue tint over the
            // left edge of the screen.
            DRect1 = new Rectangle(0, 0, 256, 768);
            DRect = new Rectangle(0, 0, 256, 768);
            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            spriteBatch.Draw(Textures[TSet], DRect1, DRect, new Color((byte) 55, (byte) 55, (byte) 255, (byte) 228));
            spriteBatch.End();

            // A caret just above the mouse tip and the 1-based block number below it serve as the
            // cursor.
            Print_BIG(Mouse_Current.X - 6, Mouse_Current.Y - 16, "^", Color.WhiteSmoke, 0);
            Print_BIG(Mouse_Current.X, Mouse_Current.Y + 45, GameData.Editor_Current_Block + "", Color.WhiteSmoke, 0);
        }

        /// <summary>
        /// Draws the sub-view for EDITOR_MODE (10, 20 or 30; any other value draws only the
        /// panels), then the info panel on the left and the key list on the right.
        /// </summary>
        private void Draw_Editor(GameTime gameTime)
        {
            Color UnSelected = Color.White;
            Color Selected = Color.Red;
            Color TColor = UnSelected;

            if (GameData.EDITOR_MODE == 10) Draw_Editor_Level();
            if (GameData.EDITOR_MODE == 20) Draw_Editor_Block();
            if (GameData.EDITOR_MODE == 30) Draw_Editor_Group();

            // The map cell under the mouse: scroll position plus mouse pixel, divided into
            // 64-pixel cells and passed through Block_Limit; e.g. Map_X_Coord 300 and mouse x 100
            // give cell 6.
            int XB = (MapData.Map_X_Coord + Mouse_Current.X) / 64;
            int YB = (MapData.Map_Y_Coord + Mouse_Current.Y) / 64;
            XB = MapData.Block_Limit(XB);
            YB = MapData.Block_Limit(YB);

            Print_SMALL(40, 20, "Block X:" + XB, Color.HotPink, 0);
            Print_SMALL(40, 40, "Block Y:" + YB, Color.HotPink, 0);


            // Whichever of the three XY variables Editor_XY_CurrentSelected points at is shown in
            // red, and the others in white.
            TColor = UnSelected;
            if (GameData.Editor_XY_CurrentSelected == 0) TColor = Selected;
            Print_SMALL(40, 60, "XY V0: " + GameData.Editor_XY_Variable[0], TColor, 0);

            TColor = UnSelected;
            if (GameData.Editor_XY_CurrentSelected == 1) TColor = Selected;
            Print_SMALL(40, 80, "P.M & XY(V1) " + GameData.Editor_XY_Variable[1], TColor, 0);

            TColor = UnSelected;
            if (GameData.Editor_XY_CurrentSelected == 2) TColor = Selected;
            Print_SMALL(40, 100, "XY V2: " + GameData.Editor_XY_Variable[2], TColor, 0);

            TColor = UnSelected;
            Print_SMALL(40, 120, "LEVEL " + PlayerData.Level, TColor, 0);
            Print_SMALL(40, 140, "P.On/Off (Sw)" + GameData.Editor_Flag_SW, UnSelected, 0);

            Print_SMALL(40, 170, "Baddie ID: " + GameData.Editor_Current_Baddie, UnSelected, 0);

            // The right-hand column is a fixed list of key bindings; nothing in this method reads
            // the keys.
            Print_SMALL(1000, 20, "LOAD DATA  = F1+SHIFT", UnSelected, 0);
            Print_SMALL(1000, 50, "SAVE DATA  = F2+SHIFT", UnSelected, 0);
            Print_SMALL(1000, 80, "Fo Blocks  = F3", UnSelected, 0);
            Print_SMALL(1000, 110, "Ba Blocks  = F4", UnSelected, 0);
            Print_SMALL(1000, 140, "Co Blocks  = F5", UnSelected, 0);
            Print_SMALL(1000, 170, "Pe Blocks  = F6", UnSelected, 0);
            Print_SMALL(1000, 200, "RUN GAME   = F7", UnSelected, 0);
            Print_SMALL(1000, 230, "LEVEL S/E  = L", UnSelected, 0);
            Print_SMALL(1000, 260, "BLOCK EDIT = B", UnSelected, 0);
            Print_SMALL(1000, 290, "GROUP EDIT = G", UnSelected, 0);
            Print_SMALL(1000, 320, "START COORD= O", UnSelected, 0);
        }

        private string Return_Padded_Score()
        {
            int Score = this.PlayerData.Score;
            string s = Score + "";

            // Pads to eight digits; e.g. 4521 gives "0000" + "4521". A score of 100,000,000 or
            // more, which does not fit, shows as "00000000".
            if (PlayerData.Score < 10) return "0000000" + s;
            if (PlayerData.Score < 100) return "000000" + s;
            if (PlayerData.Score < 1000) return "00000" + s;
            if (PlayerData.Score < 10000) return "0000" + s;
            if (PlayerData.Score < 100000) return "000" + s;
            if (PlayerData.Score < 1000000) return "00" + s;
            if (PlayerData.Score < 10000000) return "0" + s;
            if (PlayerData.Score < 100000000) return s;
            return "00000000";
        }

        /// <summary>
        /// Uses the same eight-digit padding as Return_Padded_Score, but for any value passed in,
        /// such as a high-score entry; e.g. 305 gives "00000305".
        /// </summary>
        private string Return_Padded_HighScore(int Score_Val)
        {
            string s = Score_Val + "";

            if (Score_Val < 10) return "0000000" + s;
            if (Score_Val < 100) return "000000" + s;
            if (Score_Val < 1000) return "00000" + s;
            if (Score_Val < 10000) return "0000" + s;
            if (Score_Val < 100000) return "000" + s;
            if (Score_Val < 1000000) return "00" + s;
            if (Score_Val < 10000000) return "0" + s;
            if (Score_Val < 100000000) return s;
            return "00000000";
        }

        /// <summary>
        /// Boss energy bar, drawn only on levels that are multiples of 4 (4, 8, 12, ...); every
        /// other level returns at once.
        /// </summary>
        private void Draw_HUD_BOSS_NRG()
        {
            if (PlayerData.Level%4 != 0) return;
            Rectangle SrcRect=new Rectangle();
            Rectangle Dest=new Rectangle();
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            Color TColor = new Color((byte) 0, (byte) 0, (byte) 0, (byte) 180);
            // The music cue's Boss Damage variable is scaled to 0..400 pixels, clamped, then
            // inverted so the bar shows what is left: 0.25 gives 100, leaving a bar 300 high.
            int Val = (int) (Music_Track.GetVariable("Boss Damage") * 400);

            if (Val < 1) {Val = 1;}
            if (Val > 400) {Val = 400;}
            Val = 400 - Val;

            // One 10x100 strip of texture 15 is stretched both for the translucent dark frame and
            // for the red fill.
            SrcRect = new Rectangle(0,100, 10, 100);
            Dest = new Rectangle(1098, 118, 26, 402);
            spriteBatch.Draw(Textures[15], Dest, SrcRect, TColor);

            // The fill is anchored at y 520, just inside the frame's bottom, and grows upward;
            // e.g. Val 300 spans y 220 to 520.
            Dest = new Rectangle(1100, 520 - Val, 24, Val);
            spriteBatch.Draw(Textures[15], Dest, SrcRect, Color.Red);

            spriteBatch.End();
        }

        /// <summary>
        /// Draws the icon HUD in one batch: the energy and fuel gauges, the TNT and grenade icons,
        /// the animated coin and five gems, and then the counts beside them.
        /// </summary>
        private void Draw_HUD_New()
        {
            Color TColor = new Color((byte) 0, (byte) 0, (byte) 150, (byte) 230);

            Rectangle SrcRect = new Rectangle();
            Rectangle DRect = new Rectangle();
            int Amt;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            // A dark translucent tint for the full-size backdrop that each gauge is drawn over.
            TColor = new Color((byte) 55, (byte) 0, (byte) 0, (byte) 180);
            SrcRect = new Rectangle(0, 0, 64, 64);
            DRect = new Rectangle(98, 528, 68, 68);
            spriteBatch.Draw(Textures[1], DRect, SrcRect, TColor);
            // The gauge shows only the lower part of the icon: Amt rows are cut from the top, so
            // Lives_NRG 75 gives Amt 16 and the lower 48 rows are drawn from y 546.
            Amt = (int) (64 - (PlayerData.Lives_NRG/100)*64);
            SrcRect = new Rectangle(0, Amt, 64, 64 - Amt);
            DRect = new Rectangle(100, 530 + Amt, 64, 64 - Amt);
            spriteBatch.Draw(Textures[1], DRect, SrcRect, Color.White);


            int Pos = 0;
            // Weapon 15 swaps the fuel icon for the one three cells along on the same row.
            if (PlayerData.Weapon_Current == 15) Pos = 64*3;
            SrcRect = new Rectangle(Pos, 64, 64, 64);
            DRect = new Rectangle(98, 598, 68, 68);
            spriteBatch.Draw(Textures[2], DRect, SrcRect, TColor);
            // Same cut-from-the-top rule as the energy gauge, applied to Amount_Fuel on a 0..100
            // scale.
            Amt = (int) (64 - (PlayerData.Amount_Fuel/100)*64);
            SrcRect = new Rectangle(Pos, 64 + Amt, 64, 64 - Amt);
            DRect = new Rectangle(100, 600 + Amt, 64, 64 - Amt);
            spriteBatch.Draw(Textures[2], DRect, SrcRect, Color.White);

            TColor = new Color((byte) 55, (byte) 55, (byte) 55, (byte) 180);
            SrcRect = new Rectangle(64, 64, 64, 64);
            DRect = new Rectangle(198, 530, 64, 64);
            spriteBatch.Draw(Textures[2], DRect, SrcRect, Color.White);
            SrcRect = new Rectangle(128, 64, 64, 64);
            DRect = new Rectangle(198, 600, 64, 64);
            spriteBatch.Draw(Textures[2], DRect, SrcRect, Color.White);
            // Coin: four frames on row 0, advancing one step every 5 counts of GLOBAL_COUNTER1.
            SrcRect = new Rectangle(((GLOBAL_COUNTER1/5) & 3)*64, 0, 64, 64);
            DRect = new Rectangle(800, 590, 60, 60);
            spriteBatch.Draw(Textures[2], DRect, SrcRect, Color.White);

            int i;
            // Gems: five icons on rows 3 to 7, each cycling through 12 frames at one step every 3
            // counts, placed 64 pixels apart from x 900.
            for (i = 0; i < 5; i++)
            {
                SrcRect = new Rectangle(((GLOBAL_COUNTER1/3) % 12)*64, (3 + i)*64, 64, 64);
                DRect = new Rectangle(900 + i*64, 590, 48, 48);
                spriteBatch.Draw(Textures[2], DRect, SrcRect, Color.White);
            }
            spriteBatch.End();

            // The counts come after End because each Print_ helper opens its own batch.
            Print_BIG_Shadow1(158, 555, "x" + PlayerData.Lives, Color.Red, Color.Black, 0);
            Print_BIG_Shadow1(158, 615, "x" + (int) PlayerData.Amount_Fuel, Color.Red, Color.Black, 0);
            Print_BIG_Shadow1(246, 555, "x" + PlayerData.Amount_TNT, Color.Red, Color.Black, 0);
            Print_BIG_Shadow1(246, 615, "x" + PlayerData.Amount_Grenades, Color.Red, Color.Black, 0);
        }

        /// <summary>
        /// In-game HUD: the remaining coin and gem counts, then the icon HUD and boss bar, then the
        /// eight-digit score.
        /// </summary>
        private void Draw_HUD()
        {
            // Remaining = total - collected, drawn first in black 2 pixels down and right, then in
            // colour: a drop shadow done by hand.
            Print_SMALL(797, 642, "x" + (MapData.Counter_Coins_Totals - MapData.Counter_Coins_Collected), Color.Black,
                0);
            Print_SMALL(795, 640, "x" + (MapData.Counter_Coins_Totals - MapData.Counter_Coins_Collected),
                Color.GreenYellow, 0);
            int i;
            for (i = 0; i < 5; i++)
            {
                // Gem counts sit under their icons, 64 pixels apart from x 907; their black copy
                // is offset by one pixel.
                Print_SMALL(907 + i*64 + 1, 641, "x" + (MapData.Counter_Gems_Totals[i] - MapData.Counter_Gems_Collected[i]), Color.Black, 0);
                Print_SMALL(907 + i*64, 640, "x" + (MapData.Counter_Gems_Totals[i] - MapData.Counter_Gems_Collected[i]),
                    Color.GreenYellow, 0);
            }

            Rectangle SrcRect = new Rectangle();
            Rectangle DRect = new Rectangle();
            Draw_HUD_New();
            Draw_HUD_BOSS_NRG();

            Color TColor = Color.GreenYellow;
            // The padded score is left-aligned at x 516 in the large font.
            Print_VERYBIG_Shadow1(512 + 4, 590, Return_Padded_Score(), TColor, Color.Black, 0);
        }

        /// <summary>
        /// Draws the visible map in one batch and passes each visible cell's fourth byte, when
        /// non-zero, to PeepsData.Add with that cell's position.
        /// </summary>
        private void Draw_Blocks()
        {
            int Block_Scale = 64;
            int DestX;
            int DestY;
            int XOffset;
            int YOffset;
            int SrcX = 0;
            int SrcY = 0;
            int AdjustedXB;
            int AdjustedYB;
            long BlockData1;
            int Block1;
            int Block2;
            int Block3;
            int Block4;
            Vector2 Dif = new Vector2(0, 0);
            int Time = 0;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            // 13 rows by 21 columns of 64-pixel cells (832 x 1344 pixels) cover 1280x720 plus one
            // partly scrolled cell on each axis.
            for (int YB = 0; YB <= 12; YB++)
            {
                for (int XB = 0; XB <= 20; XB++)
                {
                    // The top-left visible cell plus the grid offset, clamped to the 200x200 map;
                    // past an edge, the last row or column is repeated.
                    AdjustedXB = MapData.Map_X_Coord/64 + XB;
                    AdjustedYB = MapData.Map_Y_Coord/64 + YB;
                    if (AdjustedXB < 0) AdjustedXB = 0;
                    if (AdjustedYB < 0) AdjustedYB = 0;
                    if (AdjustedXB >= 200) AdjustedXB = 199;
                    if (AdjustedYB >= 200) AdjustedYB = 199;
                    // Each cell packs four bytes: the low byte is the front layer, the next is the
                    // back layer, then the collectable, and the top byte is the id handed to
                    // PeepsData.Add.
                    BlockData1 = MapData.Item[AdjustedXB, AdjustedYB];
                    Block1 = (int) (BlockData1 & 255L);
                    Block2 = (int) (BlockData1 & 65280L) >> 8;
                    Block3 = (int) (BlockData1 & 16711680L) >> 16;
                    Block4 = (int) (BlockData1 & 4278190080L) >> 24;
                    // A non-zero fourth byte is passed to PeepsData.Add each time this loop draws
                    // the cell.
                    if (Block4 != 0)
                    {
                        int XB1 = (AdjustedXB)*64;
                        int YB1 = (AdjustedYB)*64;
                        Time = 0;
                        // Default direction (2, 0); id 1 gets the slower (0.75, 0).
                        Dif = new Vector2(2, 0);
                        Dif = Dif;
                        if (Block4 == 1) Dif = new Vector2(.75f, 0);
                        // The spawn point is the cell's bottom centre: 32 pixels across and 64
                        // down from its world corner.
                        YOffset = 64;
                        XOffset = 32;
                        // Ids 30 to 49 take their vector from GetBlock_SxSy instead: its length
                        // times 64 becomes Time, and it is reduced to a unit direction; e.g. (3,
                        // 4) gives Time 320 and direction (0.6, 0.8).
                        if (Block4 >= 30 && Block4 <= 49)
                        {
                            Dif = MapData.GetBlock_SxSy(new Vector2(XB1, YB1));
                            Time = (int) (Dif.Length()*64);
                            Dif = Vector2.Normalize(Dif);
                            if (Time < 0) Time *= -1;
                        }
                        PeepsData.Add(Block4,
                            new Vector2(XB1 + XOffset, YB1 + YOffset), Dif, XB1/64, YB1/64, Time);
                    }
                    // The scroll's offset inside a cell shifts every cell left and up; e.g.
                    // Map_X_Coord 200 starts at cell 3, with the first column drawn at x -8.
                    int XC = MapData.Map_X_Coord & 63;
                    int YC = MapData.Map_Y_Coord & 63;
                    DestX = XB*Block_Scale - XC;
                    DestY = YB*Block_Scale - YC;
                    Draw_A_Block(DestX, DestY, AdjustedXB, AdjustedYB, Block1, Block2, Block3);
                }
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Draws the front layer of the whole 200x200 map as a miniature at Scale pixels per cell,
        /// in one batch.
        /// </summary>
        private void Draw_Small_Blocks()
        {
            // Scale grows by 2 per Editor_Flag_SW step and is held to 5..32. SW 0 gives 3, which
            // is raised to 5, so the map spans 1000x1000 pixels; SW 4 gives 11.
            int Scale = 3 + GameData.Editor_Flag_SW*2;

            if (Scale < 5) Scale = 5;
            if (Scale > 32) Scale = 32;

            int XC;
            int YC;
            int AdjXB = 0;
            int AdjYB = 0;
            long BlockData;
            int Fo;
            int F;
            int Ba;
            int Co;

            int YC1;
            int XC1;

            XC = MapData.Map_X_Coord & 63;
            YC = MapData.Map_Y_Coord & 63;

            Vector2 Dif = new Vector2(0, 0);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            for (YC1 = 0; YC1 <= 199; YC1++)
            {
                for (XC1 = 0; XC1 <= 199; XC1++)
                {
                    AdjXB = XC1;
                    AdjYB = YC1;
                    if (AdjXB < 0) AdjXB = 0;
                    if (AdjYB < 0) AdjYB = 0;
                    if (AdjXB >= 200) AdjXB = 199;
                    if (AdjYB >= 200) AdjYB = 199;
                    // The same four-byte unpacking as Draw_Blocks; only the low byte, the front
                    // layer, is passed to Draw_A_SmallBlock.
                    BlockData = MapData.Item[AdjXB, AdjYB];
                    Fo = (int) (BlockData & 255L);
                    F = (int) (BlockData & 65280L) >> 8;
                    Ba = (int) (BlockData & 16711680L) >> 16;
                    Co = (int) (BlockData & 4278190080L) >> 24;

                    XC = MapData.Map_X_Coord & 63;
                    YC = MapData.Map_Y_Coord & 63;
                    int Size = Scale;
                    int SX, SY;
                    // Shifted by the main view's offset inside a cell, as the full-size view is.
                    SX = XC1*Scale - XC;
                    SY = YC1*Scale - YC;
                    Draw_A_SmallBlock(SX, SY, AdjXB, AdjYB, Fo, Size);
                }
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Draws one front-layer tile scaled to Size pixels, inside the caller's batch.
        /// </summary>
        private void Draw_A_SmallBlock(int ScrX, int ScrY, int Actual_XB, int Actual_YB, int Fo, int Size)
        {
            int TSet = GameData.Game_Texture_Set;
            Rectangle SrcRect = new Rectangle();
            {
                Rectangle DRect = new Rectangle();
                int Offset = 0;
                // Tile 33 is drawn only while GetBlock_Sw reports the cell's value as above 0;
                // otherwise nothing is drawn.
                if (Fo == 33)
                {
                    if (MapData.GetBlock_Sw(new Vector2(Actual_XB*64, Actual_YB*64)) > 0)
                    {
                        Fo = 33;
                    }
                    else
                    {
                        Fo = 0;
                        return;
                    }
                }
                // Converts the tile to a 0-based index. Index 0 (tile 1) and the empty tile (-1)
                // both fail the > 0 test and are skipped.
                Fo -= 1;
                if (Fo > 0)
                {
                    SrcRect = new Rectangle((Fo & 15)*64, Fo/16*64, 64, 64 - Offset);
                    DRect = new Rectangle(ScrX, ScrY + Offset, Size, Size - Offset);
                    spriteBatch.Draw(Textures[TSet], DRect, SrcRect, Color.White);
                }
            }
        }

        /// <summary>
        /// Emits one ring of 72 particles per call, one every 5 degrees, and the ring turns 3
        /// degrees per count of GLOBAL_COUNTER1.
        /// </summary>
        private void Draw_Portal(int ScrX, int ScrY, int Actual_XB, int Actual_YB, int Fo)
        {
            // The centre is 70 pixels right and 68 down from the cell's top-left corner, in world
            // pixels.
            Vector2 CenterV = new Vector2(Actual_XB, Actual_YB)*64 + new Vector2(64 + 6, 64 + 4);
            Vector2 RadiusV = new Vector2();
            Vector2 DirectionV = new Vector2();
            int Dir = 0;
            for (int AngleDegrees = 0; AngleDegrees < 360; AngleDegrees += 5)
            {
                // Sin gives X and Cos gives Y, so angle 0 points straight down.
                Dir = AngleDegrees - GLOBAL_COUNTER1*3;
                RadiusV.X = (float) Math.Sin(MathHelper.ToRadians(Dir));
                RadiusV.Y = (float) Math.Cos(MathHelper.ToRadians(Dir));
                // Each particle's velocity points back toward the centre; taken from the unit
                // vector, as the radius is zero for the first angles.
                DirectionV = Vector2.Normalize(RadiusV)*-1;
                // The radius grows with the angle, from 0 to 35 pixels in whole steps of one per
                // 10 degrees, so the particles start on a spiral rather than a circle.
                RadiusV = RadiusV*(AngleDegrees/10);
                Particle.Add(50, 5, CenterV + RadiusV, new Vector2(0, 2.5f), DirectionV*55, 1.0f, 0, 3);
            }
        }

        /// <summary>
        /// Draws one front-layer tile inside the caller's batch, with special cases for tiles 89,
        /// 33 and 65.
        /// </summary>
        private void Draw_A_Block_Fo(int ScrX, int ScrY, int Actual_XB, int Actual_YB, int Fo)
        {
            int TSet = GameData.Game_Texture_Set;
            Rectangle SrcRect = new Rectangle();
            Rectangle DRect = new Rectangle();
            int Size = 64;
            int Offset = 0;
            // Tile 89 emits portal particles and is then still drawn as a normal tile below.
            if (Fo == 89)
            {
                Draw_Portal(ScrX, ScrY, Actual_XB, Actual_YB, Fo);
            }
            if (Fo == 33)
            {
                if (MapData.GetBlock_Sw(new Vector2(Actual_XB*64, Actual_YB*64)) > 0)
                {
                    Fo = 33;
                }
                else
                {
                    Fo = 0;
                    return;
                }
            }
            // Tile 65: Offset climbs from 0 to 31 once every 64 counts. The source loses Offset
            // rows from the bottom and the destination moves down by the same amount, so the
            // picture sinks into its cell and then snaps back. The sound plays at the cell's world
            // position when the cycle reaches 30.
            if (Fo == 65)
            {
                Offset = (GLOBAL_COUNTER1/2) & 31;
                if (Offset == 30) Play_Environment_Sound(new Vector2(Actual_XB*64, Actual_YB*64), "Spike Thrust");
            }
            Fo -= 1;
            // The same 16-wide sheet lookup as the editor; e.g. Fo 65 becomes index 64, which is
            // column 0, row 4.
            SrcRect = new Rectangle((Fo & 15)*64, Fo/16*64, 64, 64 - Offset);
            DRect = new Rectangle(ScrX, ScrY + Offset, Size, Size - Offset);
            spriteBatch.Draw(Textures[TSet], DRect, SrcRect, Color.White);
        }
    
        // Text helpers. Every caller is outside a sprite batch, so each one opens and closes its
        // own. Fonts: TextFont_1 BigText1, TextFont_2 SmallText1, TextFont_3 VERYBigText1. The
        // last argument is the alignment: 0 draws from (x, y), 1 and 2 centre the text on x.
        private void Print_SMALL(int x, int y, string text, Color c, int align) { Print_Text(TextFont_2, x, y, text, c, Color.Black, 0, align); }
        private void Print_BIG(int x, int y, string text, Color c, int align) { Print_Text(TextFont_1, x, y, text, c, Color.Black, 0, align); }
        private void Print_BIG_Shadow1(int x, int y, string text, Color c, Color shadow, int align) { Print_Text(TextFont_1, x, y, text, c, shadow, 1, align); }
        private void Print_VERYBIG_Shadow1(int x, int y, string text, Color c, Color shadow, int align) { Print_Text(TextFont_3, x, y, text, c, shadow, 1, align); }
        private void Print_VERYBIG_Shadow2(int x, int y, string text, Color c, Color shadow, int align) { Print_Text(TextFont_3, x, y, text, c, shadow, 2, align); }

        /// <summary>
        /// Shared text drawing for the Print_ helpers. Null or empty text draws nothing.
        /// </summary>
        private void Print_Text(SpriteFont Font, int x, int y, string text, Color c, Color shadow, int ShadowStyle, int align)
        {
            if (string.IsNullOrEmpty(text)) return;
            Vector2 Pos = new Vector2(x, y);
            // Centring subtracts half the measured width, floored to a whole pixel: a 201-pixel
            // text at x 640 starts at 540.
            if (align != 0) Pos.X -= (float)Math.Floor(Font.MeasureString(text).X / 2);

            // Deferred sorting keeps the order of draws, so the shadow copies queued first end up
            // under the text.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            // Style 1 is a drop shadow 2 pixels down-right, as Draw_HUD does by hand; style 2 is
            // a 2-pixel outline, the shadow drawn at the eight surrounding offsets.
            if (ShadowStyle == 1) spriteBatch.DrawString(Font, text, Pos + new Vector2(2, 2), shadow);
            if (ShadowStyle == 2)
            {
                for (int dx = -2; dx <= 2; dx += 2)
                    for (int dy = -2; dy <= 2; dy += 2)
                        if (dx != 0 || dy != 0) spriteBatch.DrawString(Font, text, Pos + new Vector2(dx, dy), shadow);
            }
            spriteBatch.DrawString(Font, text, Pos, c);
            spriteBatch.End();
        }

        private void Draw_A_Block(int ScrX, int ScrY, int XB, int YB, int Fo, int Ba, int Co)
        {
            // Draws one map cell inside the caller's open batch: the back layer, then the front
            // layer, then the collectable. 0 means empty on every layer.
            int TSet = GameData.Game_Texture_Set;
            Texture2D Sheet = (TSet >= 0 && TSet < Textures.Length) ? Textures[TSet] : null;
            Rectangle DRect = new Rectangle(ScrX, ScrY, 64, 64);
            if (Ba != 0 && Sheet != null)
            {
                // Layers are 1-based on the same 16-wide sheet of 64px tiles as Draw_A_Block_Fo.
                int Tile = Ba - 1;
                spriteBatch.Draw(Sheet, DRect, new Rectangle((Tile & 15) * 64, Tile / 16 * 64, 64, 64), Color.White);
            }
            // Draw_A_Block_Fo has no empty check: tile 0 would stamp sheet cell 15.
            if (Fo != 0 && Sheet != null) Draw_A_Block_Fo(ScrX, ScrY, XB, YB, Fo);
            // Co is used 0-based, unlike the two layers; e.g. Co 20 takes column 4, row 1 of the
            // sheet.
            if (Co != 0 && Textures[2] != null)
            {
                // Collectables are cell Co of the Pickups sheet, as the pickup burst draws them.
                spriteBatch.Draw(Textures[2], DRect, new Rectangle((Co & 15) * 64, Co / 16 * 64, 64, 64), Color.White);
            }
        }

        // Draw_Last_State spots a screen being opened: the stat screen counts up from 0 each time.
        // The count goes by update ticks (GLOBAL_COUNTER1), so it runs at game speed.
        private int Draw_Last_State = -1;
        /// <summary>
        /// GLOBAL_COUNTER1 as of the last stat screen draw; the difference gives the ticks that
        /// have passed since.
        /// </summary>
        private int StatScreen_LastTick = 0;
        /// <summary>
        /// Stops the completion cue from repeating on later frames of the same visit.
        /// </summary>
        private bool StatScreen_CuePlayed = false;

        /// <summary>
        /// Called once per frame to draw the current game state, after first making sure the bloom
        /// targets match the back buffer.
        /// </summary>
        private void Draw_GameStateCheck()
        {
            PresentationParameters PP = GraphicsDevice.PresentationParameters;
            // Recreates the bloom targets when they are missing or when the back buffer no longer
            // matches their size.
            if (Bloom_Scene == null || Bloom_Scene.Width != PP.BackBufferWidth || Bloom_Scene.Height != PP.BackBufferHeight) MyBloomINIT();

            int State = GameData.GameState_Current;
            // Resets the item, the counter, the tick baseline and the cue flag together, so each
            // visit counts up from zero and can play the cue once.
            if (State == GC.GAMESTATE_STATSCREEEN && Draw_Last_State != State)
            {
                G_StatScreen_Item = 0;
                G_StatScreen_Counter = 0;
                StatScreen_LastTick = GLOBAL_COUNTER1;
                StatScreen_CuePlayed = false;
            }
            Draw_Last_State = State;

            // A state with no screen of its own (50, 51, 100, 999) is left cleared.
            GraphicsDevice.SetRenderTarget(null);
            GraphicsDevice.Clear(Color.Black);
            // Built once for the two screens that show the music toggle, the main menu and the
            // pause menu.
            string Music = GameData.Menu_MusicOn ? "Music: On" : "Music: Off";
            // Update_INIT_LEVEL_Keys wraps a level past the last back to 1 before loading it.
            int Level = (PlayerData.Level > GC.MAX_LEVELS) ? 1 : PlayerData.Level;

            // Each case draws its background first, then its texts; the text helpers batch
            // themselves.
            switch (State)
            {
                case GC.GAMESTATE_INIT:
                case GC.GAMESTATE_PRESS_STARTSCREEN:
                case GC.GAMESTATE_SELECT_STORAGEDEVICE:
                    Draw_Screen_Image(0);
                    Draw_Weather();
                    // On for 30 ticks, off for 30.
                    if (GLOBAL_COUNTER1 / 30 % 2 == 0) Print_VERYBIG_Shadow1(640, 560, "Press Start", Color.White, Color.Black, 1);
                    break;
                case GC.GAMESTATE_MENU: // Update_Menu_Keys
                    Draw_Screen_Image(30);
                    Draw_Weather();
                    Draw_Menu_Options(280, "Start Game", "Controls", Music, "Credits", "High Scores", "Quit");
                    break;
                case GC.GAMESTATE_MENU_STARTGAME: // Update_Menu_STARTGAME_Keys
                    Draw_Screen_Image(30);
                    Draw_Weather();
                    Draw_Menu_Options(340, "New Game", "Continue", "Back");
                    break;
                case GC.GAMESTATE_MENU_CONTROLS:
                case GC.GAMESTATE_PAUSED_CONTROLS:
                    Draw_Screen_Image(31);
                    Draw_Weather();
                    break;
                case GC.GAMESTATE_MENU_CREDITS:
                    Draw_Screen_Image(30);
                    Draw_Weather();
                    Print_VERYBIG_Shadow1(640, 120, "Credits", Color.GreenYellow, Color.Black, 1);
                    break;
                case GC.GAMESTATE_HIGHSCORES:
                    Draw_Screen_Image(30);
                    Draw_Weather();
                    Draw_HighScores();
                    break;
                case GC.GAMESTATE_MENU_QUITGAME_YN: // Update_Menu_QUITGAME_YN_Keys: 1 back to the menu, 2 exit
                    Draw_Screen_Image(30);
                    Draw_Weather();
                    Print_VERYBIG_Shadow1(640, 200, "Quit?", Color.GreenYellow, Color.Black, 1);
                    Draw_Menu_Options(340, "Back", "Quit Game");
                    break;
                case GC.GAMESTATE_PAUSED_QUITGAME_YN: // Update_PAUSED_QUITGAME_YN_Keys: 1 back to pause, 2 the menu
                    Draw_Frozen_Game(true);
                    Print_VERYBIG_Shadow1(640, 200, "Quit?", Color.GreenYellow, Color.Black, 1);
                    Draw_Menu_Options(340, "Back", "Quit to Menu");
                    break;
                case GC.GAMESTATE_INIT_LEVEL:
                    Draw_Backdrop();
                    Draw_Weather();
                    Print_VERYBIG_Shadow1(640, 250, "Level " + Level, Color.GreenYellow, Color.Black, 1);
                    // Four worlds of four levels each; StageName_Texts holds their four names.
                    int World = Math.Min(Math.Max((Level - 1) / 4, 0), 3);
                    if (World < GameData.StageName_Texts.Length) Print_BIG_Shadow1(640, 350, GameData.StageName_Texts[World], Color.White, Color.Black, 1);
                    break;
                case GC.GAMESTATE_PLAYING:
                    // Editor mode draws straight to the back buffer, without bloom.
                    if (GameData.EDITOR_MODE == GC.EDITORMODE_IS_FALSE)
                    {
                        // The scene goes into Bloom_Scene; DrawBloom, called by Draw_Game before the
                        // HUD, puts it on the back buffer.
                        if (Bloom_Scene != null)
                        {
                            GraphicsDevice.SetRenderTarget(Bloom_Scene);
                            GraphicsDevice.Clear(Color.Black);
                        }
                        Draw_Game(GLOBAL_GAMETIME);
                    }
                    else
                    {
                        Draw_Editor(GLOBAL_GAMETIME);
                        Print_BIG_Shadow1(640, 660, GameData.Editor_Text_Statement, Color.Yellow, Color.Black, 1);
                    }
                    break;
                case GC.GAMESTATE_PAUSED: // Update_Paused_Keys
                    Draw_Frozen_Game(true);
                    Print_VERYBIG_Shadow1(640, 150, "Paused", Color.GreenYellow, Color.Black, 1);
                    Draw_Menu_Options(280, "Continue", Music, "Controls", "Quit");
                    break;
                case GC.GAMESTATE_NEXTLEVEL:
                    Draw_Backdrop();
                    Draw_Weather();
                    Print_VERYBIG_Shadow1(640, 250, "Next Level", Color.GreenYellow, Color.Black, 1);
                    Print_BIG_Shadow1(640, 350, "Level " + Level, Color.White, Color.Black, 1);
                    break;
                case GC.GAMESTATE_STATSCREEEN:
                    // The stat, lost-life and game-over screens show the dimmed scene without the
                    // HUD; the pause screens pass true and keep it.
                    Draw_Frozen_Game(false);
                    Draw_StatScreen();
                    break;
                case GC.GAMESTATE_LOSTLIFE:
                    Draw_Frozen_Game(false);
                    Print_VERYBIG_Shadow1(640, 250, GameData.Dead_Texts_Current, Color.Red, Color.Black, 1);
                    Print_BIG_Shadow1(640, 350, "Lives " + PlayerData.Lives, Color.White, Color.Black, 1);
                    break;
                case GC.GAMESTATE_ENDGAME:
                    Draw_Frozen_Game(false);
                    Print_VERYBIG_Shadow1(640, 250, "Game Over", Color.Red, Color.Black, 1);
                    Print_BIG_Shadow1(640, 350, "Score " + Return_Padded_Score(), Color.White, Color.Black, 1);
                    break;
                case GC.GAMESTATE_GAMECOMPLETE:
                    Draw_Screen_Image(30);
                    Draw_Weather();
                    Print_VERYBIG_Shadow1(640, 250, "Game Complete", Color.GreenYellow, Color.Black, 1);
                    Print_BIG_Shadow1(640, 350, "Score " + Return_Padded_Score(), Color.White, Color.Black, 1);
                    break;
            }
        }

        private void Draw_Screen_Image(int Slot)
        {
            // Full-screen picture; slots LoadContent leaves null are skipped.
            if (Textures[Slot] == null) return;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            spriteBatch.Draw(Textures[Slot], new Rectangle(0, 0, 1280, 720), Color.White);
            spriteBatch.End();
        }

        private void Draw_Weather()
        {
            // Weather is drawn relative to the current scroll position, even on menu screens.
            Weather.Draw(spriteBatch, Textures, new Vector2(MapData.Map_X_Coord, MapData.Map_Y_Coord), SpriteBlendMode.AlphaBlend);
        }

        private void Draw_Frozen_Game(bool WithHUD)
        {
            // Only state 52 draws into Bloom_Scene, so it still holds the last game scene; it is
            // put through the bloom again rather than re-running Draw_Game, whose block pass
            // spawns portal particles and spike sounds. Then it is dimmed.
            DrawBloom();
            if (WithHUD) Draw_HUD();
            if (Bloom_Pixel == null) return;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            // Black at alpha 150 keeps about 41% of the scene's brightness (1 - 150/255).
            spriteBatch.Draw(Bloom_Pixel, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, 150));
            spriteBatch.End();
        }

        private Color Draw_Flash()
        {
            // Alternates every 8 counts, as the message box arrow does.
            return (GLOBAL_COUNTER1 / 8 % 2 == 0) ? Color.Red : Color.Yellow;
        }

        private void Draw_Menu_Options(int Y, params string[] Options)
        {
            // Options are numbered from 1 as GameData.Menu_Option counts them.
            for (int i = 0; i < Options.Length; i++)
            {
                Color TColor = (GameData.Menu_Option == i + 1) ? Draw_Flash() : Color.White;
                // Centred at x 640, 60 pixels apart; six options starting at 280 end at 580.
                Print_BIG_Shadow1(640, Y + i * 60, Options[i], TColor, Color.Black, 1);
            }
        }

        private void Draw_HighScores()
        {
            Print_VERYBIG_Shadow1(640, 70, "High Scores", Color.GreenYellow, Color.Black, 1);
            HighScoresTable Chart = HighScoreChart;
            for (int i = 0; i < HighScoresTable.MAX_LIST_SIZE; i++)
            {
                // The place the last saved score took flashes.
                Color TColor = (i == Chart.MostRecentlyAddedPlace) ? Draw_Flash() : Color.White;
                // Rows are 52 pixels apart from y 170; the place, name and padded score sit in
                // fixed columns at x 330, 400 and 780.
                int Y = 170 + i * 52;
                Print_BIG_Shadow1(330, Y, (i + 1) + ".", TColor, Color.Black, 0);
                Print_BIG_Shadow1(400, Y, Chart.Name[i], TColor, Color.Black, 0);
                Print_BIG_Shadow1(780, Y, Return_Padded_HighScore(Chart.Score[i]), TColor, Color.Black, 0);
            }
        }

        private void Draw_StatScreen()
        {
            // Six items, the coins then the five gems, 249 counts each: 6 x 249 = 1494, so all
            // are complete by 1496, the count Update_StatScreen_Keys takes as "last item shown"
            // (a press sets it to 1496 at once). 16 counts a tick is about 94 ticks in all.
            int Ticks = GLOBAL_COUNTER1 - StatScreen_LastTick;
            StatScreen_LastTick = GLOBAL_COUNTER1;
            // Advances by ticks that have passed, not by frames drawn: two ticks since the last
            // draw add 32. The total is clamped at 1496.
            if (Ticks > 0 && G_StatScreen_Counter < 1496) G_StatScreen_Counter = Math.Min(1496, G_StatScreen_Counter + Ticks * 16);
            // The item now being counted; counts 249 to 497 give item 1, the first gem.
            G_StatScreen_Item = Math.Min(G_StatScreen_Counter / 249, 5);
            if (G_StatScreen_Counter >= 1496 && !StatScreen_CuePlayed)
            {
                StatScreen_CuePlayed = true;
                SoundBank_Menu.PlayCue("Stat Count complete");
            }

            Print_VERYBIG_Shadow1(640, 80, "Level Complete", Color.GreenYellow, Color.Black, 1);
            if (Textures[2] != null)
            {
                // The same Pickups icons as the HUD: the coin on row 0, gem i on row 3 + i.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                for (int i = 0; i <= G_StatScreen_Item; i++)
                {
                    Rectangle SrcRect = (i == 0) ? new Rectangle(((GLOBAL_COUNTER1 / 5) & 3) * 64, 0, 64, 64)
                        : new Rectangle(((GLOBAL_COUNTER1 / 3) % 12) * 64, (2 + i) * 64, 64, 64);
                    spriteBatch.Draw(Textures[2], new Rectangle(470, 170 + i * 70, 56, 56), SrcRect, Color.White);
                }
                spriteBatch.End();
            }
            for (int i = 0; i <= G_StatScreen_Item; i++)
            {
                int Collected = (i == 0) ? MapData.Counter_Coins_Collected : MapData.Counter_Gems_Collected[i - 1];
                int Total = (i == 0) ? MapData.Counter_Coins_Totals : MapData.Counter_Gems_Totals[i - 1];
                // Item i fills over the counts from i*249 to i*249 + 249; e.g. counter 300, i 1
                // and 20 collected show 20 * 51 / 249 = 4.
                int Shown = Collected * Math.Min(G_StatScreen_Counter - i * 249, 249) / 249;
                // The line still counting is yellow until the whole count is done.
                Color TColor = (i == G_StatScreen_Item && G_StatScreen_Counter < 1496) ? Color.Yellow : Color.White;
                Print_BIG_Shadow1(550, 180 + i * 70, Shown + " / " + Total, TColor, Color.Black, 0);
            }
            Print_BIG_Shadow1(640, 620, "Score " + Return_Padded_Score(), Color.White, Color.Black, 1);
        }
        // Bloom without a custom effect: render targets and SpriteBatch blend states only.
        // Bloom_Scene holds the game scene (Draw_GameStateCheck binds it before Draw_Game, and it
        // keeps the last scene for the frozen screens); A and B are half-size work targets.
        private RenderTarget2D Bloom_Scene, Bloom_TargetA, Bloom_TargetB;
        /// <summary>
        /// A 1x1 white texture, tinted to fill rectangles with a flat colour.
        /// </summary>
        private Texture2D Bloom_Pixel;
        // dest + src, ignoring alpha; and dest - src, which clamps at 0 in a Color target.
        private BlendState Bloom_Add = new BlendState { ColorSourceBlend = Blend.One, ColorDestinationBlend = Blend.One, AlphaSourceBlend = Blend.One, AlphaDestinationBlend = Blend.One };
        private BlendState Bloom_Subtract = new BlendState { ColorBlendFunction = BlendFunction.ReverseSubtract, ColorSourceBlend = Blend.One, ColorDestinationBlend = Blend.One, AlphaSourceBlend = Blend.Zero, AlphaDestinationBlend = Blend.One };

        private void MyBloomINIT()
        {
            // Called from Initialize, and again from Draw_GameStateCheck when the targets are
            // missing or the back buffer size has changed (F12 asks for 1280x768).
            if (GraphicsDevice == null) return;
            // Old targets are disposed before new ones replace them; all three are made together,
            // so one null check covers them.
            if (Bloom_Scene != null) { Bloom_Scene.Dispose(); Bloom_TargetA.Dispose(); Bloom_TargetB.Dispose(); }
            PresentationParameters PP = GraphicsDevice.PresentationParameters;
            // At least 2x2, so the half-size targets are never 0 wide; 1280x720 gives 640x360 work
            // targets.
            int W = Math.Max(PP.BackBufferWidth, 2), H = Math.Max(PP.BackBufferHeight, 2);
            // PreserveContents keeps the scene after other targets are bound, which the frozen
            // screens rely on.
            Bloom_Scene = new RenderTarget2D(GraphicsDevice, W, H, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
            Bloom_TargetA = new RenderTarget2D(GraphicsDevice, W / 2, H / 2, false, SurfaceFormat.Color, DepthFormat.None);
            Bloom_TargetB = new RenderTarget2D(GraphicsDevice, W / 2, H / 2, false, SurfaceFormat.Color, DepthFormat.None);
            if (Bloom_Pixel == null)
            {
                Bloom_Pixel = new Texture2D(GraphicsDevice, 1, 1);
                Bloom_Pixel.SetData(new Color[] { Color.White });
            }
        }

        private void DrawBloom()
        {
            // Leaves the back buffer bound in every case, so what follows (the HUD) is unbloomed.
            if (Bloom_Scene == null) { GraphicsDevice.SetRenderTarget(null); return; }
            Rectangle Half = new Rectangle(0, 0, Bloom_TargetA.Width, Bloom_TargetA.Height);
            Rectangle Full = new Rectangle(0, 0, Bloom_Scene.Width, Bloom_Scene.Height);
            // Capped below 1 so the rescale 1 / (1 - t) stays finite, at most 20.
            float Threshold = MathHelper.Clamp(settings.BloomThreshold, 0f, 0.95f);

            // Bright pass: the scene at half size minus the threshold (clamped at 0) into B, then
            // scaled by 1 / (1 - t) into A, so what is kept spans 0..1 again.
            GraphicsDevice.SetRenderTarget(Bloom_TargetB);
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.LinearClamp);
            spriteBatch.Draw(Bloom_Scene, Half, Color.White);
            spriteBatch.End();
            spriteBatch.Begin(SpriteSortMode.Deferred, Bloom_Subtract, SamplerState.LinearClamp);
            spriteBatch.Draw(Bloom_Pixel, Half, new Color(Threshold, Threshold, Threshold, 1f));
            spriteBatch.End();
            GraphicsDevice.SetRenderTarget(Bloom_TargetA);
            GraphicsDevice.Clear(Color.Black);
            // e.g. t 0.25: a pixel of 0.8 becomes 0.55, then 0.55 x 1.333 = 0.73; anything at or
            // below 0.25 stays black.
            Bloom_Add_Scaled(Bloom_TargetB, Half, 1f / (1f - Threshold));

            // Separable Gaussian blur, A -> B across then B -> A down.
            RenderTarget2D Shown = Bloom_TargetA;
            // showBuffer picks a stage to display; each later stage also runs every earlier pass.
            if (showBuffer >= IntermediateBuffer.BlurredHorizontally) { Bloom_Blur(Bloom_TargetA, Bloom_TargetB, new Vector2(1, 0)); Shown = Bloom_TargetB; }
            if (showBuffer >= IntermediateBuffer.BlurredBothWays) { Bloom_Blur(Bloom_TargetB, Bloom_TargetA, new Vector2(0, 1)); Shown = Bloom_TargetA; }

            GraphicsDevice.SetRenderTarget(null);
            GraphicsDevice.Clear(Color.Black);
            // Any stage short of the final result is shown alone, at full size, instead of being
            // combined with the scene.
            if (showBuffer != IntermediateBuffer.FinalResult)
            {
                Bloom_Add_Scaled(Shown, Full, 1f);
                return;
            }
            // base x BaseIntensity + bloom x BloomIntensity (the saturations of preset 5 are 1).
            Bloom_Add_Scaled(Bloom_Scene, Full, settings.BaseIntensity);
            Bloom_Add_Scaled(Bloom_TargetA, Full, settings.BloomIntensity);
        }

        private void Bloom_Blur(RenderTarget2D From, RenderTarget2D To, Vector2 Step)
        {
            // 15 taps: the centre and 7 pairs at 1.5, 3.5 .. 13.5 texels, each pair landing
            // between two texels so linear sampling averages them. Weights are a Gaussian with
            // sigma BlurAmount, normalised to 1, added one copy at a time.
            float Sigma = Math.Max(settings.BlurAmount, 0.1f);
            float[] Weight = new float[8];
            float Total = 0;
            for (int i = 0; i < 8; i++)
            {
                // e.g. sigma 1 gives weights 1, 0.61, 0.14, 0.011 and so on; the total is about
                // 2.51, so the centre copy gets about 0.40.
                Weight[i] = (float)Math.Exp(-(i * i) / (2 * Sigma * Sigma));
                Total += (i == 0) ? Weight[i] : 2 * Weight[i];
            }
            // Each copy reaches 16 texels past the edges (the clamp sampler repeats the edge
            // texels there), so shifted copies leave no dark border.
            Rectangle Src = new Rectangle(-16, -16, From.Width + 32, From.Height + 32);
            Vector2 Corner = new Vector2(-16, -16);
            GraphicsDevice.SetRenderTarget(To);
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteSortMode.Deferred, Bloom_Add, SamplerState.LinearClamp);
            // Additive, with weights that sum to 1, so a flat area keeps its brightness.
            spriteBatch.Draw(From, Corner, Src, Color.White * (Weight[0] / Total));
            for (int i = 1; i < 8; i++)
            {
                // The offset is i*2 - 0.5 texels along Step: 1.5, 3.5 and so on up to 13.5.
                Vector2 Offset = Step * (i * 2 - 0.5f);
                spriteBatch.Draw(From, Corner + Offset, Src, Color.White * (Weight[i] / Total));
                spriteBatch.Draw(From, Corner - Offset, Src, Color.White * (Weight[i] / Total));
            }
            spriteBatch.End();
        }

        private void Bloom_Add_Scaled(Texture2D Tex, Rectangle Dest, float Amount)
        {
            // Adds Tex x Amount to the bound target; a tint cannot pass 1, so an Amount over 1 is
            // added in whole copies plus the remainder.
            spriteBatch.Begin(SpriteSortMode.Deferred, Bloom_Add, SamplerState.LinearClamp);
            // e.g. Amount 2.5 draws copies at 1, 1 and 0.5; 1.001 draws one copy, as a remainder
            // of 0.001 is under the 0.002 cutoff; 0 draws none.
            for (float Left = Amount; Left > 0.002f; Left -= 1f) spriteBatch.Draw(Tex, Dest, Color.White * Math.Min(Left, 1f));
            spriteBatch.End();
        }
    }
}
