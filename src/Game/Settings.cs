/*
 * Serializable timing values edited in the Inspector and handed out by GameManager.GetSettings;
 * the headers only group them there.
 */
using System;
using UnityEngine;

namespace GameResources.Scripts.Game
{
    [Serializable]
    public class Settings
    {
        [Header("Before saying")]
        public float MinTimeForWaiting = 0.3f;
        public float MaxTimeForWaiting = 2;
        [Header("SayTime")]
        public float SayTime = 1.8f;
    }
}
