// Update_Paused_Keys.cs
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
        /// Pause menu with four entries, 1 to 4, held in GameData.Menu_Option. P or Start resumes
        /// play directly, Up and Down move the cursor with wrap-around, and Space or A acts on the
        /// current entry. The checks are separate ifs, so more than one can act in the same call.
        /// </summary>
        private void Update_Paused_Keys()
        {
            //Update the buffers
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            //
            PlayerData.GamePad_Previous = PlayerData.GamePad_Current;
            PlayerData.GamePad_Current = GamePad.GetState(PlayerData.PlayerIndex);

            // Start game button input
            if ( Keys_Current.IsKeyDown(Keys.P) && Keys_Previous.IsKeyUp(Keys.P)
                || PlayerData.GamePad_Previous.Buttons.Start == ButtonState.Released &&
                    PlayerData.GamePad_Current.Buttons.Start == ButtonState.Pressed )
            {
                // set thte Pause=OFF and Game State-RUNNING
                Reset_WAIT_Input();
                // Reset_WAIT_Input has just put the cursor on 1 and set InputDelayCountDown to 40
                // before play resumes.
                GameData.GameState_Current = GC.GAMESTATE_PLAYING;
            }

            // Up Input
            if ( Keys_Current.IsKeyDown(Keys.Up) && Keys_Previous.IsKeyUp(Keys.Up)
                || PlayerData.GamePad_Current.DPad.Up == ButtonState.Pressed &&
                    PlayerData.GamePad_Previous.DPad.Up == ButtonState.Released
                || PlayerData.GamePad_Current.ThumbSticks.Left.Y > 0.0f &&
                    PlayerData.GamePad_Previous.ThumbSticks.Left.Y <= 0.0f
                )
            {
                // The thumbstick counts only when Y crosses from 0 or below to above 0. Holding
                // the stick up therefore moves the cursor once, just like a held key.
                GameData.Menu_Option--; //test and then reset if off screen
                if (GameData.Menu_Option < 1)
                {
                    // Wrap example: from entry 1, Up gives 0, which becomes 4.
                    GameData.Menu_Option = 4;
                }

                //sound - high pitched menu beep
                SoundBank_Menu.PlayCue("Menu Cursor Hi");
            }

            // Item Down Input
            if ( Keys_Current.IsKeyDown(Keys.Down) && Keys_Previous.IsKeyUp(Keys.Down)
                || PlayerData.GamePad_Current.DPad.Down == ButtonState.Pressed &&
                    PlayerData.GamePad_Previous.DPad.Down == ButtonState.Released
                || PlayerData.GamePad_Current.ThumbSticks.Left.Y < 0.0f &&
                    PlayerData.GamePad_Previous.ThumbSticks.Left.Y >= 0.0f
                )
            {
                GameData.Menu_Option++; //test and then reset if off screen
                if (GameData.Menu_Option > 4)
                {
                    // Wrap example: from entry 4, Down gives 5, which becomes 1.
                    GameData.Menu_Option = 1;
                }

                //sound - low pitched menu beep
                SoundBank_Menu.PlayCue("Menu Cursor Low");
            }

            // Other option input
            if ( Keys_Current.IsKeyDown(Keys.Space) && Keys_Previous.IsKeyUp(Keys.Space)
                || PlayerData.GamePad_Current.Buttons.A == ButtonState.Pressed &&
                    PlayerData.GamePad_Previous.Buttons.A == ButtonState.Released
                )
            {
                // B is not checked here, so only Space or A confirm. A value outside 1 to 4 falls
                // to default and nothing happens.
                switch (GameData.Menu_Option) 
                {
                    case 1: //continue option
                        GameData.Menu_Option = 1;
                        //keep the music playing
                        Reset_WAIT_Input();
                        GameData.GameState_Current = GC.GAMESTATE_PLAYING;
                        SoundBank_Menu.PlayCue("Menu Select");
                        break;
                    case 2: //toggle Music OFF-ON
                        // The flag is flipped first, so the branch below sees the new setting.
                        GameData.Menu_MusicOn = !GameData.Menu_MusicOn;
                        if (GameData.Menu_MusicOn)
                        {
                            SoundBank_Menu.PlayCue("Menu Select");
                            Set_Music();
                        }
                        else
                        {
                            SoundBank_Menu.PlayCue("Menu Exit");
                            Music_Track.Stop(AudioStopOptions.Immediate);
                        }
                        // No Reset_WAIT_Input here: the pause menu stays open with the cursor left
                        // on entry 2, so music can be toggled again at once.
                        break;
                    case 3: //Controls
                        Reset_WAIT_Input();
                        SoundBank_Menu.PlayCue("Menu Select");
                        // Leaving this screen goes back to the pause menu, as set in
                        // Update_Controls_Keys_Paused.
                        GameData.GameState_Current = GC.GAMESTATE_PAUSED_CONTROLS;
                        break;
                    case 4: //Quit
                        // Unlike the other entries, no sound cue plays here. The cursor is reset
                        // to 1 before the quit-confirm state is entered.
                        Reset_WAIT_Input();
                        this.GameData.GameState_Current = GC.GAMESTATE_PAUSED_QUITGAME_YN;
                        break;
                    default:
                        //do nothing...
                        break;
                }
            }
        }

        
        #endregion

    }

 }
