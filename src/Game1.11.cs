// Update_Controls_Keys_Paused.cs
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
        /// Leaves the controls screen opened from pause by going back to the pause menu.
        /// </summary>
        private void Update_Controls_Keys_Paused()
        {
            //Update the buffers
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            //
            PlayerData.GamePad_Previous = PlayerData.GamePad_Current;
            PlayerData.GamePad_Current = GamePad.GetState(PlayerData.PlayerIndex);

            // Space, A or B exits.
            if (Keys_Current.IsKeyDown(Keys.Space) && Keys_Previous.IsKeyUp(Keys.Space)
                || PlayerData.GamePad_Current.Buttons.A == ButtonState.Pressed && PlayerData.GamePad_Previous.Buttons.A == ButtonState.Released
                || PlayerData.GamePad_Current.Buttons.B == ButtonState.Pressed && PlayerData.GamePad_Previous.Buttons.B == ButtonState.Released
                )
            {
                // Unlike the credits handler, only the weather count is cleared; the weather type
                // is kept.
                SoundBank_Menu.PlayCue("Menu Exit");
                //
                GameData.Menu_Option = 1;
                // Goes back to the pause menu the controls screen was opened from.
                GameData.GameState_Current = GC.GAMESTATE_PAUSED;
                this.Weather.TotalActive = 0; //turn off the snow effect
            }
        }


        #endregion

    }

 }
