// Method_Keyboard_Quit_Handle.cs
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
        /// Empty body: it reads no input and changes no state, whereas each Update_*_Keys handler
        /// shown polls the keyboard and gamepad every call.
        /// </summary>
        private void Nothing() { }

        
        #endregion
    }
}
