// Update_EndGame_Keys.cs
#region Using Statements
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
        /// End-game screen: a fresh Space or A press goes to the main menu and then saves the high
        /// scores.
        /// </summary>
        private void Update_EndGame_Keys()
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
                Reset_WAIT_Input();
                // The state is set before DoSaveHighscores runs. Reset_WAIT_Input has already put
                // the cursor on entry 1 and set a 40-count input delay.
                GameData.GameState_Current = GC.GAMESTATE_MENU;
                //save the highscores
                DoSaveHighscores(StorageDevice_AOS);
            }
        }



        #endregion

    }

 }
