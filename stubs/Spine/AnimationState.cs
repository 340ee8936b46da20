// Stand-in for the Spine runtime's animation state (Spine can't be had here). Only the animations'
// event keys and durations are played: nothing is posed or drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class EventData
    {
        public string Name { get; internal set; }
    }

    public class Event
    {
        public EventData Data { get; internal set; }
        public float Time { get; internal set; }
    }

    public class Animation
    {
        public string Name { get; internal set; }
        public float Duration { get; internal set; }
        internal List<Event> Events = new List<Event>();
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
        public int TrackIndex { get; internal set; }
        public float TrackTime { get; internal set; }
        internal bool Completed;
    }

    public class Skeleton
    {
        public bool FlipX { get; set; }
    }

    /// <summary>
    /// The animations of a skeleton file in Spine's JSON export form: each animation's event keys
    /// and its duration, the largest key time in it.
    /// </summary>
    public class SkeletonData
    {
        private readonly Dictionary<string, Animation> _animations = new Dictionary<string, Animation>();

        public SkeletonData(string json)
        {
            var animations = JObject.Parse(json)["animations"] as JObject ?? new JObject();
            foreach (var property in animations.Properties())
            {
                var times = property.Value.SelectTokens("..time").Select(t => (float) t).ToList();
                var animation = new Animation {Name = property.Name, Duration = times.Count > 0 ? times.Max() : 0};
                foreach (var key in property.Value["events"] ?? new JArray())
                {
                    animation.Events.Add(new Event {Time = (float?) key["time"] ?? 0, Data = new EventData {Name = (string) key["name"]}});
                }
                _animations[property.Name] = animation;
            }
        }

        public Animation FindAnimation(string animationName)
        {
            return _animations.TryGetValue(animationName, out var animation) ? animation : null;
        }
    }

    /// <summary>
    /// Tracks of animations. Update raises Event for each key passed and Complete at each end of an
    /// animation, each loop of a looping one included.
    /// </summary>
    public class AnimationState
    {
        private readonly SkeletonData _data;
        private readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();
        private readonly Dictionary<int, Queue<TrackEntry>> _queued = new Dictionary<int, Queue<TrackEntry>>();

        /// <summary>
        /// This stub is built on SkeletonData directly and blends nothing. Spine's AnimationState
        /// takes an AnimationStateData, which also holds the mix times for blending one animation
        /// into the next.
        /// </summary>
        public AnimationState(SkeletonData data)
        {
            _data = data;
        }

        public event TrackEntryDelegate Complete;

        public event TrackEntryEventDelegate Event;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = NewEntry(trackIndex, animationName, loop);
            Queued(trackIndex).Clear();
            _tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>
        /// Queued after the track's current entry; on an empty or finished track it starts now.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            // The delay argument is ignored in this stub: a queued entry takes over only when the
            // current one completes, whereas Spine's AddAnimation uses the delay to set when the
            // entry starts.
            var entry = NewEntry(trackIndex, animationName, loop);
            var current = GetCurrent(trackIndex);
            if (current == null || current.Completed)
            {
                _tracks[trackIndex] = entry;
            }
            else
            {
                Queued(trackIndex).Enqueue(entry);
            }
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            _tracks.Remove(trackIndex);
            Queued(trackIndex).Clear();
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return _tracks.TryGetValue(trackIndex, out var entry) ? entry : null;
        }

        public void Update(float delta)
        {
            foreach (var trackIndex in _tracks.Keys.ToList())
            {
                var entry = GetCurrent(trackIndex);
                if (entry != null && !entry.Completed)
                {
                    Advance(entry, delta);
                }
            }
        }

        private void Advance(TrackEntry entry, float delta)
        {
            var duration = entry.Animation.Duration;
            var from = entry.TrackTime;
            var to = from + delta;
            entry.TrackTime = to;
            while (true)
            {
                var cycleStart = duration > 0 ? (float) Math.Floor(from / duration) * duration : from;
                var cycleEnd = cycleStart + duration;
                var completes = to >= cycleEnd;
                foreach (var key in entry.Animation.Events)
                {
                    var time = cycleStart + key.Time;
                    if (time >= from && (time < to || completes && key.Time <= duration))
                    {
                        Event?.Invoke(entry, key);
                        if (GetCurrent(entry.TrackIndex) != entry)
                        {
                            return;
                        }
                    }
                }
                if (!completes)
                {
                    return;
                }
                Complete?.Invoke(entry);
                if (GetCurrent(entry.TrackIndex) != entry)
                {
                    return;
                }
                if (Queued(entry.TrackIndex).Count > 0)
                {
                    _tracks[entry.TrackIndex] = Queued(entry.TrackIndex).Dequeue();
                    return;
                }
                if (!entry.Loop || duration <= 0)
                {
                    entry.Completed = !entry.Loop;
                    return;
                }
                from = cycleEnd;
                if (from >= to)
                {
                    return;
                }
            }
        }

        private TrackEntry NewEntry(int trackIndex, string animationName, bool loop)
        {
            var animation = _data.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            }
            return new TrackEntry {Animation = animation, Loop = loop, TrackIndex = trackIndex};
        }

        private Queue<TrackEntry> Queued(int trackIndex)
        {
            if (!_queued.TryGetValue(trackIndex, out var queue))
            {
                _queued[trackIndex] = queue = new Queue<TrackEntry>();
            }
            return queue;
        }
    }
}
