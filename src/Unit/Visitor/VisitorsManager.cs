/*
 * Owns the visitors under VisitorsPanel and moves them as a group. It hides them when the boss
 * appears, brings them back clickable but silent after the strip dance, and starts their talking
 * loops on request. During a dance it remembers the random interrupter chosen at the dance's
 * "stop". On the next visitor hit it raises the static StripDanceInterrupterFound with whether the
 * hit visitor was that one.
 */
using System.Collections.Generic;
using System.Linq;
using GameResources.Scripts.Unit.Player;
using GameResources.Scripts.Unit.Boss;
using GameResources.Scripts.Unit.Stripteaser;
using UnityEngine;

namespace GameResources.Scripts.Unit.Visitor
{
    public class VisitorsManager : MonoBehaviour
    {
        public delegate void StripDanceInterrupterFateAction(bool found);

        public static event StripDanceInterrupterFateAction StripDanceInterrupterFound;

        public Hero Hero;
        public BossController BossController;
        public GameObject VisitorsPanel;

        private List<Visitor> _visitors;
        private Visitor _stripDanceInterrupter;
        private bool _visitorsAppeared;

        private void Awake()
        {
            // Filled in Awake so that Hero's Start, which reads GetVisitors, finds the list ready.
            FindVisitors();
        }

        private void Start()
        {
            StripteaserController.DanceAnimationCompleteEvent += OnDanceComplete;
            BossController.BossAppearedEvent += OnBossAppeared;
            BossController.BossDeadEvent += OnBossDie;
            foreach (var visitor in _visitors)
            {
                visitor.GetHitEvent += OnVisitorGetHit;
            }
        }

        private void OnDestroy()
        {
            StripteaserController.DanceAnimationCompleteEvent -= OnDanceComplete;
        }

        private void FindVisitors()
        {
            // Without includeInactive, visitors whose objects are inactive at this moment are left
            // out.
            _visitors = VisitorsPanel.transform.GetComponentsInChildren<Visitor>().ToList();
        }

        public List<Visitor> GetVisitors()
        {
            // Returns the live list, not a copy, so callers share it.
            return _visitors;
        }

        private void OnBossAppeared()
        {
            VisitorsDisappear();
        }

        private void OnBossDie()
        {
        }

        public void VisitorsAppear(bool interactable = false, bool canStartAfterAppear = true)
        {
            // _visitorsAppeared makes a second call before any disappearance start the talking
            // loops instead of replaying the appear animation.
            if (!_visitorsAppeared)
            {
                foreach (var visitor in _visitors)
                {
                    if (!visitor.CanStart.Equals(canStartAfterAppear))
                    {
                        visitor.CanStart = canStartAfterAppear;
                    }

                    visitor.Appear();
                    if (interactable)
                    {
                        visitor.SetAsInteractable();
                    }
                }

                _visitorsAppeared = true;
            }
            else
            {
                StartTalksImmediate();
            }
        }

        public void VisitorsDisappear()
        {
            foreach (var visitor in _visitors)
            {
                visitor.Disappear();
            }

            _visitorsAppeared = false;
        }

        public void StartTalksImmediate()
        {
            foreach (var visitor in _visitors)
            {
                // Every visitor is forced to CanStart so that StartActivity runs, which undoes the
                // silent return set after the dance.
                if (!visitor.CanStart.Equals(true))
                {
                    visitor.CanStart = true;
                }

                visitor.StartActivity();
            }
        }

        public void ClearVisitorsExplosionAnimation()
        {
            foreach (var visitor in _visitors)
            {
                visitor.ExplosionEffectManager.ResetAlphaChannel();
            }
        }

        public Visitor GetRandomVisitor()
        {
            // The int overload of Random.Range excludes the maximum: with 4 visitors the index is
            // 0 to 3. An empty list gives index 0, which the List indexer rejects.
            return _visitors[Random.Range(0, _visitors.Count)];
        }

        public Visitor DefineStripDanceInterrupterAndGet()
        {
            _stripDanceInterrupter = GetRandomVisitor();
            Debug.Log(_stripDanceInterrupter.VisitorId + " visitor has interrupted dance");
            return _stripDanceInterrupter;
        }

        private void OnDanceComplete()
        {
            // The visitors are clickable, but CanStart false keeps their talking loops from
            // starting until StartTalksImmediate.
            VisitorsAppear(true, false);
        }

        private void OnVisitorGetHit(int id)
        {
            // Only the first hit after a dance's "stop" reports; clearing the field makes later
            // hits be ignored. Example: with interrupter 3, a hit on visitor 2 reports false.
            if (_stripDanceInterrupter != null)
            {
                OnDanceInterrupterFound(id == _stripDanceInterrupter.VisitorId);
                _stripDanceInterrupter = null;
            }
        }

        private void OnDanceInterrupterFound(bool found)
        {
            if (StripDanceInterrupterFound != null)
            {
                StripDanceInterrupterFound(found);
            }
        }
    }
}
