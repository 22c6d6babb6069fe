/*
 * Drives the level editor each frame and draws the game, editor and message-box views.
 * Update_Editor rotates the previous and current keyboard and mouse states, handles shortcuts for
 * saving, loading, clearing, running the level and choosing the object type, then hands off by
 * EDITOR_MODE to Update_Editor_Level or Update_Editor_Groups. Those write into MapData.Item, whose
 * cells pack front block, back block, collectable and peep into separate bytes, and into
 * MapData.GroupData. Characters.Data[0] is reused as the cursor preview: the update code sets its
 * image, type and position, and Draw_Editor_Level reads them back. Draw calls Draw_GameStateCheck
 * and then overlays the message box.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;

namespace AoS
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        private void Update_Editor_Level()
        {// Allow the editor to move about and allow key presses to edit the current level map
            // Snaps the scroll position to a whole 64-pixel cell before scrolling, so scroll steps
            // stay cell-aligned; integer division truncates toward zero, so 130 becomes 128 but
            // -70 becomes -64.
            MapData.Map_X_Coord /= 64;
            MapData.Map_X_Coord *= 64;
            MapData.Map_Y_Coord /= 64;
            MapData.Map_Y_Coord *= 64;

            float ScrollSpeed = 64f;

            // A held key, or the mouse within 8 pixels of an edge of the 1280x720 screen, moves
            // the view one full cell per frame; opposite directions can both apply and cancel out.
            if (Keys_Current.IsKeyDown(Keys.D) || Mouse_Current.X > 1272) MapData.Map_X_Coord += (int)ScrollSpeed;
            if (Keys_Current.IsKeyDown(Keys.A) || Mouse_Current.X < 8) MapData.Map_X_Coord -= (int)ScrollSpeed;
            if (Keys_Current.IsKeyDown(Keys.W) || Mouse_Current.Y < 8) MapData.Map_Y_Coord -= (int)ScrollSpeed;
            if (Keys_Current.IsKeyDown(Keys.S) || Mouse_Current.Y > 712) MapData.Map_Y_Coord += (int)ScrollSpeed;

            // The current selected object follows the mouse
            Characters.Data[0].Image = GameData.Editor_Current_Block;
            Characters.Data[0].Type = 1;
            // Puts the preview at the horizontal centre and bottom edge of the screen cell under
            // the mouse: mouse (100,100) gives (64+32, 64+64) = (96,128); Draw_Editor_Level later
            // subtracts 32 and 64 to get the cell's top-left.
            Characters.Data[0].Coords = new Vector2(Mouse_Current.X / 64 * 64 + 32, Mouse_Current.Y / 64 * 64 + 64);

            // Types 10 and 20 keep the defaults set above; collectables (30) show image 1 with
            // type 2, and peeps (40) show image 1 with type 200 plus the selected baddie number.
            if (GameData.Editor_ObjectType == 10)
            {
                Characters.Data[0].Image = GameData.Editor_Current_Block;
                Characters.Data[0].Type = 1;
            }
            if (GameData.Editor_ObjectType == 20)
            {
                Characters.Data[0].Image = GameData.Editor_Current_Block;
                Characters.Data[0].Type = 1;
            }
            if (GameData.Editor_ObjectType == 30)
            {
                Characters.Data[0].Image = 1;
                Characters.Data[0].Type = 2;
            }
            if (GameData.Editor_ObjectType == 40)
            {
                // Only for peeps is the map scroll added, turning the screen-cell position into a
                // map position.
                Characters.Data[0].Coords += new Vector2(MapData.Map_X_Coord, MapData.Map_Y_Coord);
                Characters.Data[0].Image = 1;
                Characters.Data[0].Type = 200 + GameData.Editor_Current_Baddie;
            }

            // Mouse plus scroll gives the map pixel under the cursor, and dividing by 64 gives its
            // cell: scroll 640 with mouse X 100 gives cell 740/64 = 11. Block_Limit is applied to
            // both values before they index Item.
            int BlockX = (MapData.Map_X_Coord + Mouse_Current.X) / 64;
            int BlockY = (MapData.Map_Y_Coord + Mouse_Current.Y) / 64;
            BlockX = MapData.Block_Limit(BlockX);
            BlockY = MapData.Block_Limit(BlockY);

            // Pixel position of the cell's top-left, which the SetBlock_ calls below take as the
            // cell key.
            Vector2 BlockCoords = new Vector2(BlockX * 64, BlockY * 64);

            // Place the selected object
            if (Mouse_Current.LeftButton == ButtonState.Pressed)
            {
                if (GameData.Editor_ObjectType == 10)
                {
                    // Each Item cell packs four byte layers: bits 0-7 front block, 8-15 back
                    // block, 16-23 collectable, 24-31 peep. Subtracting the masked old byte and
                    // adding the new one replaces one layer without touching the others; 773 (back
                    // 3, front 5) with block 9 becomes 773 - 5 + 9 = 777.
                    long Front = MapData.Item[BlockX, BlockY] & 255L;
                    MapData.Item[BlockX, BlockY] = MapData.Item[BlockX, BlockY] - Front + GameData.Editor_Current_Block;
                    // Front blocks also store the current switch flag and XY slot 0 against this
                    // cell.
                    MapData.SetBlock_Sw(BlockCoords, GameData.Editor_Flag_SW);
                    MapData.SetBlock_SxSy(BlockCoords, GameData.Editor_XY_Variable[0]);
                }
                if (GameData.Editor_ObjectType == 20)
                {
                    // 65280 is 255 shifted left by 8, so only the back byte is replaced; back
                    // blocks store no switch or XY data.
                    long Back = MapData.Item[BlockX, BlockY] & 65280L;
                    MapData.Item[BlockX, BlockY] = MapData.Item[BlockX, BlockY] - Back + (GameData.Editor_Current_Block << 8);
                }
                if (GameData.Editor_ObjectType == 30)
                {
                    // 16711680 masks bits 16-23; the collectable number is the selected block
                    // value, kept within 0..255 by the wheel clamp in Update_Editor.
                    long Collect = MapData.Item[BlockX, BlockY] & 16711680L;
                    MapData.Item[BlockX, BlockY] = MapData.Item[BlockX, BlockY] - Collect + (GameData.Editor_Current_Block << 16);
                    MapData.SetBlock_SxSy(BlockCoords, GameData.Editor_XY_Variable[0]);
                }
                if (GameData.Editor_ObjectType == 40)
                {
                    // 4278190080 masks bits 24-31. The baddie is clamped to 0..100 in
                    // Update_Editor, so the int shift stays positive: 100 << 24 is 1,677,721,600,
                    // below 2^31. Peeps take their XY value from slot 1 rather than slot 0.
                    long Peeps = MapData.Item[BlockX, BlockY] & 4278190080L;
                    MapData.Item[BlockX, BlockY] = MapData.Item[BlockX, BlockY] - Peeps + (GameData.Editor_Current_Baddie << 24);
                    MapData.SetBlock_SxSy(BlockCoords, GameData.Editor_XY_Variable[1]);
                    MapData.SetBlock_Sw(BlockCoords, GameData.Editor_Flag_SW);

                    // Within the 31..49 range, only baddies 40, 41 and 42 change anything: while
                    // the button is held, their preview image becomes the current texture set
                    // number.
                    if (GameData.Editor_Current_Baddie >= 31 && GameData.Editor_Current_Baddie <= 49)
                    {
                        if (GameData.Editor_Current_Baddie == 40) Characters.Data[0].Image = GameData.Game_Texture_Set;
                        if (GameData.Editor_Current_Baddie == 41) Characters.Data[0].Image = GameData.Game_Texture_Set;
                        if (GameData.Editor_Current_Baddie == 42) Characters.Data[0].Image = GameData.Game_Texture_Set;
                    }
                }
            }

            // Remove whatever is under the mouse
            if (Mouse_Current.RightButton == ButtonState.Pressed)
            {
                // Clears all four layers of the cell at once, whatever object type is selected; in
                // peeps mode the peep data is reset as well.
                MapData.Item[BlockX, BlockY] = 0;
                if (GameData.Editor_ObjectType == 40)
                {
                    PeepsData.Reset();
                }
            }

            // A zero image, for example block 0 picked with key 1, hides the preview.
            if (Characters.Data[0].Image == 0)
            {
                Characters.Data[0].IsActive = false;
            }
            else
            {
                Characters.Data[0].IsActive = true;
            }
        }
        private void Update_Editor_Blocks()
        {
        }
        private void Update_Editor_Groups()
        {// Allow the editor to draw groups
            if (Mouse_Current.LeftButton == ButtonState.Pressed)
            {
                // The group grid is 8x8 cells of 64 pixels with its top-left at screen (200,200);
                // mouse (330,270) gives column 2, row 1, slot 1*8+2 = 10 of the current group. The
                // >= 200 checks are needed because division truncates toward zero: X 150 gives
                // (150-200)/64 = 0, which would otherwise land in column 0.
                int GroupX = (Mouse_Current.X - 200) / 64;
                if (Mouse_Current.X >= 200 && GroupX < 8)
                {
                    int GroupY = (Mouse_Current.Y - 200) / 64;
                    if (Mouse_Current.Y >= 200 && GroupY < 8)
                    {
                        int Block = GameData.Editor_Current_Block;
                        MapData.GroupData[GameData.Editor_Current_Group, GroupY * 8 + GroupX] = Block;
                    }
                }
            }
        }
        /// <summary>
        /// Per-frame editor update. Characters are reset and slot 0 is switched back on each frame
        /// for the cursor preview that Update_Editor_Level rebuilds.
        /// </summary>
        private void Update_Editor(GameTime gameTime)
        {
            Characters.Reset();
            Characters.Data[0].IsActive = true;
            Update_Game_Characters();

            // The previous state must be saved before polling: the tests below that need the key
            // down now and up before fire once per press, while plain IsKeyDown tests repeat every
            // frame the key is held.
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            Mouse_Previous = Mouse_Current;
            Mouse_Current = Mouse.GetState();

            if (Keys_Current.IsKeyDown(Keys.End))
            {
                Exit();
            }

            // While T is held, row 25 of BlockData gets 63 down to 0, index i receiving 63 - i; T
            // also triggers the start-coordinate write further down.
            if (Keys_Current.IsKeyDown(Keys.T))
            {
                for (int i = 0; i < 64; i++)
                {
                    MapData.BlockData[25, i] = 63 - i;
                }
            }

            // Switch value
            if (Keys_Current.IsKeyDown(Keys.PageDown) && Keys_Previous.IsKeyUp(Keys.PageDown))
            {
                // The switch flag stays within 0..32, and the L key also uses it as the level
                // number.
                if (GameData.Editor_Flag_SW > 0) GameData.Editor_Flag_SW--;
            }
            if (Keys_Current.IsKeyDown(Keys.PageUp) && Keys_Previous.IsKeyUp(Keys.PageUp))
            {
                if (GameData.Editor_Flag_SW < 32) GameData.Editor_Flag_SW++;
            }

            // XY variables
            if (Keys_Current.IsKeyDown(Keys.NumPad4) && Keys_Previous.IsKeyUp(Keys.NumPad4))
            {
                // NumPad 4, 6, 8 and 2 nudge the selected XY slot by one and NumPad 5 zeroes it;
                // NumPad 1 and 3 move the selection within slots 0..3.
                GameData.Editor_XY_Variable[GameData.Editor_XY_CurrentSelected].X -= 1;
            }
            if (Keys_Current.IsKeyDown(Keys.NumPad6) && Keys_Previous.IsKeyUp(Keys.NumPad6))
            {
                GameData.Editor_XY_Variable[GameData.Editor_XY_CurrentSelected].X += 1;
            }
            if (Keys_Current.IsKeyDown(Keys.NumPad8) && Keys_Previous.IsKeyUp(Keys.NumPad8))
            {
                GameData.Editor_XY_Variable[GameData.Editor_XY_CurrentSelected].Y -= 1;
            }
            if (Keys_Current.IsKeyDown(Keys.NumPad2) && Keys_Previous.IsKeyUp(Keys.NumPad2))
            {
                GameData.Editor_XY_Variable[GameData.Editor_XY_CurrentSelected].Y += 1;
            }
            if (Keys_Current.IsKeyDown(Keys.NumPad5) && Keys_Previous.IsKeyUp(Keys.NumPad5))
            {
                GameData.Editor_XY_Variable[GameData.Editor_XY_CurrentSelected] = new Vector2(0, 0);
            }
            if (Keys_Current.IsKeyDown(Keys.NumPad7) && Keys_Previous.IsKeyUp(Keys.NumPad7))
            {
                // NumPad7 always writes slot 0, whichever slot is selected, using the cell under
                // the mouse computed the same way as in Update_Editor_Level.
                int BlockX = (MapData.Map_X_Coord + Mouse_Current.X) / 64;
                int BlockY = (MapData.Map_Y_Coord + Mouse_Current.Y) / 64;
                BlockX = MapData.Block_Limit(BlockX);
                BlockY = MapData.Block_Limit(BlockY);
                GameData.Editor_XY_Variable[0] = new Vector2(BlockX, BlockY);
                GameData.Editor_Text_Statement = "SET EDITOR VARIABLE XY";
            }

            if (Keys_Current.IsKeyDown(Keys.L) && Keys_Previous.IsKeyUp(Keys.L))
            {
                // A fresh L press sets the level number used in the save and load filenames;
                // holding L also sets EDITOR_MODE to 10 in the else branch below.
                PlayerData.Level = GameData.Editor_Flag_SW;
                GameData.Editor_Text_Statement = "SET WORKING LEVEL TO LEVEL" + PlayerData.Level;
            }

            if (Keys_Current.IsKeyDown(Keys.NumPad1) && Keys_Previous.IsKeyUp(Keys.NumPad1))
            {
                if (GameData.Editor_XY_CurrentSelected > 0) GameData.Editor_XY_CurrentSelected--;
            }
            if (Keys_Current.IsKeyDown(Keys.NumPad3) && Keys_Previous.IsKeyUp(Keys.NumPad3))
            {
                if (GameData.Editor_XY_CurrentSelected < 3) GameData.Editor_XY_CurrentSelected++;
            }

            // The else-if chain sets priority: Shift+C, then Shift+F2, Shift+F1, then F7. When any
            // of these matches, the mode, selection and map, player and character updates below
            // are skipped for that frame. The clear repeats every frame both keys are held.
            if (Keys_Current.IsKeyDown(Keys.C) && Keys_Current.IsKeyDown(Keys.LeftShift))
            {
                GameData.Editor_Text_Statement = "CLEARED ALL DATA";
                MapData.Clear_LevelData(0);
            }
            else if (Keys_Current.IsKeyDown(Keys.F2) && Keys_Current.IsKeyDown(Keys.LeftShift))
            {
                GameData.Editor_Text_Statement = "LEVEL SAVED";
                // Level_N and BlockData_N are written separately; the message ends as LEVEL NOT
                // SAVED if either call returns false, even when the other succeeded.
                if (!MapData.Save_LevelData("Level_" + PlayerData.Level)) GameData.Editor_Text_Statement = "LEVEL NOT SAVED";
                if (!MapData.Save_BlockData("BlockData_" + PlayerData.Level)) GameData.Editor_Text_Statement = "LEVEL NOT SAVED";
            }
            else if (Keys_Current.IsKeyDown(Keys.F1) && Keys_Current.IsKeyDown(Keys.LeftShift))
            {
                GameData.Editor_Text_Statement = "LEVEL LOADED";
                if (!MapData.Load_LevelData("Level_" + PlayerData.Level)) GameData.Editor_Text_Statement = "LEVEL NOT LOADED";
                if (!MapData.Load_BlockData("BlockData_" + PlayerData.Level)) GameData.Editor_Text_Statement = "LEVEL NOT LOADED";
            }
            else if (Keys_Current.IsKeyDown(Keys.F7))
            {
                GameData.Editor_Text_Statement = "GAME RAN";
                // F7 leaves the editor: game state 52, editor mode 0, characters reset and a
                // single type-2 character added at the player's coordinates.
                GameData.GameState_Current = 52;
                GameData.EDITOR_MODE = 0;
                Characters.Reset();
                Characters.Add(2, 0, PlayerData.Coords, new Vector2(0, 0), new Vector2(0, 0), 1f, 0, -1);
            }
            else
            {
                // Object type
                if (Keys_Current.IsKeyDown(Keys.F3))
                {
                    // F3 to F6 choose which layer a left click writes: 10 front, 20 back, 30
                    // collectable, 40 peep; F6 also resets the baddie number to 0.
                    GameData.Editor_Text_Statement = "BLOCKS Fo";
                    GameData.Editor_ObjectType = 10;
                }
                if (Keys_Current.IsKeyDown(Keys.F4))
                {
                    GameData.Editor_Text_Statement = "BLOCKS Ba";
                    GameData.Editor_ObjectType = 20;
                }
                if (Keys_Current.IsKeyDown(Keys.F5))
                {
                    GameData.Editor_Text_Statement = "COLLECTABLES Co";
                    GameData.Editor_ObjectType = 30;
                }
                if (Keys_Current.IsKeyDown(Keys.F6))
                {
                    GameData.Editor_Text_Statement = "Peeps Pe";
                    GameData.Editor_ObjectType = 40;
                    GameData.Editor_Current_Baddie = 0;
                }

                // Editor mode
                if (Keys_Current.IsKeyDown(Keys.L)) GameData.EDITOR_MODE = 10;
                if (Keys_Current.IsKeyDown(Keys.B)) GameData.EDITOR_MODE = 20;
                if (Keys_Current.IsKeyDown(Keys.G)) GameData.EDITOR_MODE = 30;

                if (Keys_Current.IsKeyDown(Keys.O))
                {
                    // O and T both store XY slot 0 through SetBlock_SxSy at position (0,0), the
                    // top-left cell; only the message differs.
                    MapData.SetBlock_SxSy(new Vector2(0, 0), GameData.Editor_XY_Variable[0]);
                    GameData.Editor_Text_Statement = "PLAYER START COORDS " + GameData.Editor_XY_Variable[0];
                }
                if (Keys_Current.IsKeyDown(Keys.T))
                {
                    MapData.SetBlock_SxSy(new Vector2(0, 0), GameData.Editor_XY_Variable[0]);
                    GameData.Editor_Text_Statement = "Set START COORDS " + GameData.Editor_XY_Variable[0];
                }

                // Quick block selection
                if (Keys_Current.IsKeyDown(Keys.D1)) GameData.Editor_Current_Block = 0;
                // Number keys 1 to 5 jump the block selection to 0, 50, 100, 150 or 200.
                if (Keys_Current.IsKeyDown(Keys.D2)) GameData.Editor_Current_Block = 50;
                if (Keys_Current.IsKeyDown(Keys.D3)) GameData.Editor_Current_Block = 100;
                if (Keys_Current.IsKeyDown(Keys.D4)) GameData.Editor_Current_Block = 150;
                if (Keys_Current.IsKeyDown(Keys.D5)) GameData.Editor_Current_Block = 200;

                // Scroll wheel selects the block or peep
                int WheelMove = (Mouse_Current.ScrollWheelValue - Mouse_Previous.ScrollWheelValue) / 60;
                // The wheel delta is divided by 60 with truncation: a delta of 120 moves the
                // selection by 2, deltas under 60 do nothing, and rolling up (a positive delta)
                // lowers the number. Peeps clamp to 0..100 and blocks to 0..255, so a block number
                // fits one byte of an Item cell.
                if (GameData.Editor_ObjectType == 40)
                {
                    GameData.Editor_Current_Baddie -= WheelMove;
                    if (GameData.Editor_Current_Baddie < 0) GameData.Editor_Current_Baddie = 0;
                    if (GameData.Editor_Current_Baddie > 100) GameData.Editor_Current_Baddie = 100;
                }
                else
                {
                    GameData.Editor_Current_Block -= WheelMove;
                    if (GameData.Editor_Current_Block < 0) GameData.Editor_Current_Block = 0;
                    if (GameData.Editor_Current_Block > 255) GameData.Editor_Current_Block = 255;
                }

                // Mode 10 edits the map and mode 30 edits groups; the map, player and character
                // updates run after the mode handler.
                if (GameData.EDITOR_MODE == 10) Update_Editor_Level();
                if (GameData.EDITOR_MODE == 20) Update_Editor_Blocks();
                if (GameData.EDITOR_MODE == 30) Update_Editor_Groups();

                MapData.Update();
                PlayerData.Update();
                Characters.Update(1);
            }
        }

        /// <summary>
        /// The message box is drawn after the game-state drawing so its overlay and text land on
        /// top.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            Draw_GameStateCheck();
            Draw_MessageBox();
            base.Draw(gameTime);
        }


        /// <summary>
        /// Only while a message is active: greys the whole 1280x720 screen by stretching a 10x10
        /// region of texture 0 tinted at alpha 200, then prints the message 35 pixels above
        /// Screen_Y, the two choices 100 pixels to either side and 35 below, and a bobbing subtext
        /// 180 below.
        /// </summary>
        private void Draw_MessageBox()
        {
            Rectangle SourceRectangle = new Rectangle(); Rectangle DestinationRectangle = new Rectangle();
            if (MessageMode.MessageActive == false) return;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // Draw a backing rect
            SourceRectangle = new Rectangle(10, 10, 10, 10);
            DestinationRectangle = new Rectangle(0, 0, 1280, 720);
            Color BackGroundColor = new Color(135, 135, 135, 200);
            spriteBatch.Draw(Textures[0], DestinationRectangle, SourceRectangle, BackGroundColor);

            spriteBatch.End();

            Print_VERYBIG_Shadow1(MessageMode.Screen_X, MessageMode.Screen_Y - 35, MessageMode.MessageText, Color.Red, Color.White, 1);

            // Draw the Arrow
            Color ArrowColor = Color.Red;
            // Flashes every 8 counter ticks: counts 0-7 give white, 8-15 red, 16-23 white again.
            if ((GLOBAL_COUNTER1 / 8 % 2) == 0) ArrowColor = Color.White;

            Color TrueColor = ArrowColor;
            Color FalseColor = ArrowColor;

            // The left choice uses FalseColor and the right uses TrueColor, so CurrentChoice
            // decides which of the two is drawn black while the other flashes.
            if (MessageMode.CurrentChoice == true)
            {
                TrueColor = Color.Black;
            }
            else
            {
                FalseColor = Color.Black;
            }

            // Draw the true and false choices
            Print_VERYBIG_Shadow1(MessageMode.Screen_X - 100, MessageMode.Screen_Y + 35, MessageMode.MessageTrueText, FalseColor, Color.DarkGray, 0);
            Print_VERYBIG_Shadow1(MessageMode.Screen_X + 100, MessageMode.Screen_Y + 35, MessageMode.MessageFalseText, TrueColor, Color.DarkGray, 0);

            // Sine of counter*4 degrees scaled by 30 moves the subtext between -30 and +30 pixels,
            // with a period of 90 counts; counter 22 gives sin(88°)*30, about 29.
            int ScaleMoveBy = (int)(Math.Sin(MathHelper.ToRadians(GLOBAL_COUNTER1 * 4)) * 30);
            Print_VERYBIG_Shadow2(MessageMode.Screen_X, MessageMode.Screen_Y + 180 + ScaleMoveBy, MessageMode.MessageSubText, Color.BlueViolet, Color.WhiteSmoke, 2);
        }

        /// <summary>
        /// Texture sets 10 to 13 each get the gradient and then parallax layers; set 10 stacks four
        /// layers with scales 25, 16, 11 and 9, and a larger scale scrolls more slowly. Any other
        /// set draws nothing.
        /// </summary>
        private void Draw_Backdrop()
        {
            if (GameData.Game_Texture_Set - 10 == 0)
            {
                Draw_Grad();
                Draw_Background(0, new Color(255, 255, 255, 230), 25);
                Draw_Background(0, new Color(255, 255, 255, 250), 16);
                Draw_Background(0, new Color(255, 255, 255, 250), 11);
                Draw_Background(0, new Color(255, 255, 255, 250), 9);
            }
            if (GameData.Game_Texture_Set - 10 == 1)
            {
                Draw_Grad();
                Draw_Background(0, new Color(255, 255, 255, 200), 15);
            }
            if (GameData.Game_Texture_Set - 10 == 2)
            {
                Draw_Grad();
                Draw_Background(0, new Color(255, 255, 255, 170), 15);
            }
            if (GameData.Game_Texture_Set - 10 == 3)
            {
                Draw_Grad();
                Draw_Background(0, new Color(255, 255, 255, 170), 15);
            }
        }
        /// <summary>
        /// The draw order sets the layering: backdrop, weather, blocks, characters and particles,
        /// all offset by the map scroll; bloom preset 5 runs next and the HUD is drawn last.
        /// </summary>
        private void Draw_Game(GameTime gameTime)
        {
            Draw_Backdrop();
            Weather.Draw(spriteBatch, Textures, new Vector2(MapData.Map_X_Coord, MapData.Map_Y_Coord), SpriteBlendMode.AlphaBlend);
            Draw_Blocks();
            Characters.Draw(spriteBatch, Textures, new Vector2(MapData.Map_X_Coord, MapData.Map_Y_Coord), SpriteBlendMode.AlphaBlend);
            Particle.Draw(spriteBatch, Textures, new Vector2(MapData.Map_X_Coord, MapData.Map_Y_Coord), SpriteBlendMode.AlphaBlend);

            settings = Game1.BloomSettings.PresetSettings[5];
            DrawBloom();

            // HUD
            Draw_HUD();
        }


        private void Draw_LensFlare()
        {
        }
        /// <summary>
        /// Draws a 128x128 region of texture 48 centred on ScrXY at alpha 170, in its own sprite
        /// batch.
        /// </summary>
        private void Draw_A_LensFlare(int ImageNumber, Vector2 ScrXY)
        {

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            Rectangle SourceRectangle = new Rectangle(0, 0, 128, 128);
            Rectangle DestinationRectangle = new Rectangle((int)ScrXY.X - 64, (int)ScrXY.Y - 64, 128, 128);
            spriteBatch.Draw(Textures[48], DestinationRectangle, SourceRectangle, new Color(255, 255, 255, 170));

            spriteBatch.End();
        }
        /// <summary>
        /// Uses texture 20 + (set - 10) + layer*5 and wraps it horizontally in two pieces. At scale
        /// 16 and scroll 0 the offset is (1280/16*1237)/16 % 1280 = 98960/16 % 1280 = 6185 % 1280 =
        /// 1065. Columns 1065..1279 are drawn at x 0 (215 wide) and columns 0..1064 at x 215,
        /// joining at the wrap.
        /// </summary>
        private void Draw_Background(int TextureLayer, Color Col, int Scale)
        {
            int Image = 20 + (GameData.Game_Texture_Set - 10) + (TextureLayer * 5);

            Rectangle SourceRectangle = new Rectangle();
            Rectangle DestinationRectangle = new Rectangle();

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            int textureWidth = 1280;
            int startX = (MapData.Map_X_Coord + (1280 / Scale * 1237)) / Scale % textureWidth;

            // The vertical placement depends on scale: scale 16 gives 2000/19 - 500 = -395, so the
            // layer starts above the top of the screen and SrcY = 720 + 395 = 1115 rows are drawn;
            // each texture layer moves it down 350.
            int YDest = (((2000 / (Scale + 3)) - 500) + (TextureLayer * 350) / 1);
            int SrcY = 720 - YDest;

            SourceRectangle = new Rectangle(startX, 0, textureWidth - startX, SrcY);
            DestinationRectangle = new Rectangle(0, YDest, textureWidth - startX, SrcY);
            spriteBatch.Draw(Textures[Image], DestinationRectangle, SourceRectangle, Col);

            SourceRectangle = new Rectangle(0, 0, startX, SrcY);
            DestinationRectangle = new Rectangle(textureWidth - startX, YDest, startX, SrcY);
            spriteBatch.Draw(Textures[Image], DestinationRectangle, SourceRectangle, Col);

            spriteBatch.End();
        }
        /// <summary>
        /// Fills the screen with 56 strips 13 pixels tall (starting at rows 0 to 715), each
        /// stretched from one texel in column 1 of gradient texture 15 + (set - 10). The texture
        /// row is scroll Y / 26 plus the strip index, clamped to 0..512, so scroll Y 1300 gives
        /// rows 50 to 105. Blend mode None draws opaquely over whatever is already there.
        /// </summary>
        private void Draw_Grad()
        {
            int scaleX = 13;
            int MapOffsetY = MapData.Map_Y_Coord / 2 / scaleX;
            if (MapOffsetY < 0) MapOffsetY = 0;

            int gradY = 0;

            Rectangle SourceRectangle = new Rectangle();
            Rectangle DestinationRectangle = new Rectangle();

            // Draw Grad to screen
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            for (int gradX = 0; gradX < 720; gradX += scaleX)
            {
                gradY = MapOffsetY + gradX / scaleX;
                if (gradY < 0) gradY = 0;
                if (gradY > 512) gradY = 512;

                SourceRectangle = new Rectangle(1, gradY, 1, 1);
                DestinationRectangle = new Rectangle(0, gradX, 1280, scaleX);
                spriteBatch.Draw(Textures[15 + (GameData.Game_Texture_Set - 10)], DestinationRectangle, SourceRectangle, Color.White);
            }

            spriteBatch.End();
        }

        private void Draw_Editor_ZoomedOut()
        {
            // Blocks
            Draw_Small_Blocks();
        }
        /// <summary>
        /// Draws the backdrop and blocks, then the characters with the preview hidden except in
        /// peeps mode, so only peeps appear as a sprite. Blocks and collectables are previewed
        /// through Draw_A_Block, where only the selected layer is non-zero.
        /// </summary>
        private void Draw_Editor_Level()
        {
            Draw_Backdrop();

            Draw_Blocks();

            // The current selected object
            if (GameData.Editor_ObjectType != 40) // Peeps are done later
            {
                Characters.Data[0].IsActive = false;
            }
            Characters.Draw(spriteBatch, Textures, new Vector2(MapData.Map_X_Coord, MapData.Map_Y_Coord), SpriteBlendMode.AlphaBlend);

            // Draw the mouse editing boxes
            int Front = 0;
            int Back = 0;
            int Collect = 0;
            int Peeps = 0;

            if (GameData.Editor_ObjectType == 10)
            {
                Front = Characters.Data[0].Image;
            }

            if (GameData.Editor_ObjectType == 20) Back = Characters.Data[0].Image;

            if (GameData.Editor_ObjectType == 30)
            {
                Collect = Characters.Data[0].Image;
                // Collectables preview the selected block number directly.
                Collect = GameData.Editor_Current_Block;
            }

            if (GameData.Editor_ObjectType == 40)
            {
                Peeps = Characters.Data[0].Image;
            }


            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // Coords hold the cell's centre x and bottom edge; subtracting 32 and 64 gives the
            // top-left where the block is drawn.
            Draw_A_Block((int)Characters.Data[0].Coords.X - 32, (int)Characters.Data[0].Coords.Y - 64, -1, -1, Front, Back, Collect);

            spriteBatch.End();

            // A "[]" marker is drawn at the mouse, with the selected block number 45 pixels below
            // it.
            Print_BIG(Mouse_Current.X, Mouse_Current.Y, "[]", Color.WhiteSmoke, 0);
            Print_BIG(Mouse_Current.X, Mouse_Current.Y + 45, GameData.Editor_Current_Block + "", Color.WhiteSmoke, 0);
        }
        /// <summary>
        /// Group mode reuses the zoomed-out small-block view.
        /// </summary>
        private void Draw_Editor_Group()
        {
            Draw_Editor_ZoomedOut();
        }
    }
}
