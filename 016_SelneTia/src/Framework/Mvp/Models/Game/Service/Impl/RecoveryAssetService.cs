/*
 * Finds recovery files in a "recovery" folder under Unity's persistent data path and acts on those
 * whose file names contain both the game's alias and its variation. It can delete them together
 * with a game's persistent data file, send the first matching JSON file through the Atlas client,
 * or overwrite every file with fixed text. Matching is by substring on the file path, and file
 * contents are never inspected for it.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Promises.Impl;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;

namespace SelneTia.Framework.Mvp.Models.Game.Service.Impl
{
    public class RecoveryAssetService : Model, IRecoveryAssetService
    {
        const string RecoveryFileLocation = "recovery";

        public RecoveryAssetService() { }

        public string RecoveryLocation
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, RecoveryFileLocation); }
        }

        /// <summary>
        /// Deletes every matching recovery file, then the given persistent data file if it exists;
        /// recovery files of other games are left in place.
        /// </summary>
        public void ClearRecoveryData(IGameConfiguration gameConfiguration, string gamePersistentDataFile)
        {
            foreach (string file in FindRecoveryFiles())
            {
                if (MatchRecoveryFileToCurrentGame(file, gameConfiguration))
                {
                    Log.Info(this, string.Format("GDK: Deleting Recovery File ({0})", file));
                    File.Delete(file);
                }
            }

            if (File.Exists(gamePersistentDataFile))
            {
                Log.Info(this, string.Format("GDK: Deleting Game Persistent Data ({0})", gamePersistentDataFile));
                File.Delete(gamePersistentDataFile);
            }
        }

        public void SendRecoveryDataToServer(IGameConfiguration gameConfiguration)
        {
            try
            {
                // Only *.json files are listed, and the loop breaks after the first match, so at
                // most one file is sent per call; an exception from listing or reading, such as a
                // missing recovery folder, is logged instead of thrown.
                foreach (string file in FindRecoveryFiles("*.json"))
                {
                    if (MatchRecoveryFileToCurrentGame(file, gameConfiguration))
                    {
                        Log.Info(this, string.Format("GDK: Sending recovery file {0} to the server.", file));
                        byte[] bytes = GetFileAsByteArray(file);
                        // The wrapper is not stored and the response is not read here.
                        new PromiseWrapper<IGdkRecoveryLogResponse>(CoreTechContext.Atlas.SendGdkRecoveryLog(bytes, gameConfiguration));
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(this, string.Format("GDK: Sending recovery data failed with the following error: {0}", e.Message));
            }
        }

        byte[] GetFileAsByteArray(string file)
        {
            return File.ReadAllBytes(file);
        }

        /// <summary>
        /// Writes the same text into every recovery file regardless of game, so none of them holds
        /// its former recovery data afterwards.
        /// </summary>
        public void CorruptAllRecoveryData()
        {
            foreach (string file in FindRecoveryFiles())
            {
                Log.Info(this, string.Format("GDK: Corrupting Recovery File ({0})", file));
                File.WriteAllText(file, "Debug command has set this text to corrupt the recovery data");
            }
        }

        /// <summary>
        /// Example: a path ending in "mygame_v2.json" matches alias "mygame" with variation "v2".
        /// </summary>
        bool MatchRecoveryFileToCurrentGame(string fileName, IGameConfiguration gameConfiguration)
        {
            return fileName.Contains(gameConfiguration.GetAlias()) && fileName.Contains(gameConfiguration.Variation);
        }

        /// <summary>
        /// The default pattern "*.*" lists every file in the folder, top level only.
        /// </summary>
        IEnumerable<string> FindRecoveryFiles(string fileNameMatchPattern = "*.*")
        {
            return Directory.GetFiles(RecoveryLocation, fileNameMatchPattern);

        }
    }
}
