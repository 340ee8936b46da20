// Stand-in for Unity's Animator and StateMachineBehaviour (the Unity engine can't be had here). The
// scene gives an animator its states in place of the controller asset: a state starts when its bool
// is set true, lasts its length in scaled time, then may fire an animation event and ends.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private List<State> _states = new List<State>();
        private List<State> _playing = new List<State>();

        /// <summary>
        /// The bools of the states that are playing.
        /// </summary>
        public IEnumerable<string> Playing => _playing.Select(s => s.Bool);

        /// <summary>
        /// Adds a state that starts when boolName turns true, and at its end calls
        /// animationEvent, if given, on the scripts of this object.
        /// </summary>
        public void AddState(string boolName, float length, string animationEvent = null, params StateMachineBehaviour[] behaviours)
        {
            _states.Add(new State {Bool = boolName, Length = length, Event = animationEvent, Behaviours = behaviours});
        }

        public bool GetBool(string name)
        {
            return _bools.TryGetValue(name, out var value) && value;
        }

        public void SetBool(string name, bool value)
        {
            var was = GetBool(name);
            _bools[name] = value;
            if (!value || was)
            {
                return;
            }
            foreach (var state in _states.Where(s => s.Bool == name && !_playing.Contains(s)).ToList())
            {
                state.Time = 0;
                _playing.Add(state);
                foreach (var behaviour in state.Behaviours)
                {
                    behaviour.OnStateEnter(this, default, 0);
                }
            }
        }

        private void Update()
        {
            foreach (var state in _playing.ToList())
            {
                state.Time += Time.deltaTime;
                if (state.Time < state.Length)
                {
                    continue;
                }
                _playing.Remove(state);
                if (state.Event != null)
                {
                    SceneHost.SendMessage(gameObject, state.Event);
                }
                foreach (var behaviour in state.Behaviours)
                {
                    behaviour.OnStateExit(this, default, 0);
                }
            }
        }

        internal override void Cloned()
        {
            base.Cloned();
            _bools = new Dictionary<string, bool>(_bools);
            _states = _states.Select(s => (State) s.MemberwiseCopy()).ToList();
            _playing = new List<State>();
        }

        private class State
        {
            public string Bool;
            public float Length;
            public string Event;
            public StateMachineBehaviour[] Behaviours;
            public float Time;

            public object MemberwiseCopy()
            {
                return MemberwiseClone();
            }
        }
    }

    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
