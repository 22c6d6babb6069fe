// Update_CreditsANDcontrols_Keys.cs
using System.Xml.Serialization;
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace AoS 
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Delegates


        /// <summary>
        /// Handles the credits and controls screen opened from the main menu. A fresh press of
        /// Space, gamepad A or gamepad B returns to the main menu.
        /// </summary>
        private void Update_CreditsANDcontrols_Keys()
        {
            //Update the buffers
            Keys_Previous = Keys_Current;
            // Previous takes the last call's state before polling, so each Previous/Current pair
            // compares two consecutive calls. A key that is held down counts only on the first
            // call.
            Keys_Current = Keyboard.GetState();
            //
            PlayerData.GamePad_Previous = PlayerData.GamePad_Current;
            PlayerData.GamePad_Current = GamePad.GetState(PlayerData.PlayerIndex);

            // Edge test: true only when the input is down now and was up on the previous call.
            if (Keys_Current.IsKeyDown(Keys.Space) && Keys_Previous.IsKeyUp(Keys.Space)
                || PlayerData.GamePad_Current.Buttons.A == ButtonState.Pressed && PlayerData.GamePad_Previous.Buttons.A == ButtonState.Released
                || PlayerData.GamePad_Current.Buttons.B == ButtonState.Pressed && PlayerData.GamePad_Previous.Buttons.B == ButtonState.Released
                )
            {
                SoundBank_Menu.PlayCue("Menu Exit");
                //
                GameData.Menu_Option = 1;
                // Reset_WAIT_Input is not called here, so InputDelayCountDown is left as it was.
                // Only the cursor is put back on entry 1, just above.
                GameData.GameState_Current = GC.GAMESTATE_MENU;
                this.Weather.TotalActive = 0; //turn off the snow effect
                // Both the active snow count and the weather type are cleared, so the menu starts
                // with no weather.
                this.GameData.Game_Weather_Type = (int)ENUM_Weather_Types.None;
            }
        }


        #endregion

    }

 }
