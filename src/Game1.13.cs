// Player_DeathSequence.cs
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AoS
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region SpecialEffects


        /// <summary>
        /// Runs the player death animation one step per call. DeathSequenceCountDown drops by one
        /// each time and drives shatter effects and sound cues on the way down. At 45 or below it
        /// ends the sequence by taking a life and choosing the next state.
        /// </summary>
        private void Player_DeathSequence()
        {
            PlayerData.DeathSequenceCountDown--;

            if (PlayerData.DeathSequenceCountDown <= 45)
            {
                //do this once at end of CountDown.
                GameData.Dead_Texts_Current = GameData.Dead_Texts[GLOBAL_RANDOM.Next(GameData.Dead_Texts_MAX)]; 
                // Next(Dead_Texts_MAX) above gives an index from 0 to Dead_Texts_MAX - 1 for the
                // random death text.
                SoundBank_Player.PlayCue("Death");
                PlayerData.DeathSequenceCountDown = 0;
                // Energy is refilled before the life is taken, so the next try starts at 100.
                PlayerData.Lives_NRG = 100f; //reset
                PlayerData.Lives--;

                // Example: with 1 life left, Lives drops to 0 and the game ends. With 3, it drops
                // to 2 and the lost-life state follows.
                if (PlayerData.Lives > 0)
                {
                    GameData.GameState_Current = GC.GAMESTATE_LOSTLIFE;
                }
                else
                {
                    GameData.GameState_Current = GC.GAMESTATE_ENDGAME; //&keep player DATA coord, etc. for scorecard count up
                    SoundBank_Music.PlayCue("Game Over");
                }
            }
            else
            {

                // Two shatter streams overlap. Offset 0 spawns every 8th GLOBAL_COUNTER1 tick
                // while the count is 80 or more, and offset 50 every 3rd tick down to 55. From 54
                // to 46 nothing spawns.
                if (GLOBAL_COUNTER1 % 8 == 0 && PlayerData.DeathSequenceCountDown >= 80)
                {
                    //spawn some shatters
                    Create_Shatter(PlayerData.Coords, 0);
                }

                if (GLOBAL_COUNTER1 % 3 == 0 && PlayerData.DeathSequenceCountDown >= 55)
                {
                    //spawn some shatters, like glass
                    Create_Shatter(PlayerData.Coords, 50);
                }

                // These are one-off cues at counts 145, 135 and 115. Each fires only on the call
                // where the count equals that value.
                if (PlayerData.DeathSequenceCountDown == 145)
                {
                    SoundBank_Player.PlayCue("Death");
                }
                
                if (PlayerData.DeathSequenceCountDown == 135)
                {
                    SoundBank_Player.PlayCue("Damage");
                }

                if (PlayerData.DeathSequenceCountDown == 115)
                {
                    SoundBank_Player.PlayCue("Damage");
                }
            }
        }


        #endregion

    }

}
