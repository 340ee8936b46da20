/*
 * A plain serializable record of the best score and first-launch flag, written to JSON by
 * GameSave.
 */
using System;

namespace GameResources.Scripts.Game.Save
{
    [Serializable]
    public class Save
    {
        public int Score;
        public bool IsFirstLaunch;
    }
}
