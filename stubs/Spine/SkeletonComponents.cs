// Stand-in for the Spine runtime's Unity components (Spine can't be had here): the skeleton data
// asset and the two components that play it, advanced by Time.deltaTime in their Update.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public TextAsset skeletonJSON;

        private SkeletonData _skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            return _skeletonData ?? (_skeletonData = new SkeletonData(skeletonJSON.text));
        }
    }

    /// <summary>
    /// What SkeletonGraphic and SkeletonAnimation share here: the asset, the skeleton and the
    /// animation state, set up from the asset when first asked for.
    /// </summary>
    public abstract class SkeletonPlayer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        private AnimationState _animationState;

        public Skeleton Skeleton { get; } = new Skeleton();

        public AnimationState AnimationState => _animationState ?? (_animationState = new AnimationState(skeletonDataAsset.GetSkeletonData(false)));

        private void Update()
        {
            _animationState?.Update(Time.deltaTime);
        }
    }

    public class SkeletonGraphic : SkeletonPlayer
    {
        public static SkeletonGraphic AddSkeletonGraphicComponent(GameObject gameObject, SkeletonDataAsset skeletonDataAsset)
        {
            var skeletonGraphic = gameObject.AddComponent<SkeletonGraphic>();
            skeletonGraphic.skeletonDataAsset = skeletonDataAsset;
            return skeletonGraphic;
        }
    }

    public class SkeletonAnimation : SkeletonPlayer
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute
    {
        public SpineAnimation(string startsWith = "", string dataField = "")
        {
        }
    }
}
