/*
 * Turns taps into attacks. While _canAttack holds, GoToHit or GoToHitBoss swaps the seated figure
 * to a hit loop and sends the attack figure to the chosen HitInfo. The attack controller's strike
 * event is re-raised as SimpleHit with the targeted visitor id. Its finish event re-enables
 * attacking and is passed on as HitFinishedEvent. Separately, the end of the strip dance shows a
 * localized displeasure bubble, which Update hides after BubbleShowTime seconds.
 */
using System.Collections.Generic;
using GameResources.Scripts.Audio;
using GameResources.Scripts.Game;
using GameResources.Scripts.GameCharacter.Quotes;
using GameResources.Scripts.Localization;
using GameResources.Scripts.Unit.Boss;
using GameResources.Scripts.Unit.Player.Controllers;
using GameResources.Scripts.Unit.Stripteaser;
using GameResources.Scripts.Unit.Visitor;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace GameResources.Scripts.Unit.Player
{
    public class Hero : MonoBehaviour
    {
        public VisitorsManager VisitorsManager;
        public BossController BossController;

        [Header("Controllers")] public SitController SitController;
        public AttackController AttackController;

        public SpriteRenderer Bubble;

        [Header("Other")] public float BubbleShowTime = 3f;

        private bool _canAttack;
        private Dictionary<int, Visitor.Visitor> _idVisitorsMap;
        /// <summary>
        /// Set by GoToHit and reset to 0 when a hit finishes. GoToHitBoss leaves it as it is, so
        /// boss strikes report whatever it holds, which is 0 after any finished hit.
        /// </summary>
        private int _targetVisitorId;
        private bool _attackedFromLeftSide;

        private Quote _displeasureQuote;
        private float _currentTime;
        private bool _displeasureState;

        public delegate void HitAction(int hitId);

        public event HitAction SimpleHit;

        public delegate void HitFinished();

        public event HitFinished HitFinishedEvent;

        private void Start()
        {
            _canAttack = true;
            InitIdVisitorsMap();
            SitController.SetDrinkAnimation();
            AttackController.HitFinish += HitFinishedEventHandler;
            AttackController.HitEvent += HitEventHandler;
            // The dance event is static and outlives the scene, so OnDestroy removes this handler.
            StripteaserController.DanceAnimationCompleteEvent += ShowDispleasure;
            Localize();
        }

        private void OnDestroy()
        {
            StripteaserController.DanceAnimationCompleteEvent -= ShowDispleasure;
        }

        private void Update()
        {
            if (_displeasureState)
            {
                // Example: with BubbleShowTime 3 at 60 frames per second, the bubble is hidden
                // after about 180 frames on screen.
                if (_currentTime >= BubbleShowTime)
                {
                    HideDispleasure();
                    _currentTime = 0;
                }

                _currentTime += Time.deltaTime;
            }
        }

        public void Localize()
        {
            Bubble.sprite = LocalizationManager.Instance.LoadAndGetLocalizedSingleSprite(GetHeroDispleasureBubblePath());
        }

        private string GetHeroDispleasureBubblePath()
        {
            // Builds LocalizedSprites/Hero/<current language>/ plus a fixed sprite name, using the
            // separators of System.IO.Path.
            var heroDir = System.IO.Path.Combine(DravezaPaths.LocalizedSprites, "Hero");
            var languageDir = System.IO.Path.Combine(heroDir, LocalizationManager.Instance.CurrentLanguage.ToString());
            return System.IO.Path.Combine(languageDir, "mamaev");
        }

        private void OnEnable()
        {
            // Reactivating the hero allows attacks again even if the finish of a previous attack
            // was never received.
            _canAttack = true;
        }

        private void InitIdVisitorsMap()
        {
            var visitors = VisitorsManager.GetVisitors();
            _idVisitorsMap = new Dictionary<int, Visitor.Visitor>();
            foreach (var visitor in visitors)
            {
                // Keyed by VisitorId, so a later visitor with the same id replaces the earlier
                // one. The list comes from VisitorsManager, whose Awake fills it before this Start
                // runs.
                _idVisitorsMap[visitor.VisitorId] = visitor;
            }
        }

        public void GoToHit(int id)
        {
            if (_canAttack)
            {
                UpdateTargetVisitorId(id);
                // An id missing from the map makes the dictionary indexer throw
                // KeyNotFoundException.
                Hit(_idVisitorsMap[_targetVisitorId].HitInfo);
            }
        }

        private void UpdateTargetVisitorId(int id)
        {
            _targetVisitorId = id;
        }

        private void Hit(HitInfo hitInfo)
        {
            SitController.SetRandomHitAnimation(0, true);
            AttackController.Enable();
            AttackController.Move(hitInfo);
            AttackController.SetRunAnimation(0, true);
            // Stays false until the attack controller raises HitFinish, so taps during the run and
            // the strike are ignored.
            _canAttack = false;
        }

        public void GoToHitBoss()
        {
            if (_canAttack)
            {
                // Sides alternate: the first boss attack uses LeftSideHitInfo, the next
                // RightSideHitInfo, then left again.
                var hitInfo = _attackedFromLeftSide ? BossController.RightSideHitInfo : BossController.LeftSideHitInfo;
                Hit(hitInfo);
                if (_attackedFromLeftSide)
                {
                    _attackedFromLeftSide = false;
                }
                else
                {
                    _attackedFromLeftSide = true;
                }
            }
        }

        private void HitEventHandler()
        {
            if (SimpleHit != null)
            {
                SimpleHit(_targetVisitorId);
            }
        }

        private void HitFinishedEventHandler()
        {
            _targetVisitorId = 0;
            _canAttack = true;
            if (HitFinishedEvent != null)
            {
                HitFinishedEvent();
            }
        }

        public void ShowDispleasure()
        {
            Bubble.enabled = true;
            _displeasureState = true;
        }

        public void HideDispleasure()
        {
            Bubble.enabled = false;
            _displeasureState = false;
        }
    }
}
