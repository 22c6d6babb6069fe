// Update_Menu_QUITGAME_YN_Keys.cs
#region Using Statements
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion


namespace AoS
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Delegates


        /// <summary>
        /// Two-entry choice screen. Up and Down toggle GameData.Menu_Option between 1 and 2 with
        /// wrap-around, and Space or A acts on the choice. Entry 1 goes to the main menu; entry 2
        /// sets the raw state 999.
        /// </summary>
        private void Update_Menu_QUITGAME_YN_Keys()
        {
            //Update the buffers
            Keys_Previous = Keys_Current;
            // Previous is copied before polling, so the edge tests below compare this call with
            // the last one.
            Keys_Current = Keyboard.GetState();
            //
            PlayerData.GamePad_Previous = PlayerData.GamePad_Current;
            PlayerData.GamePad_Current = GamePad.GetState(PlayerData.PlayerIndex);

            // Up Input
            if ( Keys_Current.IsKeyDown(Keys.Up) && Keys_Previous.IsKeyUp(Keys.Up)
                || PlayerData.GamePad_Current.DPad.Up == ButtonState.Pressed &&
                    PlayerData.GamePad_Previous.DPad.Up == ButtonState.Released
                || PlayerData.GamePad_Current.ThumbSticks.Left.Y > 0.0f &&
                    PlayerData.GamePad_Previous.ThumbSticks.Left.Y <= 0.0f
                )
            {
                // With only two entries, each wrap lands on the other entry: from 1, Up gives 0,
                // which becomes 2.
                GameData.Menu_Option--; //test and then reset if off screen
                if (GameData.Menu_Option < 1)
                {
                    GameData.Menu_Option = 2;
                }

                //sound - high pitched menu beep
                SoundBank_Menu.PlayCue("Menu Cursor Hi");
            }

            // Item Down Input
            if ( Keys_Current.IsKeyDown(Keys.Down) && Keys_Previous.IsKeyUp(Keys.Down)
                || PlayerData.GamePad_Current.DPad.Down == ButtonState.Pressed &&
                    PlayerData.GamePad_Previous.DPad.Down == ButtonState.Released
                || PlayerData.GamePad_Current.ThumbSticks.Left.Y < 0.0f &&
                    PlayerData.GamePad_Previous.ThumbSticks.Left.Y >= 0.0f
                )
            {
                // From 2, Down gives 3, which becomes 1.
                GameData.Menu_Option++; //test and then reset if off screen
                if (GameData.Menu_Option > 2)
                {
                    GameData.Menu_Option = 1;
                }

                //sound - low pitched menu beep
                SoundBank_Menu.PlayCue("Menu Cursor Low");
            }

            // Other option input
            if ( Keys_Current.IsKeyDown(Keys.Space) && Keys_Previous.IsKeyUp(Keys.Space)
                || PlayerData.GamePad_Current.Buttons.A == ButtonState.Pressed &&
                    PlayerData.GamePad_Previous.Buttons.A == ButtonState.Released
                )
            {
                // B is not checked, so only Space or A confirm. Any value other than 1 or 2 does
                // nothing.
                switch (GameData.Menu_Option) 
                {
                    case 1: //start new game from scratch
                        // Reset_WAIT_Input sets InputDelayCountDown to 40, which Update_WAIT_Input
                        // counts down by one per call while returning true.
                        Reset_WAIT_Input();
                        // Nothing is saved on this path, unlike the exit paths of the end-game and
                        // game-complete screens, which call DoSaveHighscores.
                        GameData.GameState_Current = GC.GAMESTATE_MENU;
                        SoundBank_Menu.PlayCue("Menu Select");
                        break;
                    case 2: //exit
                        Reset_WAIT_Input();
                        // 999 is GC.GAMESTATE_QUITTODESKTOP, written as a raw state number.
                        GameData.GameState_Current = 999;
                        SoundBank_Menu.PlayCue("Menu Select");
                        break;
                    default:
                        //do nothing...
                        break;
                }
            }
        }


        #endregion

    }
}
