/*
 * Shared base for the hero's Spine figures. SetAnimation replaces what plays on a track of the
 * SkeletonGraphic. Start, OnComplete and SpineEventHandler are empty hooks that subclasses
 * override and attach to the skeleton's AnimationState themselves.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

namespace GameResources.Scripts.Unit.Player.Controllers.Base
{
    public abstract class BaseHeroController : MonoBehaviour
    {
        public SkeletonGraphic SkeletonGraphic;

        protected virtual void Start()
        {
        }

        public virtual void SetAnimation(int trackIndex, string animationName, bool loop = false)
        {
            SkeletonGraphic.AnimationState.SetAnimation(trackIndex, animationName, loop);
        }

        protected virtual void OnComplete(TrackEntry trackEntry)
        {
        }

        protected virtual void SpineEventHandler(TrackEntry trackEntry, Spine.Event e)
        {
        }
    }
}
