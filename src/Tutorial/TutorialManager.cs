/*
 * Runs a two-step tutorial over four visitors identified by VisitorId 1 to 4, driven by taps
 * reported by Tap. RunTutorial indexes the visitors, subscribes to taps and starts step 1;
 * TapEventHandler moves to step 2 and then to EndTutorial, which raises TutorialEndEvent, restores
 * every visitor and unsubscribes. The static TutorialRunning flag is true from RunTutorial until
 * EndTutorial and is shared by all instances of this class.
 */
using System.Collections.Generic;
using GameResources.Scripts.Game;
using GameResources.Scripts.GameCharacter.Quotes;
using GameResources.Scripts.Unit.Visitor;
using Spine.Unity;
using UnityEngine;

namespace GameResources.Scripts.Tutorial
{
    public class TutorialManager : MonoBehaviour
    {
        public Tap Tap;

        public GameObject TutorialPanel;

        public SkeletonAnimation TutorialHandSkeletonGraphic;
        [SpineAnimation(dataField : "TutorialHandSkeletonGraphic")]
        public string Step1;
        [SpineAnimation(dataField : "TutorialHandSkeletonGraphic")]
        public string Step2;

        public static bool TutorialRunning;

        private Dictionary<int, Visitor> _visitorsMap;

        private TutorialSteps _tutorialStep;


        public void RunTutorial(List<Visitor> visitors)
        {
            TutorialRunning = true;
            TutorialPanel.SetActive(true);
            _visitorsMap = new Dictionary<int, Visitor>();
            foreach (var visitor in visitors)
            {
                // Keyed by VisitorId, so a repeated id keeps the last visitor; the steps index ids
                // 1 to 4 directly, and a missing one throws KeyNotFoundException.
                _visitorsMap[visitor.VisitorId] = visitor;
            }
            Tap.TapEvent += TapEventHandler;

            RunFirstStep();
        }


        /// <summary>
        /// Only visitor 2 stays tappable while it shows a negative quote and the hand animation
        /// loops; 1, 3 and 4 are locked, so the negative tap that ends this step can only come from
        /// visitor 2.
        /// </summary>
        void RunFirstStep()
        {
            _tutorialStep = TutorialSteps.Step1;
            _visitorsMap[2].SetAsInteractable();
            _visitorsMap[2].SayQuoteUntilTap(QuoteType.Negative);
            PlayFirstStepAnimation();

            _visitorsMap[1].SetAsNonInteractable();
            _visitorsMap[3].SetAsNonInteractable();
            _visitorsMap[4].SetAsNonInteractable();
        }

        /// <summary>
        /// Visitor 3 shows a positive quote but is locked along with 2, and visitor 1 becomes
        /// tappable; visitor 4 stays locked from step 1.
        /// </summary>
        void RunSecondStep()
        {
            _tutorialStep = TutorialSteps.Step2;
            _visitorsMap[3].SayQuoteUntilTap(QuoteType.Positive);
            PlaySecondStepAnimation();

            _visitorsMap[1].SetAsInteractable();
            _visitorsMap[3].SetAsNonInteractable();
            _visitorsMap[2].SetAsNonInteractable();
        }

        void PlayFirstStepAnimation()
        {
            // Track 0 with looping on, so the hand repeats until the next step replaces it on the
            // same track.
            TutorialHandSkeletonGraphic.AnimationState.SetAnimation(0, Step1, true);
        }

        void PlaySecondStepAnimation()
        {
            TutorialHandSkeletonGraphic.AnimationState.SetAnimation(0, Step2, true);
        }

        /// <summary>
        /// A negative tap (the grumbler of step 1) moves on from step 1, and an empty tap ends
        /// step 2. Every other combination is ignored, including all taps after Finished.
        /// </summary>
        private void TapEventHandler(TapType tapType)
        {
            if (tapType == TapType.Negative && _tutorialStep == TutorialSteps.Step1)
            {
                RunSecondStep();
            }
            else if (tapType == TapType.Empty && _tutorialStep == TutorialSteps.Step2)
            {
                EndTutorial();
            }
        }

        private void EndTutorial()
        {
            TutorialRunning = false;
            _tutorialStep = TutorialSteps.Finished;
            // Listeners run before the panel is hidden and the visitors are restored, so they
            // still see the tutorial state.
            if (TutorialEndEvent != null)
            {
                TutorialEndEvent();
            }
            TutorialPanel.SetActive(false);
            VisitorsToDefaultState();
            Tap.TapEvent -= TapEventHandler;
        }

        private void VisitorsToDefaultState()
        {
            foreach (var visitor in _visitorsMap)
            {
                visitor.Value.SetAsInteractable();
                visitor.Value.DisableTextAreas();
            }
        }

        public event TutorialInfo TutorialEndEvent;

        public delegate void TutorialInfo();
    }
}
