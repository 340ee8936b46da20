/*
 * Marks an attack destination by its transform, plus a skeleton flip flag.
 */
using UnityEngine;

namespace GameResources.Scripts.Unit.Visitor
{
    public class HitInfo : MonoBehaviour
    {
        public bool FlipRight;
    }
}
