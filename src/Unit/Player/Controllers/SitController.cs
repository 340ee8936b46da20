/*
 * Animates the seated hero: it drinks by default, plays a random one of three hit animations on
 * request, and plays swallow and burp sounds from Spine events. Start must run before
 * SetRandomHitAnimation, since it builds the animation array and hooks the skeleton's completion
 * and event callbacks.
 */
using GameResources.Scripts.Audio;
using GameResources.Scripts.Unit.Player.Controllers.Base;
using Spine;
using UnityEngine;

namespace GameResources.Scripts.Unit.Player.Controllers
{
    public class SitController : BaseHeroController
    {
        [Spine.Unity.SpineAnimation("", "drink")] public string Drink;
        [Spine.Unity.SpineAnimation("", "Hit 1")] public string Hit1;
        [Spine.Unity.SpineAnimation("", "Hit 2")] public string Hit2;
        [Spine.Unity.SpineAnimation("", "Hit 3")] public string Hit3;

        [Header("Audio")] public RandomAudioPlayer SwallowAudioPlayer;
        public RandomAudioPlayer BurpAudioPlayer;

        private string[] _hitAnimations;

        protected override void Start()
        {
            SkeletonGraphic.AnimationState.Complete += OnComplete;
            SkeletonGraphic.AnimationState.Event += SpineEventHandler;
            _hitAnimations = new[] {Hit1, Hit2, Hit3};
        }

        public void SetDrinkAnimation(int trackIndex = 0, bool loop = false)
        {
            SetAnimation(trackIndex, Drink, loop);
        }

        public void SetRandomHitAnimation(int trackIndex = 0, bool loop = false)
        {
            // The int overload of Random.Range excludes the maximum, giving index 0, 1 or 2.
            var animationName = _hitAnimations[Random.Range(0, _hitAnimations.Length)];
            SetAnimation(trackIndex, animationName, loop);
        }

        protected override void OnComplete(TrackEntry trackEntry)
        {
            // Any completion returns to the drink loop. A looping hit started by Hero also ends
            // here after its first pass, because Spine raises Complete at the end of each loop.
            SetDrinkAnimation(0, true);
        }

        protected override void SpineEventHandler(TrackEntry trackEntry, Spine.Event e)
        {
            switch (e.Data.Name)
            {
                case "swallow":
                    PlaySwallowAudio();
                    break;
                case "burp":
                    PlayBurpAudio();
                    break;
            }
        }

        private void PlayBurpAudio()
        {
            BurpAudioPlayer.PlayRandomAudio();
        }

        private void PlaySwallowAudio()
        {
            SwallowAudioPlayer.PlayRandomAudio();
        }
    }
}
