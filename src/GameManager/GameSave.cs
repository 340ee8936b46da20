/*
 * Writes and reads a small JSON save file named gamesave.save in Application.persistentDataPath,
 * using JsonUtility.
 */
using System.IO;
using GameResources.Scripts.Game.Save;
using GameResources.Scripts.Game.Score;
using UnityEngine;

namespace GameResources.Scripts.Game.Save
{
    public class GameSave
    {
        private Save CreateAndGetSave()
        {
            // Needs a PlayerScore in the loaded scene. The best score is stored, not the current
            // one.
            var playerScore = Object.FindObjectOfType<PlayerScore>();
            return new Save
            {
                Score = playerScore.GetBestScore(),
                IsFirstLaunch = false
            };
        }
        
        public void SaveGame()
        {
            var save = CreateAndGetSave();
            // WriteAllText replaces any earlier file.
            File.WriteAllText(Application.persistentDataPath + "/gamesave.save", JsonUtility.ToJson(save));
        }

        public Save LoadGame()
        {
            if (File.Exists(Application.persistentDataPath + "/gamesave.save"))
            {
                try
                {
                    // Malformed JSON makes JsonUtility throw ArgumentException, which is treated
                    // like a missing file; other exceptions are not caught here.
                    return JsonUtility.FromJson<Save>(File.ReadAllText(Application.persistentDataPath + "/gamesave.save"));
                }
                catch (System.ArgumentException)
                {
                    return null;
                }
            }
            return null;
        }
    }
}
