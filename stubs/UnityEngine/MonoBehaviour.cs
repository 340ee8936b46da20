// Stand-in for Unity's Behaviour, MonoBehaviour and coroutines (the Unity engine can't be had here).
// SceneHost sends the messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) and runs the
// coroutines.
using System.Collections;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool _enabled = true;

        internal bool Awoken;
        internal bool Live;
        internal bool Started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                SceneHost.Refresh(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;

        internal override void Cloned()
        {
            Awoken = Live = Started = false;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return SceneHost.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Done = true;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal bool Done;
        internal bool EndOfFrame;
        internal int ResumeFrame;
        internal double ResumeAt;
    }

    /// <summary>
    /// Waits in scaled time, so it stands still while Time.timeScale is 0.
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
