// Update_StatScreen_Keys.cs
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
        /// Stats screen with a two-stage skip. A first press or timeout jumps G_StatScreen_Counter
        /// to 1496. Once the counter is at 1496 or more, the next press or timeout moves to the
        /// next level or, past level 16, to the game-complete state.
        /// </summary>
        private void Update_StatScreen_Keys()
        {
            //Update the buffers
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            //
            PlayerData.GamePad_Previous = PlayerData.GamePad_Current;
            PlayerData.GamePad_Current = GamePad.GetState(PlayerData.PlayerIndex);

            // Input to Skip
            GameData.WaitBeforeNextScreen--;

            if (Keys_Current.IsKeyDown(Keys.Space) && Keys_Previous.IsKeyUp(Keys.Space)
                || PlayerData.GamePad_Previous.Buttons.A == ButtonState.Released && PlayerData.GamePad_Current.Buttons.A == ButtonState.Pressed
                || GameData.WaitBeforeNextScreen <= 0 )
            {
                if (G_StatScreen_Counter >= 1496) // test since last array in list is being displayed 
                {
                    GameData.WaitBeforeNextScreen = 180;
                    //
                    Reset_WAIT_Input();
                    GameData.GameState_Current = GC.GAMESTATE_NEXTLEVEL;
                    // Level above 16 replaces the next-level state just set. For example, Level 17
                    // goes to the game-complete state and Level 16 to the next level.
                    if (PlayerData.Level > 16)
                    {
                        GameData.GameState_Current = GC.GAMESTATE_GAMECOMPLETE;        //ending 1
                    }
                }
                else
                {
                    // WaitBeforeNextScreen is not reloaded on this branch. If the timeout caused
                    // this call, the count is still at or below 0 on the next call, which then
                    // advances.
                    G_StatScreen_Counter = 1496; //will show up to statsScreen_##r
                }
            }
        }


        #endregion

    }

 }
