/*
 * Holds the state of a two-answer prompt: its screen position, the message, the text for each
 * answer and a sub line, whether it is active, the current boolean choice and whether a choice has
 * been made. The constructor fills in defaults through Init. Callers can call Init again to set up
 * a new prompt, and each call clears ChoiceBeenMade.
 */
#region using statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace AoS
{
    class MessageBox
    {
        public int Screen_X;
        public int Screen_Y;
        public bool MessageActive;
        public bool CurrentChoice;
        public bool ChoiceBeenMade;
        public string MessageText = "";
        public string MessageTrueText = "";
        public string MessageFalseText = "";
        public string MessageSubText = "";

        /// <summary>
        /// Init never assigns these two fields, so they keep their values across Init calls and are
        /// zero after construction.
        /// </summary>
        public int New_GameState_If_True;
        public int Old_GameState_If_False;

        #region Constructor method MessageBox()

        public MessageBox()
        {
            // The defaults are position 640,360, inactive, choice false, the prompt "Yes or No?"
            // with answers "Yes" and "No", and an empty sub text.
            Init(640, 360, false, false, "Yes or No?", "Yes", "No", "");
            return;
        }
        #endregion

        #region void Init()
        public void Init(int Init_ScreenX, int Init_ScreenY, bool Init_MessageActive, bool Init_CurrentChoice, string Init_MessageText,
                string Init_TrueText, string Init_FalseText, string Init_MessageubText)
        {
            Screen_X = Init_ScreenX;
            Screen_Y = Init_ScreenY;
            MessageActive = Init_MessageActive;
            CurrentChoice = Init_CurrentChoice;
            // This is reset on every call, so a reused box starts with no choice recorded.
            ChoiceBeenMade = false;
            MessageText = Init_MessageText;
            MessageTrueText = Init_TrueText;
            MessageFalseText = Init_FalseText;
            MessageSubText = Init_MessageubText;
            return;
        }
        #endregion
    }
}
