// Update_GameComplete_Keys.cs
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
        /// Game-complete screen. There is no timeout; only a fresh Space or A press leaves it,
        /// going to the main menu and saving the high scores.
        /// </summary>
        private void Update_GameComplete_Keys()
        {
            //Update the buffers
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            //
            PlayerData.GamePad_Previous = PlayerData.GamePad_Current;
            PlayerData.GamePad_Current = GamePad.GetState(PlayerData.PlayerIndex);

            if (Keys_Current.IsKeyDown(Keys.Space) && Keys_Previous.IsKeyUp(Keys.Space)
                || PlayerData.GamePad_Previous.Buttons.A == ButtonState.Released && PlayerData.GamePad_Current.Buttons.A == ButtonState.Pressed
                )
            {
                // Reset_WAIT_Input puts the menu cursor on entry 1 and sets InputDelayCountDown to
                // 40, which Update_WAIT_Input counts down by one per call.
                Reset_WAIT_Input();
                GameData.GameState_Current = GC.GAMESTATE_MENU;
                //save the highscores
                DoSaveHighscores(StorageDevice_AOS);
            }
        }


        #endregion

    }

 }
