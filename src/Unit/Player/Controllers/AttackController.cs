/*
 * Drives the hero's attack figure. Move turns it and sends it toward a target, and Update steps it
 * there each frame. At the strike, the hit animation's Spine events raise HitEvent; on "finish"
 * they send the figure back to where it stood at Start. Arriving home, or leaving the main
 * camera's view on the way back, deactivates it through Disable, which raises HitFinish first.
 * Arriving at a target, or leaving the view on the way out, starts the hit animation instead.
 * _moving, _targetPoint and _homePoint carry each trip between these calls.
 */
using GameResources.Scripts.Audio;
using GameResources.Scripts.Unit.Player.Controllers.Base;
using GameResources.Scripts.Unit.Visitor;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace GameResources.Scripts.Unit.Player.Controllers
{
    public class AttackController : BaseHeroController
    {
        public delegate void HitAction();

        public event HitAction HitEvent;

        public event HitAction HitFinish;

        [SpineAnimation("", "hit")] public string Hit;
        [SpineAnimation("", "run")] public string Run;
        [Header("Speed")] public float Speed;

        public RandomAudioPlayer HitAudio;
        public RandomAudioPlayer WhooshAudio;


        private bool _moving;
        /// <summary>
        /// Not normalized: it holds the full offset to the target, so speed scales with distance.
        /// With the target 10 units off and Speed 2, the figure moves 20 units per second along it,
        /// and each trip takes about 1/Speed seconds whatever its length.
        /// </summary>
        private Vector2 _moveDirection = Vector2.zero;
        private Vector2 _targetPoint = Vector2.zero;
        private Vector2 _homePoint = Vector2.zero;

        protected override void Start()
        {
            // The spawn position is the home point that every return trip aims for.
            _homePoint = transform.position;
            SkeletonGraphic.AnimationState.Event += SpineEventHandler;
        }

        private void Update()
        {
            if (_moving)
            {
                transform.Translate(_moveDirection * Time.deltaTime * Speed);
                
                Vector3 objScreenPos = Camera.main.WorldToScreenPoint(transform.position);
                // Leaving the screen ends the trip as if the figure had arrived, so a point out of
                // view still ends the movement.
                if (!Camera.main.pixelRect.Contains(objScreenPos))
                {
                    // Which end of the trip this is depends on the target: anything but home means
                    // the outbound leg.
                    if (_targetPoint != _homePoint)
                    {
                        DoHit();
                    }
                    else
                    {
                        Disable();
                    }
                    
                    _moving = false;
                }
                else if (Vector2.Distance(transform.position, _targetPoint) <= 2)
                {
                    if (_targetPoint != _homePoint)
                    {
                        DoHit();
                    }
                    else
                    {
                        Disable();
                    }
                    
                    _moving = false;
                }
            }
        }

        public void Move(HitInfo hitInfo)
        {
            FlipX(hitInfo.FlipRight);
            MoveTo(hitInfo.gameObject.transform.position);
        }

        private void MoveTo(Vector2 targetPoint)
        {
            _targetPoint = targetPoint;
            _moveDirection = _targetPoint - (Vector2) transform.position;
            _moving = true;
        }

        private void DoHit()
        {
            SetHitAnimation();
        }

        public void SetHitAnimation(int trackIndex = 0, bool loop = false)
        {
            SetAnimation(trackIndex, Hit, loop);
        }

        public void SetRunAnimation(int trackIndex = 0, bool loop = false)
        {
            SetAnimation(trackIndex, Run, loop);
        }

        protected override void SpineEventHandler(TrackEntry trackEntry, Spine.Event e)
        {
            switch (e.Data.Name)
            {
                // The strike frame notifies Hero, which forwards the targeted visitor id, then
                // plays the impact sound.
                case "hit":
                    OnHitEvent();
                    PlayHitAudio();
                    break;
                case "whoosh":
                    PlayWhooshAudio();
                    break;
                // End of the strike: the figure heads home, and arriving there triggers Disable.
                case "finish":
                    OnHitFinish();
                    break;
            }
        }

        private void OnHitEvent()
        {
            if (HitEvent != null)
            {
                HitEvent();
            }
        }

        private void OnHitFinish()
        {
           MoveTo(_homePoint);

            if (HitFinish != null)
            {
                HitFinish();
            }
        }

        private void PlayWhooshAudio()
        {
            WhooshAudio.PlayRandomAudio();
        }

        private void PlayHitAudio()
        {
            HitAudio.PlayRandomAudio();
        }

        /// <summary>
        /// Callers pass HitInfo.FlipRight. The value goes straight to Skeleton.FlipX.
        /// </summary>
        public void FlipX(bool flip)
        {
            SkeletonGraphic.Skeleton.FlipX = flip;
        }

        public void Enable()
        {
            gameObject.SetActive(true);           
        }

        public void Disable()
        {
            if (HitFinish != null)
            {
                HitFinish();
            }
            gameObject.SetActive(false);
        }
    }
}
