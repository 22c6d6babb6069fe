// Update_NextLevel_Keys.cs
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
        /// Next-level screen. It moves to the level intro on a fresh Space or A press, or by itself
        /// once WaitBeforeNextScreen runs out.
        /// </summary>
        private void Update_NextLevel_Keys()
        {
            //Update the buffers
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            //
            PlayerData.GamePad_Previous = PlayerData.GamePad_Current;
            PlayerData.GamePad_Current = GamePad.GetState(PlayerData.PlayerIndex);

            // Input to Skip
            GameData.WaitBeforeNextScreen--;

            // WaitBeforeNextScreen drops by one every call before this test. Starting from 180,
            // the screen advances on the 180th call if nothing is pressed.
            if (Keys_Current.IsKeyDown(Keys.Space) && Keys_Previous.IsKeyUp(Keys.Space)
                || PlayerData.GamePad_Previous.Buttons.A == ButtonState.Released && PlayerData.GamePad_Current.Buttons.A == ButtonState.Pressed
                || GameData.WaitBeforeNextScreen <= 0 )
            {
                // Reloaded to 180 so the next timed screen starts with a full wait. The save below
                // goes to StorageDevice_AOS.
                GameData.WaitBeforeNextScreen = 180;
                //
                Reset_WAIT_Input();
                // Progress is saved after the state is set to the level intro.
                GameData.GameState_Current = GC.GAMESTATE_INIT_LEVEL;
                //
                //save the progress
                DoSaveGame(StorageDevice_AOS);
            }
        }


        #endregion

    }

 }
