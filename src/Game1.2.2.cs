// StorageCode.cs

#region Using Statements
using System.IO;
using System.Xml.Serialization;
//
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
#endregion



// AoS Storage Related Code


namespace AoS
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {

        #region Delegates: Storage Decives for save-games and high scores files.

        // Player data uses a save file with the Gamer_Tag and 
        // high scores are to be stored in a static file for all players.

        private bool DoCheckForLoadGameData(StorageDevice device)
        {
            // Same device checks as DoLoadGame; this only reports whether a save file exists and
            // reads nothing.
            StorageContainer container;
            string filename;

            // A null or disconnected device returns false before any container is opened, so
            // nothing needs disposing on those paths.
            if (device == null)
            {
                // no valid storage device to store game data to.
                return false;
            }

            // test that the device is connected and acceptable to the user
            if (!device.IsConnected)
            {
                // no valid storage device to store game data to.
                return false;
            }

            // open a storge container
            container = device.OpenContainer("AoS");

            // get the full fileName and a 'test open'
            filename = Path.Combine(container.Path, PlayerData.Gamer_Tag + "_savegame.sav");

            // if no such file, do nothing
            if (!File.Exists(filename))
            {
                // The container must be disposed on the early return as well, or it stays open.
                container.Dispose();
                return false;
            }

            // Dispose the container, to commit changes made to save game
            // data to the storage device.
            container.Dispose();

            // True means a save named after PlayerData.Gamer_Tag exists in the "AoS" container.
            return true;
        }
        /// <summary>
        /// Replaces PlayerData with the deserialized save. Returns false when the device is null or
        /// disconnected or the file is missing.
        /// </summary>
        private bool DoLoadGame(StorageDevice device)
        {
            StorageContainer container;
            string filename;
            // The controller slot is held here because the deserialized Player replaces the whole
            // object.
            PlayerIndex player_slot;

            if (device == null)
            {
                // no valid storage device to store game data to.
                return false;
            }

            // test that the device is connected and acceptable to the user
            if (!device.IsConnected)
            {
                // no valid storage device to store game data to.
                return false;
            }

            // open a storge container
            container = device.OpenContainer("AoS");

            // get the full fileName and a 'test open'
            filename = Path.Combine(container.Path, PlayerData.Gamer_Tag + "_savegame.sav");

            // if no such file, do nothing
            if (!File.Exists(filename))
            {
                // The menu select cue still plays when there is no save, so the press is heard
                // even though nothing loads.
                SoundBank_Menu.PlayCue("Menu Select");
                container.Dispose();
                return false;
            }

            // read save-game data
            player_slot = this.PlayerData.PlayerIndex;

            // If Deserialize throws, the stream and the container are still closed.
            FileStream FS_Game = File.Open(filename, FileMode.Open, FileAccess.Read);
            XmlSerializer XmlSz_GameData = new XmlSerializer(typeof(Player));
            try
            {
                //
                // convert XML to Player Data
                PlayerData = (Player)XmlSz_GameData.Deserialize(FS_Game);
            }
            finally
            {
                //
                // close FS_Game
                (FS_Game).Close();

                // Dispose the container, to commit changes made to save game
                // data to the storage device.
                container.Dispose();
            }

            // Puts the live controller slot back, so input keeps reading the pad in use rather
            // than the slot stored in the file.
            this.PlayerData.PlayerIndex = player_slot;

            return true;
        }
        /// <summary>
        /// Loads the shared "AoS_Highscores.sav", which has one file for all players and is not
        /// keyed by gamer tag.
        /// </summary>
        private bool DoLoadHighScores(StorageDevice device)
        {
            StorageContainer container;
            string filename;

            if (device == null)
            {
                // no valid storage device to store game data to.
                return false;
            }

            // test that the device is connected and acceptable to the user
            if (!device.IsConnected)
            {
                // no valid storage device to store game data to.
                return false;
            }

            // open a storge container
            container = device.OpenContainer("AoS");

            // get the full fileName and a 'test open'
            filename = Path.Combine(container.Path, "AoS_Highscores.sav");

            // if no such file, do nothing
            if (!File.Exists(filename))
            {
                // No high-score file leaves HighScoreChart unchanged and returns false.
                container.Dispose();
                return false;
            }

            // read highscore-data
            FileStream FS_HighScores = File.Open(filename, FileMode.Open, FileAccess.Read);
            // The file is read into a temporary table first, then copied into the existing chart.
            XmlSerializer XmlSz_HighScoreChart = new XmlSerializer(typeof(HighScoresTable));
            HighScoresTable TmpHighScoresTable;
            try
            {
                //
                // convert XML to High Score Data
                TmpHighScoresTable = (HighScoresTable)XmlSz_HighScoreChart.Deserialize(FS_HighScores);
            }
            finally
            {
                //
                // close FS_HighScores
                (FS_HighScores).Close();

                // Dispose the container, to commit changes made to save game
                // data to the storage device.
                container.Dispose();
            }

            // copy over
            for (int i = 0; i <= 8; i++)
            {
                // Copies indices 0 to 8, which is nine entries. Both tables must hold at least
                // nine names and scores, or this throws.
                this.HighScoreChart.Name[i] = TmpHighScoresTable.Name[i];
                this.HighScoreChart.Score[i] = TmpHighScoresTable.Score[i];
            }

            // True only after all nine entries have been copied.
            return true;
        }

        #endregion
        

    }
}
