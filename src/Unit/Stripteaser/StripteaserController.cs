/*
 * Plays the strip dance when the boss dies: music, background and girl animators, and a single run
 * of the Spine dance. A "stop" event in the dance hides the background, has VisitorsManager pick a
 * random interrupting visitor, and shows that visitor's negative quote in the bubble. When the
 * dance completes, the girl and bubble are hidden, the music stops, and the static
 * DanceAnimationCompleteEvent notifies listeners such as Hero and VisitorsManager.
 */
using GameResources.Scripts.Game;
using GameResources.Scripts.GameCharacter.Quotes;
using GameResources.Scripts.Unit.Boss;
using GameResources.Scripts.Unit.Visitor;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace GameResources.Scripts.Unit.Stripteaser
{
    public class StripteaserController : MonoBehaviour
    {
        public delegate void Dance();

        /// <summary>
        /// Static, so subscribers must remove their own handlers; Hero and VisitorsManager do so in
        /// OnDestroy.
        /// </summary>
        public static event Dance DanceAnimationCompleteEvent;

        public static event Dance DanceStartedEvent;

        public BossController BossController;
        public VisitorsManager VisitorsManager;

        [Header("Animators")] public Animator BackgroundAnimator; 
        public Animator GirlAnimator; 
        [Header("Audio")] public AudioSource StripMusic;

        [Header("Animation")] public SkeletonGraphic SkeletonGraphic;
        [SpineAnimation("", "dance")] public string DanceAnimation;

        [Space] public Image BubblePlaceholder;

        private void Start()
        {
            BossController.BossDeadEvent += OnBossDie;
        }

        private void OnBossDie()
        {
            StripMusic.Play();
            StartDance();
        }

        public void StartDance()
        {
            if (DanceStartedEvent != null)
            {
                DanceStartedEvent();
            }
            BackgroundAnimator.SetBool("Appear", true);
            GirlAnimator.SetBool("Appear", true);
            SkeletonGraphic.AnimationState.SetAnimation(0, DanceAnimation, false);
            // Both handlers are added at each start. The event handler removes itself on "stop"
            // and the completion handler on its first call, so each dance gets one reaction of
            // each kind.
            SkeletonGraphic.AnimationState.Event += DanceAnimationEventHandler;
            SkeletonGraphic.AnimationState.Complete += OnDanceAnimationComplete;
        }

        private void DanceAnimationEventHandler(TrackEntry trackEntry, Spine.Event e)
        {
            if (e.Data.Name == "stop")
            {
                BackgroundAnimator.SetBool("Appear", false);
                SkeletonGraphic.AnimationState.Event -= DanceAnimationEventHandler;
                var interrupter = VisitorsManager.DefineStripDanceInterrupterAndGet();
                var bubble = interrupter.Character.GetQuoteOfType(QuoteType.Negative);
                BubblePlaceholder.sprite = bubble.Sprite;
                BubblePlaceholder.enabled = true;
            }
        }

        private void OnDanceAnimationComplete(TrackEntry trackEntry)
        {
            // Completion of any animation on this state lands here; since the dance plays once
            // without looping, its end is the first completion.
            SkeletonGraphic.AnimationState.Complete -= OnDanceAnimationComplete;
            GirlAnimator.SetBool("Appear", false);
            BubblePlaceholder.enabled = false;
            StripMusic.Stop();
            if (DanceAnimationCompleteEvent != null)
            {
                DanceAnimationCompleteEvent();
            }
        }
    }
}
