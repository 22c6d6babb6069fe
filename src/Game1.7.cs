// Update_LostLife_Keys.cs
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
        /// Lost-life screen. Only a fresh Space or A press leaves it; unlike the next-level and
        /// stats screens, there is no timeout.
        /// </summary>
        private void Update_LostLife_Keys()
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
                GameData.GameState_Current = GC.GAMESTATE_PLAYING;
                // The player goes back to Coords_RESTORE_POINT, and JumpCounter is zeroed so no
                // jump count carries over into resumed play.
                PlayerData.Coords = PlayerData.Coords_RESTORE_POINT;
                PlayerData.JumpCounter = 0;  // reset
            }
        }


        #endregion

    }

 }
