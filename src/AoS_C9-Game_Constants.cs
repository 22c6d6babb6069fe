/*
 * Defines the game's shared constants in GC and its shared mutable state in GD. GC holds screen
 * size, pool and asset limits, game-state ids and editor-mode ids. GD holds the current game
 * state, menu and editor selections, the input delay, and the message tables its constructor
 * fills. Several GD fields start from GC values, such as GameState_Current from GAMESTATE_INIT and
 * WaitBeforeNextScreen from WaitBeforeNextScreenMAX.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace AoS
{
    /// <summary>
    /// Inside namespace AoS this class hides System.GC, because types in the enclosing namespace
    /// are found before those imported by using directives. Code here has to write System.GC to
    /// reach the runtime's garbage collector.
    /// </summary>
    class GC  // All my GLOBAL constants
    {
        public const int STARTING_LEVEL = 1;       // 01-27-13  2  bump down because of the "Train of Cars" Bug.
        public const int MAX_LEVELS = 16;          // 12-20-12  2  jump up to 16 from 12.
        public const int SCREEN_WIDTH_ACTUAL = 1280;
        public const int SCREEN_HEIGHT_ACTUAL = 720;
        /// <summary>
        /// A compile-time constant. The GD field of the same name is a separate instance value that
        /// starts false and does not read this one.
        /// </summary>
        public const bool MODE_360 = true;

        public const int INPUT_WAIT_DELAY = 40;     // 40 is about a second and a half of delay.
        public const int MAX_TEXTURES = 60;       // is 60 already, and loads but bugs till set bigger. 12-20-12
        public const int MAX_MUSIC_TRACKS = 10;     // 15 is already over 100 mb of song files so I better not go much above..
        public const int MAX_SPRITES = 1200;        // add more <>types or numbers to draw.
        public const int MAX_PEEPS = 50;
        public const int MAX_WEATHER = 150;
        public const int MAX_SOUND_CUES = 50;

        /// <summary>
        /// Game-state ids are spaced with gaps (0, 5, 6, 10 ... 100, 999), so a new state can take
        /// an unused number between them. Two states sharing a number could not be told apart in
        /// GD.GameState_Current, which holds a single int.
        /// </summary>
        public const int GAMESTATE_INIT = 0;
        public const int GAMESTATE_PRESS_STARTSCREEN = 5;
        public const int GAMESTATE_SELECT_STORAGEDEVICE = 6;
        public const int GAMESTATE_MENU = 10;
        public const int GAMESTATE_MENU_CONTROLS = 12;
        public const int GAMESTATE_PAUSED_CONTROLS = 13;
        public const int GAMESTATE_MENU_CREDITS = 14;
        public const int GAMESTATE_MENU_STARTGAME = 20;  // SELECT CONTINUE OR NEW GAME
        public const int GAMESTATE_MENU_STARTGAME_NEW = 22;  // DO NEW GAME
        public const int GAMESTATE_MENU_STARTGAME_CONTINUE = 24;  // CONTINUE GAME
        public const int GAMESTATE_MENU_QUITGAME_YN = 26;
        public const int GAMESTATE_PAUSED_QUITGAME_YN = 27;
        public const int GAMESTATE_HIGHSCORES = 30;
        public const int GAMESTATE_INIT_LEVEL = 49;
        public const int GAMESTATE_INIT_LEVEL_NEW = 50;
        public const int GAMESTATE_INIT_LEVEL_CONTINUE = 51;
        public const int GAMESTATE_PLAYING = 52;
        public const int GAMESTATE_PAUSED = 54;
        public const int GAMESTATE_NEXTLEVEL = 56;
        public const int GAMESTATE_STATSCREEEN = 57;
        public const int GAMESTATE_LOSTLIFE = 58;
        public const int GAMESTATE_ENDGAME = 59;
        public const int GAMESTATE_GAMECOMPLETE = 60;
        public const int GAMESTATE_EDITORMODE = 100;
        public const int GAMESTATE_QUITTODESKTOP = 999;

        /// <summary>
        /// EDITORMODE_IS_FALSE is 0, the starting value of GD.EDITOR_MODE.
        /// </summary>
        public const int EDITORMODE_IS_FALSE = 0;
        public const int EDITORMODE_LEVEL_EDIT = 10;
        public const int EDITORMODE_BLOCK_EDIT = 20;
        public const int EDITORMODE_GROUP_EDIT = 30;

        public const int EDITOR_OBJECTTYPE_BLOCKS_Fo = 10;
        public const int EDITOR_OBJECTTYPE_BLOCKS_Ba = 20;
        public const int EDITOR_OBJECTTYPE_COLLECTABLES = 30;
        public const int EDITOR_OBJECTTYPE_BADDIES = 40;

        /// <summary>
        /// WaitBeforeNextScreenMAX is the starting value of GD.WaitBeforeNextScreen.
        /// </summary>
        public const int WaitBeforeNextScreenMAX = 180;
        public const int PLAYER_INVINCIBLECOUNTER_MAX = 180;

    }

    /// <summary>
    /// None is no weather: Init_Weather knows only the types 0, 1 and 2.
    /// </summary>
    enum ENUM_Weather_Types { None = -1 }

    /// <summary>
    /// Unlike GC, this class holds instance fields, so each GD object has its own copy of every
    /// value. Each value starts from its initializer or the constructor.
    /// </summary>
    class GD  // All my GLOBAL Data variables
    {
        public int WaitBeforeNextScreen = GC.WaitBeforeNextScreenMAX;    // how long w8 till next screen?
        /// <summary>
        /// Dead_Texts_MAX is 8, the number of filled slots in the 20-slot Dead_Texts. Slots 8 to 19
        /// stay null, so an index picked below Dead_Texts_MAX lands on a filled message.
        /// </summary>
        public int Dead_Texts_MAX;
        public string[] Dead_Texts;
        public string Dead_Texts_Current;
        public string[] StageName_Texts;

        public int InputDelayCountDown = 0;
        public int GameState_Current = GC.GAMESTATE_INIT;
        public int Game_Weather_Type = 0;
        public int Game_Texture_Set = 10;

        public int EDITOR_MODE = GC.EDITORMODE_IS_FALSE;
        public int Editor_ObjectType = GC.EDITOR_OBJECTTYPE_BLOCKS_Fo;
        public string Editor_Text_Statement = "E D I T O R";
        public int Editor_XY_CurrentSelected = 0;
        /// <summary>
        /// Five Vector2 slots, each (0, 0) at start.
        /// </summary>
        public Vector2[] Editor_XY_Variable = new Vector2[5];
        public int Editor_Flag_SW = 0;

        public bool MODE_360 = false;
        public bool Mode_360_Found_Controller = true;
        public bool Mode_360_Waiting_Controller = false;

        public bool Menu_MusicOn = true;
        public int Menu_Option = 1;

        public int Editor_Current_Block = 0;
        public int Editor_Current_Group = 0;
        public int Editor_Current_Baddie = 0;

        public GD()   // The Constructor.
        {
            Dead_Texts_MAX = 8;
            Dead_Texts = new string[20];
            Dead_Texts[0] = "You`re Ketchup!!!";
            Dead_Texts[1] = "You`re Dead!";
            Dead_Texts[2] = "You`re Soup!!!";
            Dead_Texts[3] = "Squeezed Dry!!!";
            Dead_Texts[4] = "Over-Ripe!!";
            Dead_Texts[5] = "Pizza Sauce!!!";
            Dead_Texts[6] = "Splat City!!";
            Dead_Texts[7] = "Tomato Juice!";
            // Starts on the first message so the field is not null before any message is chosen.
            Dead_Texts_Current = Dead_Texts[0];

            // Ten slots, of which only indices 0 to 3 get a name here; indices 4 to 9 remain null.
            StageName_Texts = new string[10];
            StageName_Texts[0] = "Summer Tomato";
            StageName_Texts[1] = "Chilled Tomato";
            StageName_Texts[2] = "Sandy Seeds";
            StageName_Texts[3] = "Jungle Jitters";
        }



    }

}
