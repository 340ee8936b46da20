/*
 * Asset describing one boss; Name must be unique, because BossController records beaten bosses by
 * name.
 */
using Spine.Unity;
using UnityEngine;

namespace GameResources.Scripts.Unit.Boss
{
    [CreateAssetMenu(fileName = "New Boss", menuName = "New Boss", order = 2)]
    public class Boss : ScriptableObject
    {
        public string Name;

        public int AppearScore;

        public int HitCountToDie;

        public SkeletonDataAsset SkeletonModel;

        public float Damage;
    }
}
