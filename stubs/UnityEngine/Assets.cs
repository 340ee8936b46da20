// Stand-in for Unity's sprites, text assets, audio, particles and sprite renderers (the Unity engine
// can't be had here). Nothing is drawn or heard: the host's description of the screen reads them.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip {name = name, length = (float) lengthSamples / frequency};
        }
    }

    /// <summary>
    /// Plays its clip once, or until Stop when loop is set.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        private double _playedFor;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            _playedFor = 0;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        private void Update()
        {
            _playedFor += SceneHost.FrameTime;
            if (!loop && (clip is null || _playedFor >= clip.length))
            {
                isPlaying = false;
            }
        }

        private void OnDisable()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// Particles are not drawn here.
    /// </summary>
    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool enabled = true;
    }
}
