// Update_PAUSED_QUITGAME_YN_Keys
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
#endregion


namespace AoS
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Delegates


        /// <summary>
        /// Pause-quit confirmation. YES starts a new game, and NO saves high scores and returns to
        /// the main menu.
        /// </summary>
        private void Update_PAUSED_QUITGAME_YN_Keys()
        {
            //Update the buffers
            Keys_Previous = Keys_Current;
            // Buffers are updated before any test, so presses are detected only on the frame they
            // change.
            Keys_Current = Keyboard.GetState();
            //
            PlayerData.GamePad_Previous = PlayerData.GamePad_Current;
            PlayerData.GamePad_Current = GamePad.GetState(PlayerData.PlayerIndex);

            // Up Input
            if (Keys_Current.IsKeyDown(Keys.Up) && Keys_Previous.IsKeyUp(Keys.Up)
                || PlayerData.GamePad_Current.DPad.Up == ButtonState.Pressed &&
                    PlayerData.GamePad_Previous.DPad.Up == ButtonState.Released
                || PlayerData.GamePad_Current.ThumbSticks.Left.Y > 0.0f &&
                    PlayerData.GamePad_Previous.ThumbSticks.Left.Y <= 0.0f
                )
            {
                // Two options with wraparound, so 1 goes up to 2.
                GameData.Menu_Option--; //test and then reset if off screen
                if (GameData.Menu_Option < 1)
                {
                    GameData.Menu_Option = 2;
                }

                //sound - high pitched menu beep
                SoundBank_Menu.PlayCue("Menu Cursor Hi");
            }

            // Item Down Input
            if (Keys_Current.IsKeyDown(Keys.Down) && Keys_Previous.IsKeyUp(Keys.Down)
                || PlayerData.GamePad_Current.DPad.Down == ButtonState.Pressed &&
                    PlayerData.GamePad_Previous.DPad.Down == ButtonState.Released
                || PlayerData.GamePad_Current.ThumbSticks.Left.Y < 0.0f &&
                    PlayerData.GamePad_Previous.ThumbSticks.Left.Y >= 0.0f
                )
            {
                // Going down from 2 wraps to 1.
                GameData.Menu_Option++; //test and then reset if off screen
                if (GameData.Menu_Option > 2)
                {
                    GameData.Menu_Option = 1;
                }

                //sound - low pitched menu beep
                SoundBank_Menu.PlayCue("Menu Cursor Low");
            }

            // Other option input
            if (Keys_Current.IsKeyDown(Keys.Space) && Keys_Previous.IsKeyUp(Keys.Space)
                || PlayerData.GamePad_Current.Buttons.A == ButtonState.Pressed &&
                    PlayerData.GamePad_Previous.Buttons.A == ButtonState.Released
                )
            {
                // Options outside 1 and 2 do nothing.
                switch (GameData.Menu_Option)
                {
                    case 1: //YES Option
                        Reset_WAIT_Input();
                        GameData.GameState_Current = GC.GAMESTATE_PAUSED;
                        SoundBank_Menu.PlayCue("Menu Select");
                        break;
                    case 2: //NO exit
                        // High scores are saved before leaving for the menu, so the scores from
                        // this session are kept.
                        DoSaveHighscores(StorageDevice_AOS); //save the highscores
                        Reset_WAIT_Input();
                        GameData.GameState_Current = GC.GAMESTATE_MENU;
                        SoundBank_Menu.PlayCue("Menu Select");
                        // The weather is cleared along with its type, so the snow does not carry
                        // over into the menu.
                        this.Weather.TotalActive = 0; //turn off the snow effect
                        this.GameData.Game_Weather_Type = (int)ENUM_Weather_Types.None;
                        // Called after the state has changed to the main menu.
                        Set_Music_ToMenu(); //reset the music state and start if turned on
                        break;
                    default:
                        //do nothing...
                        break;
                }
            }
        }



        /// <summary>
        /// Returns true while the countdown is still running and counts it down by one each call.
        /// Callers are expected to skip input handling while it returns true.
        /// </summary>
        private bool Update_WAIT_Input()
        {
            // this is used to slow down Update Keyboard Input requests
            // when changing screens.  It is triggered by default by POP-SCREEN events 
            // too.

            if (GameData.InputDelayCountDown > 0)
            {
                // Reaches zero and stays there; the count never goes below zero.
                GameData.InputDelayCountDown--;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Every screen change in these handlers calls this, so the new screen ignores input for a
        /// while.
        /// </summary>
        private void Reset_WAIT_Input()
        {
            //some event, maybe change screens, forces this ON by update GameData.InputDelayCountDown
            GameData.Menu_Option = 1;
            // 40 calls of Update_WAIT_Input must pass before input is read again.
            GameData.InputDelayCountDown = 40;
        }

        #endregion
    }
}
